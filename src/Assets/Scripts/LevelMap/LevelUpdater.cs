/*
 * Static cache of per-level update data. Initialize loads the cache file from the persistent data
 * path into a dictionary, and OnLoadLevelData merges a downloaded file of the same layout into it,
 * rewrites the cache and fires the stored success callback; a version mismatch routes to the
 * stored fail callback instead. Initialize must run first, since it creates the dictionary and
 * sets both paths.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;


public class LevelUpdater
{
	// CONSTANTS
	public const int fileVersion = 1;
	public const int cachedVersion = 1;

	public const string cachedDataPath = "level_data.txt";
	public const string cachedDataTempPath = "level_data_temp.txt";
	protected static string _dataPath;
	protected static string _tempDataPath;

	// CALLBACKS
	protected static System.Action _onDataLoadSuccess;
	protected static System.Action _onDataLoadFail;

	// PROPERTIES
	static protected bool _initialized = false;
	/// <summary>
	/// Created in Initialize even when no cache file exists; GetLevelData returns null for any id
	/// it lacks.
	/// </summary>
	static protected Dictionary<int, LevelUpdateData> _levelData = null;

	// CONSTRUCTOR
	public static void Initialize()
	{
		if(LevelUpdater._initialized)
			return;

		LevelUpdater._initialized = true;

		LevelUpdater._dataPath = Application.persistentDataPath + "/" + cachedDataPath;
		LevelUpdater._tempDataPath = Application.persistentDataPath + "/" + cachedDataTempPath;
		
		LevelUpdater._levelData = new Dictionary<int, LevelUpdateData>(1000);

		FileInfo checkFile = new FileInfo(_dataPath);

		if(!checkFile.Exists)
		{
			return;
		}

		BinaryReader reader = new BinaryReader(new FileStream(_dataPath, FileMode.Open, FileAccess.Read));

		// Layout: int32 version, int32 count, then per level a ushort id followed by its
		// LevelUpdateData record; a repeated id makes Dictionary.Add throw.
		int version = reader.ReadInt32();

		int numLevels = reader.ReadInt32();

		LevelUpdateData data;
		int id;

		for(int u = 0; u < numLevels; u++)
		{
			id = reader.ReadUInt16();

			data = new LevelUpdateData(id, reader);

			LevelUpdater._levelData.Add(id, data);
		}

		reader.Close();
	}

	public static void UpdateLevelData(System.Action success, System.Action fail)
	{
		if(success != null)
		{
			success();

			return;
		}

		LevelUpdater._onDataLoadSuccess = success;
		LevelUpdater._onDataLoadFail = fail;

		LevelServerUpdate.LoadFile(OnLoadLevelData, OnLoadLevelDataFailed);
	}

	public static LevelUpdateData GetLevelData(int id)
	{
		if(LevelUpdater._levelData == null || !LevelUpdater._levelData.ContainsKey(id))
			return null;

		return LevelUpdater._levelData[id];
	}
	
	
	// ACTIONS
	protected static void OnLoadLevelData(byte[] data)
	{
		BinaryReader reader = new BinaryReader(new MemoryStream(data));

		int version = reader.ReadInt32();

		if(version != fileVersion)
		{
			Debug.LogWarning("Incorrect version");
			reader.Close();
			OnLoadLevelDataFailed();
			return;
		}

		int numLevels = reader.ReadInt32();

		int id;

		for(int u = 0; u < numLevels; u++)
		{
			id = reader.ReadUInt16();

			// Known ids take the record only if its version is higher; new ids are added.
			if(LevelUpdater._levelData.ContainsKey(id))
			{
				LevelUpdater._levelData[id].UpdateData(reader);
			}
			else
			{
				LevelUpdater._levelData.Add(id, new LevelUpdateData(id, reader));
			}
		}

		reader.Close();

		// The whole merged set is written to the temp file first, then moved over the cache path
		// with Replace or MoveTo.
		BinaryWriter writer = new BinaryWriter(new FileStream(_tempDataPath, FileMode.Create, FileAccess.Write));
		
		writer.Write(fileVersion);

		writer.Write(LevelUpdater._levelData.Count);

		foreach(LevelUpdateData levelData in LevelUpdater._levelData.Values)
		{
			levelData.WriteData(writer);
		}

		writer.Close();


		FileInfo cachedFile = new FileInfo(_tempDataPath);

		if(cachedFile.Exists)
		{
			FileInfo oldFile = new FileInfo(_dataPath);
			if(oldFile.Exists)
				cachedFile.Replace(_dataPath, null);
			else
				cachedFile.MoveTo(_dataPath);
		}

		// The callback is cleared before it runs so a later load does not call it again.
		System.Action success = LevelUpdater._onDataLoadSuccess;
		LevelUpdater._onDataLoadSuccess = null;

		if(success != null)
			success();
	}

	protected static void OnLoadLevelDataFailed()
	{
		System.Action fail = LevelUpdater._onDataLoadFail;
		LevelUpdater._onDataLoadFail = null;

		if(fail != null)
			fail();
	}
}
