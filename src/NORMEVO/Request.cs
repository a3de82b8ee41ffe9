using System;
using System.Collections.Generic;
using UnityEngine;

namespace NORMEVO
{
	/// <summary>
	/// リクエストの基底クラス
	/// </summary>
	public abstract class Request<TResponce> : MonoBehaviour where TResponce : Responce
	{
		/// <summary>
		/// リクエストの状態
		/// </summary>
		public RequestStatus Status;
		/// <summary>
		/// たまに補足メッセージがほしいかもしれないのでつけてる
		/// </summary>
		public string Message;
		/// <summary>
		/// WWWのエラー内容
		/// </summary>
		public Exception Exception;
		/// <summary>
		/// OKだったときはここにレスポンスが入る
		/// </summary>
		public TResponce Responce;
		/// <summary>
		/// GETパラメータ
		/// </summary>
		protected Dictionary<string, string> @get = new Dictionary<string, string>();
		/// <summary>
		/// POSTパラメータ
		/// </summary>
		protected Dictionary<string, string> post = new Dictionary<string, string>();

		/// <summary>
		/// 送信する
		/// </summary>
		public abstract void Send();
	}

	/// <summary>
	/// レスポンスの基底クラス
	/// </summary>
	public abstract class Responce
	{
	}
}
