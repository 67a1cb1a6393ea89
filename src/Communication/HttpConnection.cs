using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Communication
{
	public class HttpConnection : MonoBehaviour
	{
		public WWW www;
		public bool flag;

		private WWWForm postdata;

		public void getRequest(string requestType, string encryptedData, ref string errMsg)
		{
			Debug.Log("request : " + requestType);

			flag = false;

			if(string.IsNullOrEmpty(requestType))
			{
				errMsg = ConstCommunication.VARIABLE_ERROR_INVALID_REQUEST_TYPE_PARAM;
				return;
			}

			try
			{
				// When encryptedData is empty, nothing is sent and errMsg keeps whatever value it
				// had.
				if(!string.IsNullOrEmpty(encryptedData))
				{
					WWWForm postdata = new WWWForm();
					// For example, getuser and abc give {"event":"getuser","data":"abc"}, which is
					// posted as the form field named data.
					string json = "{\"event\":\"" + requestType + "\",\"data\":\"" + encryptedData + "\"}";
					Debug.Log("datatosend : " + json);
					postdata.AddField("data",json);
				
					www = new WWW(ConstCommunication.SERVER_URL_INDEX, postdata);
					StartCoroutine(WaitForCallBack());
				}
			}
			catch (System.Exception ex) 
			{
				print("Exception : " + ex.Message);
				errMsg = ex.Message;
			}
		}

		public void getRequestUrl(string url)
		{
			flag = false;

			try
			{
				if(!string.IsNullOrEmpty(url))
				{
					Debug.Log("url : " + url);
					WWWForm postdata = new WWWForm();
			
					www = new WWW(url, postdata);
					StartCoroutine(WaitForCallBack());
				}
			}
			catch (System.Exception ex) 
			{
				print("Exception : " + ex.Message);
			}
		}

		public void testConnection()
		{
			try
			{
				www = new WWW("http://www.google.com");
				StartCoroutine(WaitForCallBack());
			}
			catch (System.Exception ex) 
			{
				print("Exception : " + ex.Message);
			}
		}

		public bool isFinish()
		{
			return flag;
		}

		public string getHttpContent()
		{
			// An empty string comes back both while the request is running and on failure, so
			// callers cannot tell either case from an empty body.
			if(www.error == null && www.isDone == true)
			{
				return www.text;
			}
			else if(www.error != null)
			{
				Debug.Log("ERROR: " + www.error);
			}

			return string.Empty;
		}

		public IEnumerator WaitForCallBack()
		{
			yield return www;

			Debug.Log("www.text : " + www.text);
			flag = true;
		}
	}
}
