using UnityEngine;

namespace NORMEVO
{
	/// <summary>
	/// 設定クラス
	/// </summary>
	public static class Setting
	{
		/// <summary>
		/// サーバーのベースURLを入れる(開発中はローカルサーバーのURLを入れたりしてサーバーを変えて開発する)
		/// </summary>
		public static string BaseUrl = "file:///Applications/workspace/NORMEVO/Assets/NORMEVO/Demo/Server/"; //for macOS
	}
}
