/*
 * Keeps the local player's and Facebook friends' level scores in a DynamoDB table, using Cognito
 * credentials. Initialize must run first, and it also makes RefreshFriendsData run whenever the
 * credentials or the friends list refresh. A refresh loads the player's own record and then up to
 * ten friends one at a time, with each load's callback starting the next. Events fire as the
 * results arrive.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
public class SZ3Dynamo 
{
	/// <summary>
	/// Keyed by Facebook id, and the player's entry is the same object as the local progress
	/// scores.
	/// </summary>
	public static Dictionary<string, SZ3PlayerScores> scores;
	
	public static event System.Action onUserRefreshed;
	
	public static event System.Action onFriendsRefreshed;
	
	public static event System.Action onDataSubmit;

	public static event System.Action onDataSubmitFailed;

	protected static AmazonDynamoDBClient _client;
	protected static DynamoDBContext _context;


	public static void Initialize()
	{
		_client = new AmazonDynamoDBClient(GRCognito.credentials, Amazon.RegionEndpoint.USEast1);
		
		_context = new DynamoDBContext(_client);

		scores = new Dictionary<string, SZ3PlayerScores>(10);
		
		GRCognito.onRefreshCreds += RefreshFriendsData;

		SZ3Facebook.onFriendsRefreshed += RefreshFriendsData;
	}
	
	public static void RefreshFriendsData()
	{
		if(GRFacebook.loggedIn == false)
		{
			return;
		}
		
		if(GRCognito.available == false)
		{
			return;
		}
		
		// With no friends it returns before loading even the player's own record.
		if(SZ3Facebook.facebookFriends.Count == 0)
		{
			return;
		}
		
		scores.Clear();
		
		// add the local user's data
		scores.Add(GRFacebook.userId, _TEMP_Progress.levelsDirectory.scores);


		_context.LoadAsync<SZ3PlayerScores>(GRFacebook.userId,
		 response => OnLoadFacebookUser(response, -1));
	}
	
	public static void SubmitPlayerData()
	{
		if(GRFacebook.loggedIn == false)
		{
			return;
		}
		
		if(GRCognito.available == false)
		{
			return;
		}

		_TEMP_Progress.levelsDirectory.scores.SetId(GRFacebook.userId);
		
		_context.SaveAsync<SZ3PlayerScores>(_TEMP_Progress.levelsDirectory.scores, response =>
		{
			 if(response.Exception != null) {
				 Debug.Log("Couldn't submit level scores: " + response.Exception);

				if(onDataSubmitFailed != null)
				{
					onDataSubmitFailed();
				}

				 return;
			 }
			 
			if(onDataSubmit != null)
			{
				onDataSubmit();
			}
			
        });
	}
	
	
	protected static void OnLoadFacebookUser (AmazonDynamoDBResult<SZ3PlayerScores> result, int ind) 
	{
		if(result.Exception != null) {
			Debug.Log("Couldn't get friends data: " + result.Exception);
		}
		else if(result.Result != null)
		{
			if(result.Result.usesLevelIndices == false)
			{
				result.Result.Convert(_TEMP_Progress.levelsDirectory.levels, _TEMP_Progress.levelsDirectory.singleLevels);
			}

			if(result.Result.id == GRFacebook.userId)
			{
				_TEMP_Progress.levelsDirectory.scores.Merge(result.Result);

				if(onUserRefreshed != null)
				{
					onUserRefreshed();
				}
			}
			else
			{
				scores[result.Result.id] = result.Result;
			}
		}
		else if(ind < 0)
		{
			// A missing own record (no error, no result, and ind -1) is created by submitting the
			// local scores.
			SubmitPlayerData();
		}
		
		
		ind++;
		
		// ind runs from -1 for the player up to 9. With 3 friends the loads are the player, then
		// 0, 1 and 2, and then onFriendsRefreshed fires. With 15 friends it stops after friend 9.
		// Failed loads are logged and the chain continues.
		if(ind < SZ3Facebook.facebookFriends.Count && ind < 10)
		{
			_context.LoadAsync<SZ3PlayerScores>(SZ3Facebook.facebookFriends[ind].id, 
		    	newResult => OnLoadFacebookUser(newResult, ind));
		}
		else
		{
			if(onFriendsRefreshed != null)
			{
				onFriendsRefreshed();
			}
		}
	}
}
