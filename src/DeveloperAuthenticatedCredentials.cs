using System.Collections;
using Amazon.CognitoIdentity;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using System;
using System.Threading;
using AWSSDK.Examples;
using ThirdParty.Json.LitJson;
public class DeveloperAuthenticatedCredentials : CognitoAWSCredentials
{
	const string PROVIDER_NAME = "login.elnolin.siegecnchess";
	const string IDENTITY_POOL = "YOUR_IDENTITY_POOL_ID";

	private string login;

	public DeveloperAuthenticatedCredentials(string loginAlias, Amazon.RegionEndpoint region)
		: base(IDENTITY_POOL, region)
	{
        login = loginAlias;
        
	}

	/// <summary>
	/// Must run off the main thread. It blocks until the coroutine queued for the main thread's
	/// Update delivers an identity, and blocking the main thread here would stop that Update from
	/// ever running.
	/// </summary>
	override protected IdentityState RefreshIdentity()
	{
		IdentityState state = null;
		var waitLock = new ManualResetEvent(false);
		MainThreadDispatcher.ExecuteCoroutineOnMainThread (ContactProvider ((IdentityState s) => {
			state = s;
			waitLock.Set();//release the lock here.
            // Runs on the main thread after the lock is released, so the dataset may be reopened
            // while RefreshIdentity is already returning.
            if (s != null)
            {
                CognitoSyncManagerSample.Instance.OnRefreshIdentity();
            }
		}));
		waitLock.WaitOne ();//wait unit lock is released.
		return state;
	}


		//This method asks the developer's backend for a session token.
		//This token is linked to the CognitoIdentityID that has already been supplied
	IEnumerator ContactProvider(Action<IdentityState> callback)
	{
		// The provider is asked with the device alias. Its reply must be JSON with "IdentityId"
		// and "Token" fields, or no identity is handed on.
		var www = new WWW("https://www.elnolin.example/login?id="+Uri.EscapeDataString(login));
        
        yield return www;

        IdentityState state = null;
        try
        {
            string response = www.text;

            JsonData json = JsonMapper.ToObject(response);

            string identityId = json["IdentityId"].ToString();
            string token = json["Token"].ToString();

            state = new IdentityState(identityId, PROVIDER_NAME, token, false);
        }
        finally
        {
            // A failed login hands on no identity, and the waiting thread goes on.
            callback.Invoke(state);
        }
	}
}
