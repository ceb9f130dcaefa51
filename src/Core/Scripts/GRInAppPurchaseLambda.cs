/*
 * Sends a Google Play purchase receipt, signature and transaction ID to a named AWS Lambda
 * function and maps the text reply to a validation result passed to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Amazon;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using MiniJSON;

public class GRInAppPurchaseLambda : MonoBehaviour
{
	private static IAmazonLambda	_lambdaClient;

	/// <summary>
	/// Created on first use with the Cognito credentials in the US East 1 region, then reused.
	/// </summary>
	private static IAmazonLambda	Client
	{
		get {
			if (_lambdaClient == null)
			{
				_lambdaClient = new AmazonLambdaClient (GRCognito.credentials, RegionEndpoint.USEast1);
			}
			
			return _lambdaClient;
		}
	}

	public static void Invoke(string functionName, string transactionID, string receipt, string signature, Validation_CallBack callback)
	{
		var	parameters 					= new Dictionary<string, string>();
		
		parameters.Add("store", "google");
		parameters.Add("data", receipt);
		parameters.Add("signature", signature);
		parameters.Add("transactionID", transactionID);
		
		var request						= new InvokeRequest ();
		request.FunctionName			= functionName;
		request.Payload					= Json.Serialize(parameters);

		Client.InvokeAsync(request, (responseObject) =>
		{				
			if(responseObject.Exception == null)
			{
				// Read as ASCII and matched case-insensitively; "success" is checked first, so a
				// reply containing both words counts as success, while errors or unmatched replies
				// give UNKNOWN.
				var	response	= System.Text.Encoding.ASCII.GetString(responseObject.Response.Payload.ToArray());

				if(response.ToLower().Contains("success"))
				{
						callback(GR_IAP_Validation.SUCCESS);
				}
 				else if (response.ToLower().Contains("failed"))
				{
						callback(GR_IAP_Validation.FAILED);
				}
				else 
				{
						callback(GR_IAP_Validation.UNKNOWN);
				}

			}
			else
			{
					callback(GR_IAP_Validation.UNKNOWN);
			}
		});
	}
}
