/*
 * Downloads the level data file from serverURL in a coroutine, then either hands its raw bytes to
 * success or logs the error and calls fail.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelServerUpdate
{
	public static string serverURL = "https://cdn.example/sz3/level_data.bytes";

	public static void LoadFile(Action<byte[]> success, Action fail)
	{
		CoroutineHelper.ExecuteCoroutine(DoLoadFile(success, fail));
	}

	protected static IEnumerator DoLoadFile(Action<byte[]> success, Action fail)
	{
		using WWW server = new WWW(serverURL);
		// Suspends until the download finishes, so error and bytes are read only once it is done.
		yield return server;

		if(!string.IsNullOrEmpty(server.error))
		{
			Debug.LogWarning("Failed to download level file: " + server.error);
			if(fail != null)
				fail();
			yield break;
		}

		if(success != null)
			success(server.bytes);
	}
}
