/*
 * Declares a typed key-value store for concrete save formats to implement. Each supported value
 * type has a getter that takes a fallback and a matching setter, and Save is a separate call from
 * all of the setters.
 */
using System;
using UnityEngine;

/// <summary>
/// Base save file. Should be able to save games basically whereever.
/// </summary>
public abstract class SaveFile
{
    public abstract void Save();
    
    public abstract string GetString(string key, string returnDefault = null);

    public abstract void SetString(string key, string val);

    public abstract int GetInt(string key, int returnDefault = 0);

    public abstract void SetInt(string key, int val);

    public abstract long GetLong(string key, long returnDefault = 0);

    public abstract void SetLong(string key, long val);

    public abstract float GetFloat(string key, float returnDefault = 0);

    public abstract void SetFloat(string key, float val);

    public abstract uint GetUInt(string key, uint returnDefault = 0);

    public abstract void SetUInt(string key, uint val);

    public abstract bool GetBool(string key, bool returnDefault = false);

    public abstract void SetBool(string key, bool val);

    /// <summary>
    /// Unlike the other getters, this one has no default argument, so every caller must pass its
    /// own fallback DateTime.
    /// </summary>
    public abstract DateTime GetDateTime(string key, DateTime returnDefault);

    public abstract void SetDateTime(string key, DateTime val);
}
