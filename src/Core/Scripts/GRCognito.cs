/*
 * Keeps one set of Cognito credentials and a sync manager for the whole game, and tracks whether
 * an identity could be fetched. Initialize must run first: it builds both, hooks Facebook login so
 * a logged-in user's token is added to the credentials, and starts a refresh. That refresh's
 * result sets available and raises onRefreshCreds or onRefreshCredsFailed.
 */
using UnityEngine;
using System;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;

public class GRCognito
{
	public const string identityPoolId = "us-east-1:YOUR_IDENTITY_POOL_ID";
	public const string facebookProvider = "graph.facebook.com";

	public static CognitoAWSCredentials credentials { get; protected set; }

	public static bool available { get; protected set; }

	public static event Action onRefreshCreds;
	public static event Action onRefreshCredsFailed;

	protected static CognitoSyncManager _syncManager;

	public static void Initialize()
	{
		credentials = new CognitoAWSCredentials(identityPoolId, RegionEndpoint.USEast1);
		_syncManager = new CognitoSyncManager(credentials, RegionEndpoint.USEast1);
		// available stays false until a refresh answers successfully.
		available = false;

		GRFacebook.onLoggedIn += OnFacebookLoggedIn;

		RefreshCredentials();
	}

	public static void RefreshCredentials()
	{
		credentials.GetIdentityIdAsync(OnIdentityRefreshed);
	}

	public static bool DatasetExists(string name)
	{
		// Uses _syncManager, so this throws if Initialize has not run.
		return _syncManager.ListDatasets().Exists(d => d.DatasetName == name);
	}

	public static Dataset OpenOrCreateDataset(string name)
	{
		return _syncManager.OpenOrCreateDataset(name);
	}

	protected static void OnFacebookLoggedIn()
	{
		// The Facebook token is added as a login, and the identity is fetched again with it.
		credentials.AddLogin(facebookProvider, GRFacebook.accessToken);
		RefreshCredentials();
	}

	protected static void OnIdentityRefreshed(AmazonCognitoIdentityResult<string> result)
	{
		// A failed refresh sets available back to false, even after an earlier refresh succeeded.
		if(result.Exception != null)
		{
			Debug.Log("Couldn't refresh credentials: " + result.Exception.Message);
			available = false;

			if(onRefreshCredsFailed != null)
				onRefreshCredsFailed();
			return;
		}

		available = true;

		if(onRefreshCreds != null)
			onRefreshCreds();
	}
}
