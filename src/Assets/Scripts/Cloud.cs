/*
 * Stores typed save values as strings in a Cognito Sync dataset that is opened or created under
 * the given name, and passes that dataset's sync outcome on to callbacks supplied by the caller.
 * Each getter reads the local copy of the dataset and returns the supplied default when the key is
 * absent. Each setter writes a string form of its value, and nothing reaches the server until
 * Synchronize is called. The constructor wires the dataset's success, failure and conflict hooks
 * to protected handlers, which forward to the callbacks only if they are non-null. Delete unhooks
 * these handlers before it deletes the dataset.
 */
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using UnityEngine;
public class ObfuscatedSyncFile : SaveFile
{
    protected Dataset _dataSet;
    protected Action _onSyncSuccess;
    protected Action _onSyncFailure;
    protected SyncConflictDelegate _onSyncConflict;


    /// <summary>
    /// Receives the conflicts of one sync, and its return value is handed back unchanged to the
    /// dataset as the conflict result.
    /// </summary>
    public delegate bool SyncConflictDelegate(List<SyncConflict> conflicts);
    public ObfuscatedSyncFile(string name,
        Action onSuccess,
        Action onFailure,
        SyncConflictDelegate onConflict)
    {
        this.name = name;
        _onSyncSuccess = onSuccess;
        _onSyncFailure = onFailure;
        _onSyncConflict = onConflict;
        _dataSet = GRCognito.OpenOrCreateDataset(name);
        _dataSet.OnSyncSuccess += OnSyncSuccess;
        _dataSet.OnSyncFailure += OnSyncFailure;
        // The conflict hook is a single delegate assigned with =, unlike the two events above, so
        // it replaces any conflict handler already set on this dataset.
        _dataSet.OnSyncConflict = OnSyncConflict;

    }

    public string name { get; protected set; }


    public void Synchronize()
    {
        _dataSet.SynchronizeAsync();
    }


    public void Resolve(List<Record> records)
    {
        _dataSet.Resolve(records);
    }


    public Dictionary<string, string> GetValues()
    {
        // Because of the as cast, the result is null whenever ActiveRecords is not a
        // Dictionary<string, string> instance.
        return _dataSet.ActiveRecords as Dictionary<string, string>;
    }


    public void RemoveKey(string key)
    {
        _dataSet.Remove(key);

    }


    public void Delete()
    {
        // Detaching first means this object's handlers and callbacks are not called for the
        // dataset being deleted.
        _dataSet.OnSyncSuccess -= OnSyncSuccess;
        _dataSet.OnSyncFailure -= OnSyncFailure;
        _dataSet.OnSyncConflict = null;
        _dataSet.Delete();
    }
    /// <summary>
    /// There is nothing to do here, because each setter already writes into the dataset and
    /// Synchronize pushes it.
    /// </summary>
    public override void Save()
    {
    }


    public override string GetString(string key, string returnDefault = null)
    {
        string val = _dataSet.Get(key);
        if(val == null)
        {
            return returnDefault;
        }
        return val;
    }


    public override void SetString(string key, string val)
    {
        // A null value is ignored, so any value already stored for the key is left as it was
        // rather than cleared.
        if(val == null)
        {
            return;
        }
        _dataSet.Put(key, val);
    }


    public override int GetInt(string key, int returnDefault = 0)
    {
        string val = _dataSet.Get(key);
        if(val == null)
        {
            return returnDefault;
        }
        // Parse throws if the stored text is not an integer, for example a value written under the
        // same key by SetFloat.
        return int.Parse(val);
    }


    public override void SetInt(string key, int val)
    {
        _dataSet.Put(key, val.ToString());
    }


    public override long GetLong(string key, long returnDefault = 0)
    {
        string val = _dataSet.Get(key);
        if(val == null)
        {
            return returnDefault;
        }
        return long.Parse(val);
    }


    public override void SetLong(string key, long val)
    {
        _dataSet.Put(key, val.ToString());
    }


    public override float GetFloat(string key, float returnDefault = 0)
    {
        string val = _dataSet.Get(key);
        if(val == null)
        {
            return returnDefault;
        }
        return float.Parse(val);
    }


    public override void SetFloat(string key, float val)
    {
        _dataSet.Put(key, val.ToString());
    }


    public override uint GetUInt(string key, uint returnDefault = 0)
    {
        string val = _dataSet.Get(key);
        if(val == null)
        {
            return returnDefault;
        }
        return uint.Parse(val);
    }


    public override void SetUInt(string key, uint val)
    {
        _dataSet.Put(key, val.ToString());
    }


    public override bool GetBool(string key, bool returnDefault = false)
    {
        string val = _dataSet.Get(key);
        if(val == null)
        {
            return returnDefault;
        }
        return bool.Parse(val);
    }


    public override void SetBool(string key, bool val)
    {
        _dataSet.Put(key, val.ToString());
    }


    public override DateTime GetDateTime(string key, DateTime returnDefault)
    {
        string val = _dataSet.Get(key);
        if(val == null)
        {
            return returnDefault;
        }
        // The stored value is the tick count written by SetDateTime, and no Kind is stored, so the
        // result has DateTimeKind.Unspecified.
        return new DateTime(long.Parse(val));
    }


    public override void SetDateTime(string key, DateTime val)
    {
        _dataSet.Put(key, val.Ticks.ToString());
    }


    protected void OnSyncSuccess(object obj, SyncSuccessEventArgs result)
    {
        if(_onSyncSuccess != null)
        {
            _onSyncSuccess();
        }
    }


    protected void OnSyncFailure(object obj, SyncFailureEventArgs result)
    {
        Debug.Log("Failed sync: " + result.Exception.Message);
        if(_onSyncFailure != null)
        {
            _onSyncFailure();
        }
    }


    protected bool OnSyncConflict(Dataset data, List<SyncConflict> conflicts)
    {
        if(_onSyncConflict == null)
        {
            return false;
        }
        return _onSyncConflict(conflicts);
    }


    protected bool OnDatasetMerged(Dataset dataset, List<string> datasetNames)
    {
        Debug.Log(dataset);
        for(int i = 0; i < datasetNames.Count; i++)
        {
            Debug.Log(datasetNames[i]);
        }
        return false; 
    }
}
