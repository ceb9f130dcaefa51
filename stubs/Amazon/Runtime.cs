// Stands in for the AWS SDK for Unity core (Amazon, Amazon.Runtime): initializer, regions, credentials and service results.
using System;
using UnityEngine;

namespace Amazon
{
	public class UnityInitializer : MonoBehaviour
	{
		public static void AttachToGameObject(GameObject go)
		{
			go.AddComponent<UnityInitializer>();
			DontDestroyOnLoad(go);
		}
	}

	public class RegionEndpoint
	{
		/// <summary>
		/// Unlike the AWS SDK's RegionEndpoint, this stub's region has no system name or endpoint
		/// data.
		/// </summary>
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint();
	}
}

namespace Amazon.Runtime
{
	public abstract class AWSCredentials
	{
	}

	public class AmazonServiceException : Exception
	{
		public AmazonServiceException(string message) : base(message) { }
	}

	public class AmazonServiceResult<TRequest, TResponse>
	{
		public TResponse Response { get; internal set; }
		public Exception Exception { get; internal set; }
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> result);
}
