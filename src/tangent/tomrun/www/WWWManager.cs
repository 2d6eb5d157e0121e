/*
 * Starts GET or POST requests with Unity's WWW class and reports each one through a callback after
 * it completes or a real-time timeout runs out. Both request methods hand the request to the same
 * waiting coroutine; POST first copies every dictionary entry into a form field.
 */
using UnityEngine;
using System.Collections;
using tangent.gamelib;
using tangent.gamelib.debug;
using System.Collections.Generic;

namespace tangent.tomrun.www
{
	public class WWWManager : MonoBehaviour
	{
		public delegate void ON_RECEIVE_WWW_MESSAGE(bool bTimeout, WWW objWWW);

		public static WWWManager Instance;

		void Awake()
		{
			Instance = this;
		}

		public void RequestWWW_Get(string strURL, ON_RECEIVE_WWW_MESSAGE fnOnReceiveWWWMessage, float fTimeout = float.MaxValue)
		{
			WWW www = new WWW(strURL);
			StartCoroutine(WaitForWWW(www, fnOnReceiveWWWMessage, fTimeout));
		}

		public void RequestWWW_Post(string strURL, Dictionary<string, string> dicPost, ON_RECEIVE_WWW_MESSAGE fnOnReceiveWWWMessage, float fTimeout = float.MaxValue)
		{
			WWWForm wwwForm = new WWWForm();
			foreach (KeyValuePair<string, string> kvp in dicPost)
			{
				wwwForm.AddField(kvp.Key, kvp.Value);
			}

			WWW www = new WWW(strURL, wwwForm);
			StartCoroutine(WaitForWWW(www, fnOnReceiveWWWMessage, fTimeout));
		}

		private IEnumerator WaitForWWW(WWW www, ON_RECEIVE_WWW_MESSAGE fnOnReceiveWWWMessage, float fTimeout)
		{
			bool bTimeout = true;

			// With the default float.MaxValue, the loop in practice waits until the request is
			// done; with 5, the callback gets bTimeout true after about five real seconds if the
			// request is still running.
			while (fTimeout > 0)
			{
				if (www.isDone == true)
				{
					bTimeout = false;
					break;
				}

				// Subtracts the real time of each rendered frame, so the wait lasts the given
				// seconds whatever the frame rate or time scale.
				fTimeout -= Time.unscaledDeltaTime;
				yield return null;
			}

			// The callback runs before the result is logged.
			fnOnReceiveWWWMessage(bTimeout, www);

			if (string.IsNullOrEmpty(www.error))
			{
				Debug.Log("From Web-Server : " + www.text);
			}
			else
			{
				Debug.Log("WWW received error : " + www.error);
			}

		}
	}
}
