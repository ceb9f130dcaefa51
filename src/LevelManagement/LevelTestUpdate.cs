/*
 * Loads the level data from a Resources text asset, waits one second of scaled time, then passes
 * the asset's bytes to success; the fail argument is not used.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelTestUpdate
{
	public const string testFilePath = "LevelTestUpdate/level_data";

	public static void LoadFile(Action<byte[]> success, Action fail)
	{
		CoroutineHelper.ExecuteCoroutine(DoLoadFile(success));
	}

	protected static IEnumerator DoLoadFile(Action<byte[]> callback)
	{
		TextAsset t = Resources.Load(testFilePath) as TextAsset;
		yield return new WaitForSeconds(1.0f);

		if(callback != null)
			callback(t.bytes);
	}
}
