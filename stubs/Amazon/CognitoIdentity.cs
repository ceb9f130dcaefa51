// Stands in for Amazon Cognito Identity (Amazon.CognitoIdentity): an unauthenticated identity made and kept on this device.
using System;
using System.Collections.Generic;
using System.IO;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using UnityEngine;

namespace Amazon.CognitoIdentity
{
	public class CognitoAWSCredentials : AWSCredentials
	{
		readonly Dictionary<string, string> _logins = new Dictionary<string, string>();

		/// <summary>
		/// This stub ignores the pool id, the region and any logins, so the identity is one local
		/// GUID. The real credentials get the identity from the service.
		/// </summary>
		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
		}

		public void AddLogin(string providerName, string token)
		{
			_logins[providerName] = token;
		}

		public string GetIdentityId()
		{
			string path = Path.Combine(Application.persistentDataPath, "CognitoIdentity.txt");
			if(!File.Exists(path))
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(path, "us-east-1:" + Guid.NewGuid());
			}
			return File.ReadAllText(path);
		}

		public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback)
		{
			UnityMainThreadDispatcher.Post(() =>
			{
				var result = new AmazonCognitoIdentityResult<string>();
				try { result.Response = GetIdentityId(); }
				catch(Exception e) { result.Exception = e; }
				callback(result);
			});
		}
	}

	public class AmazonCognitoIdentityResult<T>
	{
		public T Response { get; internal set; }
		public Exception Exception { get; internal set; }
	}

	public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);
}
