/*
 * Holds one user's id, names and picture. The constructor fills them from a Graph API user
 * dictionary, and each later Refresh fills them again and then raises onRefresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SZ3FacebookUser
{
	public const int pictureSize = 128;

	public string id { get; protected set; }
	public string firstName { get; protected set; }
	public string lastName { get; protected set; }
	public string fullName { get; protected set; }
	public bool initialized { get; protected set; }
	public Sprite image { get; protected set; }

	public event Action onRefresh;

	public SZ3FacebookUser(IDictionary<string, object> data)
	{
		Refresh(data);
	}

	// Takes a user object of the Graph API (id, name, first_name, last_name, picture)
	public void Refresh(IDictionary<string, object> data)
	{
		id = Field(data, "id");
		fullName = Field(data, "name");
		// A missing first_name falls back to the full name, and a missing last_name becomes empty.
		firstName = Field(data, "first_name") ?? fullName;
		lastName = Field(data, "last_name") ?? string.Empty;

		object picture;
		if(data.TryGetValue("picture", out picture))
		{
			// The picture entry must be a dictionary whose data entry holds url. The image is
			// registered under the user's id at 128 by 128.
			var pictureData = (picture as IDictionary<string, object>)["data"] as IDictionary<string, object>;
			image = SZ3Facebook.images.AddImage(id, Field(pictureData, "url"), pictureSize, pictureSize);
		}

		initialized = true;

		if(onRefresh != null)
			onRefresh();
	}

	protected static string Field(IDictionary<string, object> data, string key)
	{
		object value;
		// A missing key and a non-string value both give null.
		return data.TryGetValue(key, out value) ? value as string : null;
	}
}
