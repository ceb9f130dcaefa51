/*
 * Holds one received request: its id, sender and message. Accept and Delete pass the request
 * itself to SZ3Facebook.
 */
using UnityEngine;

public class SZ3FacebookRequest
{
	public string id { get; protected set; }
	public SZ3FacebookUser sender { get; protected set; }
	public string message { get; protected set; }

	public SZ3FacebookRequest(string i, SZ3FacebookUser s, string m)
	{
		id = i;
		sender = s;
		message = m;
	}

	public void Accept()
	{
		SZ3Facebook.AcceptRequest(this);
	}

	public void Delete()
	{
		SZ3Facebook.DeleteRequest(this);
	}
}
