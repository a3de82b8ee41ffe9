/*
 * Sends GET or POST requests through Unity's WWW as a coroutine hosted by the request component.
 * The result is written back onto that request as status, message, exception and parsed JSON
 * response, and then the callback runs. The request's fields are reset at the start of every send,
 * so one request object can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Assertions;

namespace NORMEVO
{
	public static class Http
	{
		/// <summary>
		/// Registers LitJson conversions so float fields are written as doubles, JSON doubles are
		/// read into float fields, and JSON ints are read into long fields.
		/// </summary>
		static Http()
		{
			JsonMapper.RegisterExporter((System.Single obj, JsonWriter writer) => writer.Write(System.Convert.ToDouble(obj)));
			JsonMapper.RegisterImporter<System.Double, System.Single>(input => System.Convert.ToSingle(input));
			JsonMapper.RegisterImporter<System.Int32, System.Int64>(input => System.Convert.ToInt64(input));
		}

		/// <summary>
		/// リクエストを送る
		/// </summary>
		/// <typeparam name="TRequest">リクエストのクラス</typeparam>
		/// <typeparam name="TResponce">レスポンスのクラス</typeparam>
		/// <param name="request">リクエストインスタンス</param>
		/// <param name="url">レスポンスのURL</param>
		/// <param name="get">GETパラメータ</param>
		/// <param name="post">POSTパラメータ</param>
		/// <param name="onFinish">終了時のコールバック</param>
		public static void Send<TRequest, TResponce>(TRequest request, string url, Dictionary<string, string> @get, Dictionary<string, string> post, Action<TRequest, TResponce> onFinish) where TRequest : Request<TResponce> where TResponce : Responce
		{
			// The coroutine runs on the request's own MonoBehaviour, so it stops if that
			// GameObject is destroyed or deactivated, and onFinish is then never called.
			request.StartCoroutine(SendRequest(request, url, @get, post, onFinish));
		}

		// HTTP送信
		static IEnumerator SendRequest<TRequest, TResponce>(TRequest request, string url, Dictionary<string, string> @get, Dictionary<string, string> post, Action<TRequest, TResponce> onFinish) where TRequest : Request<TResponce> where TResponce : Responce
		{
			request.Status = RequestStatus.None; //初期化
			request.Message = string.Empty;
			request.Exception = null;
			request.Responce = null;
			url = Setting.BaseUrl + url;
			//GETパラメータ付与
			foreach(var param in @get)
			{
				// For example, base + "Demo1.json" with get {a:1, b:2} becomes
				// "...Demo1.json?a=1&b=2". Keys and values are appended as they are.
				url += (url.Contains("?") ? "&" : "?") + param.Key + "=" + param.Value;
			}

			//GET/POST送信
				WWW www;
				if(post.Count == 0)
				{
					www = new WWW(url); //GET
				}
				else
				{
					var form = new WWWForm(); //POST
					foreach(var param in post)
						form.AddField(param.Key, param.Value);
					www = new WWW(url, form);
				}
				//通信待ち
				while(!www.isDone && string.IsNullOrEmpty(www.error))
					yield return null;
				if(string.IsNullOrEmpty(www.error))
				{
					try
					{
						// Status is set to OK before parsing, so a parse failure is overwritten
						// with Error in the catch.
						request.Status   = RequestStatus.OK;
						request.Responce = JsonMapper.ToObject<TResponce>(www.text);
					}
					catch(Exception e)
					{
						request.Status    = RequestStatus.Error;
						request.Message   = e.StackTrace;
						request.Exception = e;
						request.Responce  = null;
					}
				}
				else
				{
					request.Status    = RequestStatus.Error;
					request.Message   = www.error;
					request.Exception = new Exception(www.error);
					request.Responce  = null;
				}
				// The callback runs on both success and failure; on failure the response argument
				// is null.
				if(onFinish != null)
					onFinish(request, request.Responce);
				www.Dispose();
				www = null;
			yield break;
		}

	}
}
