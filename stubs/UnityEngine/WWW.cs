// Stand-in for the Unity engine: WWW and WWWForm. A request is real: http(s) through HttpClient (a POST
// when a form is given), file:// read from disk. A coroutine yielding the WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// <summary>
		/// Internal here, while Unity's WWWForm.data is public.
		/// </summary>
		internal byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> kv in mFields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task mTask;
		byte[] mBytes = new byte[0];
		string mError;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			mTask = Task.Run(() => Fetch(url, form == null ? null : form.data));
		}

		async Task Fetch(string url, byte[] post)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					mBytes = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				HttpResponseMessage res;
				if (post == null) res = await sClient.GetAsync(url);
				else
				{
					ByteArrayContent content = new ByteArrayContent(post);
					content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					res = await sClient.PostAsync(url, content);
				}
				mBytes = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) mError = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				mError = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		public bool isDone { get { return mTask.IsCompleted; } }
		public string error { get { return isDone ? mError : null; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(mBytes) : ""; } }

		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }

		/// <summary>
		/// An empty body. Unlike Unity's WWW, disposing doesn't abort a request that is still
		/// running.
		/// </summary>
		public void Dispose() { }
	}
}
