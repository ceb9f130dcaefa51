/*
 * Invokes the AWS Lambda function DL_Promo_Code with a small JSON payload and passes the returned
 * text to a callback, using one lazily created client shared by all calls.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Amazon;
using Amazon.Lambda.Model;
using UnityEngine;

public class Lambda_DLPromoCodes : MonoBehaviour
{
	private static Amazon.Lambda.IAmazonLambda _lambdaClient;
	/// <summary>
	/// Built on first use from the shared Cognito credentials in the US East 1 region, then reused.
	/// </summary>
	private static Amazon.Lambda.IAmazonLambda Client
	{
		get
		{
			if(_lambdaClient == null)
				_lambdaClient = new Amazon.Lambda.AmazonLambdaClient(GRCognito.credentials, RegionEndpoint.USEast1);
			return _lambdaClient;
		}
	}

	public static void Invoke(DLPromoCode_CallBack callback)
	{
		Dictionary<string, string> payload = new Dictionary<string, string>();
		payload.Add("sz3", "dlcode");

		Client.InvokeAsync(new Amazon.Lambda.Model.InvokeRequest()
			{
				FunctionName = "DL_Promo_Code",
				Payload = MiniJSON.Json.Serialize(payload)
			},
			(responseObject) =>
			{
				if(responseObject.Exception == null)
				{
					string result = Encoding.ASCII.GetString(responseObject.Response.Payload.ToArray());
					// A plain string result comes back JSON-quoted, so "ABC" with quotes becomes
					// ABC here; text not wrapped in quotes passes through unchanged.
					if(!string.IsNullOrEmpty(result) && result.StartsWith("\"") && result.EndsWith("\""))
						result = result.Substring(1, result.Length - 2);
					callback(result);
				}
				else
				{
					Debug.Log(responseObject.Exception);
					// The callback still runs on failure, with an empty string, so callers must
					// treat empty as no code.
					callback(string.Empty);
				}
			});
	}
}
