using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// File that doesn't actually feature any kind of saving, but can be used to provide a derived 
/// version of the system.
/// </summary>
public class UnsavedFile : SaveFile
{
    /// <summary>
    /// Every value is stored as a string, and the typed getters parse it back. Keys are shared
    /// across types.
    /// </summary>
    protected Dictionary<string, string> _values;

    public UnsavedFile()
    {
        _values = new Dictionary<string, string>();
    }

    /// <summary>
    /// The given dictionary is used directly, not copied, so later changes on either side are seen
    /// by both.
    /// </summary>
    public UnsavedFile(Dictionary<string, string> data)
    {
        _values = data;
    }

    /// <summary>
    /// Nothing is persisted; values last only as long as this object.
    /// </summary>
    public override void Save() { }

    public override string GetString(string key, string returnDefault = null)
    {
        if (!_values.ContainsKey(key))
        {
            return returnDefault;
        }
        return _values[key];
    }

    public override void SetString(string key, string val)
    {
        if (_values.ContainsKey(key))
        {
            _values[key] = val;
        }
        else
        {
            _values.Add(key, val);
        }
    }

    public override int GetInt(string key, int returnDefault = 0)
    {
        if (!_values.ContainsKey(key))
        {
            return returnDefault;
        }
        // If the stored text isn't a valid int (for example, something written under the same key
        // by SetString or SetLong), Parse throws instead of returning returnDefault.
        return int.Parse(_values[key]);
    }

    public override void SetInt(string key, int val)
    {
        if (_values.ContainsKey(key))
        {
            _values[key] = val.ToString();
        }
        else
        {
            _values.Add(key, val.ToString());
        }
    }

    public override long GetLong(string key, long returnDefault = 0)
    {
        if (!_values.ContainsKey(key))
        {
            return returnDefault;
        }
        return long.Parse(_values[key]);
    }

    public override void SetLong(string key, long val)
    {
        if (_values.ContainsKey(key))
        {
            _values[key] = val.ToString();
        }
        else
        {
            _values.Add(key, val.ToString());
        }
    }

    public override float GetFloat(string key, float returnDefault = 0)
    {
        if (!_values.ContainsKey(key))
        {
            return returnDefault;
        }
        return float.Parse(_values[key]);
    }

    public override void SetFloat(string key, float val)
    {
        if (_values.ContainsKey(key))
        {
            _values[key] = val.ToString();
        }
        else
        {
            _values.Add(key, val.ToString());
        }
    }

    public override uint GetUInt(string key, uint returnDefault = 0)
    {
        if (!_values.ContainsKey(key))
        {
            return returnDefault;
        }
        return uint.Parse(_values[key]);
    }

    public override void SetUInt(string key, uint val)
    {
        if (_values.ContainsKey(key))
        {
            _values[key] = val.ToString();
        }
        else
        {
            _values.Add(key, val.ToString());
        }
    }

    public override bool GetBool(string key, bool returnDefault = false)
    {
        if (!_values.ContainsKey(key))
        {
            return returnDefault;
        }
        // bool.ToString writes "True" or "False", and bool.Parse reads them back without regard to
        // case.
        return bool.Parse(_values[key]);
    }

    public override void SetBool(string key, bool val)
    {
        if (_values.ContainsKey(key))
        {
            _values[key] = val.ToString();
        }
        else
        {
            _values.Add(key, val.ToString());
        }
    }

    public override DateTime GetDateTime(string key, DateTime returnDefault)
    {
        if (!_values.ContainsKey(key))
        {
            return returnDefault;
        }
        // Only the tick count is stored, so the Kind is lost and a read always yields Unspecified.
        return new DateTime(long.Parse(_values[key]));
    }

    public override void SetDateTime(string key, DateTime val)
    {
        if (_values.ContainsKey(key))
        {
            _values[key] = val.Ticks.ToString();
        }
        else
        {
            _values.Add(key, val.Ticks.ToString());
        }
    }
}
