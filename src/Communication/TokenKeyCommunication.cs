/*
 * Asks the token endpoint for a user's token key, or checks an existing key, with a GET built from
 * query parameters. Both request methods report problems through errMsg and set it to an empty
 * string once the request has started. Callers then poll isFinish and read the raw answer with
 * getTokenKey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Communication
{
	public class TokenKeyCommunication : MonoBehaviour
	{
		public WWW www;

		public void requestTokenKey(string userid, ref string errMsg)
		{
			// A failed connectivity test stops the request before any input is checked.
			if(Network.TestConnection() == ConnectionTesterStatus.Error) 
			{
				errMsg = ConstCommunication.SERVER_CONNECTION_ERROR;
				return;
			}
		
			if(string.IsNullOrEmpty(userid))
			{
				errMsg = ConstCommunication.VARIABLE_ERROR_INVALID_USERID_PARAM;
				return;
			}

			string url = ConstCommunication.SERVER_URL_TOKEN;
			url += ConstCommunication.VARIABLE_PARAM_USERID + userid;

			www = new WWW(url);
			StartCoroutine(WaitForCallBack());

			errMsg = ConstCommunication.VARIABLE_EMPTY_STRING;
		}

		public void verifyTokenKey(string userid, string tokenKey, ref string errMsg)
		{
			if(Network.TestConnection() == ConnectionTesterStatus.Error) 
			{
				errMsg = ConstCommunication.SERVER_CONNECTION_ERROR;
				return;
			}
		
			if(string.IsNullOrEmpty(userid))
			{
				errMsg = ConstCommunication.VARIABLE_ERROR_INVALID_USERID_PARAM;
				return;
			}

			if(string.IsNullOrEmpty(tokenKey))
			{
				errMsg = ConstCommunication.VARIABLE_ERROR_INVALID_TOKEN_KEY_PARAM;
				return;
			}

			string url = ConstCommunication.SERVER_URL_TOKEN;
			url += ConstCommunication.VARIABLE_PARAM_USERID + userid;
			// For user 42 and key k1, the query becomes u_id=42&tokenkey=k1.
			url += ConstCommunication.VARIABLE_AMPERSEN_STRING + ConstCommunication.VARIABLE_PARAM_TOKEN + tokenKey;

			www = new WWW(url);
			StartCoroutine(WaitForCallBack());

			errMsg = ConstCommunication.VARIABLE_EMPTY_STRING;
		}

		public bool isFinish()
		{
		//	return false if www is empty
			if(www != null)
				return www.isDone;
			
			return false;
		}

		public string getTokenKey()
		{
			return www.text;
		}

		public IEnumerator WaitForCallBack()
		{
			yield return www;
		}
	}
}
