// Stands in for AWS Lambda (Amazon.Lambda, Amazon.Lambda.Model): the game's server functions can't be reached here, so every call answers with an error.
using System.IO;
using Amazon.Runtime;
using Amazon.Runtime.Internal;
using Amazon.Lambda.Model;

namespace Amazon.Lambda
{
	public interface IAmazonLambda
	{
		void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback);
	}

	public class AmazonLambdaClient : IAmazonLambda
	{
		public AmazonLambdaClient(AWSCredentials credentials, RegionEndpoint region)
		{
		}

		public void InvokeAsync(InvokeRequest request, AmazonServiceCallback<InvokeRequest, InvokeResponse> callback)
		{
			UnityMainThreadDispatcher.Post(() => callback(new AmazonServiceResult<InvokeRequest, InvokeResponse>
			{
				Exception = new AmazonServiceException("Lambda function " + request.FunctionName + " can't be reached")
			}));
		}
	}
}

namespace Amazon.Lambda.Model
{
	public class InvokeRequest
	{
		public string FunctionName { get; set; }
		public string Payload { get; set; }
	}

	public class InvokeResponse
	{
		public MemoryStream Payload { get; set; }
	}
}
