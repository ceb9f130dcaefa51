// Stands in for Amazon Cognito Sync (Amazon.CognitoSync.SyncManager): datasets kept in files under persistentDataPath/cognito,
// synchronized with a "remote" copy under persistentDataPath/remote ({"key":{"Value":"…","SyncCount":n}}). A key changed on both
// sides since the last sync is a conflict for OnSyncConflict; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Amazon.CognitoIdentity;
using Amazon.Runtime.Internal;
using UnityEngine;

namespace Amazon.CognitoSync.SyncManager
{
	public class CognitoSyncManager
	{
		/// <summary>
		/// This stub ignores the credentials and region, so every identity shares the same files.
		/// The real manager syncs the credentials' identity with the service.
		/// </summary>
		public CognitoSyncManager(CognitoAWSCredentials credentials, RegionEndpoint region)
		{
		}

		public Dataset OpenOrCreateDataset(string datasetName)
		{
			return new Dataset(datasetName);
		}

		public List<DatasetMetadata> ListDatasets()
		{
			string dir = Path.Combine(Application.persistentDataPath, "cognito");
			if(!Directory.Exists(dir))
				return new List<DatasetMetadata>();
			return Directory.GetFiles(dir, "*.json").Select(f => new DatasetMetadata { DatasetName = Path.GetFileNameWithoutExtension(f) }).ToList();
		}
	}

	public class DatasetMetadata
	{
		public string DatasetName { get; internal set; }
	}

	public class Record
	{
		public Record(string key, string value, long syncCount, bool isModified)
		{
			Key = key;
			Value = value;
			SyncCount = syncCount;
			IsModified = isModified;
		}

		[JsonConstructor]
		Record()
		{
		}

		[JsonIgnore] public string Key { get; internal set; }
		[JsonInclude] public string Value { get; private set; }
		[JsonInclude] public long SyncCount { get; private set; }
		[JsonInclude] public bool IsModified { get; private set; }
	}

	public class SyncConflict
	{
		internal SyncConflict(Record remote)
		{
			RemoteRecord = remote;
		}

		public string Key { get { return RemoteRecord.Key; } }
		public Record RemoteRecord { get; private set; }

		public Record ResolveWithValue(string value)
		{
			return new Record(Key, value, RemoteRecord.SyncCount, true);
		}
	}

	public class SyncSuccessEventArgs : EventArgs
	{
	}

	public class SyncFailureEventArgs : EventArgs
	{
		public Exception Exception { get; internal set; }
	}

	public class Dataset
	{
		public delegate bool SyncConflictDelegate(Dataset dataset, List<SyncConflict> conflicts);

		public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
		public event EventHandler<SyncFailureEventArgs> OnSyncFailure;
		public SyncConflictDelegate OnSyncConflict;

		readonly string _name;
		readonly string _dir;
		readonly Dictionary<string, Record> _records;
		bool _syncing;

		internal Dataset(string name)
		{
			_name = name;
			_dir = Application.persistentDataPath;
			_records = Load("cognito");
			if(!File.Exists(PathOf("cognito")))
				Write("cognito", _records);
		}

		public IDictionary<string, string> ActiveRecords
		{
			get { return _records.Where(r => r.Value.Value != null).ToDictionary(r => r.Key, r => r.Value.Value); }
		}

		public string Get(string key)
		{
			Record r;
			return _records.TryGetValue(key, out r) ? r.Value : null;
		}

		public void Put(string key, string value)
		{
			Record r;
			_records.TryGetValue(key, out r);
			if((r == null ? null : r.Value) == value)
				return;
			_records[key] = new Record(key, value, r == null ? 0 : r.SyncCount, true);
			Write("cognito", _records);
		}

		public void Remove(string key)
		{
			Put(key, null);
		}

		public void Delete()
		{
			_records.Clear();
			File.Delete(PathOf("cognito"));
			File.Delete(PathOf("remote"));
		}

		public void Resolve(List<Record> remoteRecords)
		{
			foreach(Record r in remoteRecords)
				_records[r.Key] = r;
			Write("cognito", _records);
		}

		// A sync asked for while one is waiting to run is the same sync
		public void SynchronizeAsync()
		{
			if(_syncing)
				return;
			_syncing = true;
			UnityMainThreadDispatcher.Post(() =>
			{
				_syncing = false;
				Synchronize(3);
			});
		}

		void Synchronize(int retries)
		{
			Dictionary<string, Record> remote = Load("remote");
			var changed = remote.Values.Where(r => r.SyncCount > (_records.ContainsKey(r.Key) ? _records[r.Key].SyncCount : 0)).ToList();
			var conflicts = changed.Where(r => _records.ContainsKey(r.Key) && _records[r.Key].IsModified && _records[r.Key].Value != r.Value)
				.Select(r => new SyncConflict(r)).ToList();
			if(conflicts.Count > 0)
			{
				if(retries > 0 && OnSyncConflict != null && OnSyncConflict(this, conflicts))
				{
					Synchronize(retries - 1);
					return;
				}
				if(OnSyncFailure != null)
					OnSyncFailure(this, new SyncFailureEventArgs { Exception = new OperationCanceledException("Sync canceled on conflict") });
				return;
			}

			foreach(Record r in changed)
				_records[r.Key] = r;
			var modified = _records.Values.Where(r => r.IsModified).ToList();
			if(modified.Count > 0)
			{
				long count = remote.Values.Select(r => r.SyncCount).DefaultIfEmpty(0).Max() + 1;
				foreach(Record r in modified)
					remote[r.Key] = _records[r.Key] = new Record(r.Key, r.Value, count, false);
				Write("remote", remote);
			}
			Write("cognito", _records);

			if(OnSyncSuccess != null)
				OnSyncSuccess(this, new SyncSuccessEventArgs());
		}

		string PathOf(string folder)
		{
			return Path.Combine(_dir, folder, _name + ".json");
		}

		Dictionary<string, Record> Load(string folder)
		{
			string path = PathOf(folder);
			if(!File.Exists(path))
				return new Dictionary<string, Record>();
			var records = JsonSerializer.Deserialize<Dictionary<string, Record>>(File.ReadAllText(path));
			foreach(var pair in records)
				pair.Value.Key = pair.Key;
			return records;
		}

		void Write(string folder, Dictionary<string, Record> records)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(PathOf(folder)));
			File.WriteAllText(PathOf(folder), JsonSerializer.Serialize(records));
		}
	}
}
