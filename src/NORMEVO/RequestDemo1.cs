/*
 * Demo request that posts an id to Demo1.json and maps the JSON reply onto ResponceDemo1 and its
 * nested Game_data.
 */
using System;
using UnityEngine;

namespace NORMEVO
{
	public class RequestDemo1 : Request<ResponceDemo1>
	{
		public static readonly string URL = "Demo1.json";
		public string id = string.Empty;
		public Action<RequestDemo1, ResponceDemo1> onFinish;

		public void Send(string id, Action<RequestDemo1, ResponceDemo1> onFinish)
		{
			this.id       = id;
			this.onFinish = onFinish;
			Send();
		}

		public override void Send()
		{
			// Both dictionaries are cleared first so parameters from an earlier send are not
			// repeated. Because post always holds id, Http always sends this request as a POST.
			@get.Clear();
			post.Clear();
			post.Add("id", id);
			Http.Send<RequestDemo1, ResponceDemo1>(this, URL, @get, post, onFinish);
		}
	}

	[Serializable]
	public class ResponceDemo1 : Responce
	{
		public int user_id;
		public string user_name;
		public float power_ratio;
		public Game_data game_data;
	}

	[Serializable]
	public class Game_data
	{
		public int game_version;
		public int[] parameter;
	}
}
