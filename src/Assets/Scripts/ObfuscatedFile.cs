/*
 * Stores a game's ints, longs, floats, uints, bools, DateTimes and strings in a binary file. The
 * file name and every key inside it are replaced by GRHash.GetHash strings. Each int is XOR-masked
 * with a random number stored beside it. Each typed value also gets a check entry holding a hash
 * of its text, and a getter that finds a value without a matching check returns the caller's
 * default. The constructor loads the three stored dictionaries, setters change them and mark the
 * object dirty, and Save writes them out through a temp file. Getters cache their result per key,
 * so each stored value is decoded and checked only once.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ObfuscatedFile : SaveFile
{
    /// <summary>
    /// Save writes this as the file's first int32; the constructor reads that slot back and
    /// discards it.
    /// </summary>
    public int versionNumber = 0;

    /// <summary>
    /// Both paths sit in Application.persistentDataPath and are named from hashes of the given
    /// name, so a file is found again only if GetHash returns the same string for the same input.
    /// </summary>
    protected string _filePath;
    protected string _tempPath;
    /// <summary>
    /// Set by every Set...Value call and by Clear, and cleared after a Save; Save does nothing
    /// while it is false.
    /// </summary>
    protected bool _dirty = false;

    /// <summary>
    /// Decoded results per plain key, filled by getters and setters; a cached key is not re-read or
    /// re-checked until Clear.
    /// </summary>
    protected Dictionary<string, int> _loadedInts;
    protected Dictionary<string, long> _loadedLongs;
    protected Dictionary<string, string> _loadedStrings;

    /// <summary>
    /// What goes to disk, all keyed by hashed strings: _intValues holds masked values and their
    /// masks, _stringValues holds strings as given, and _hashValues holds the check hashes.
    /// </summary>
    protected Dictionary<string, int> _intValues;
    protected Dictionary<string, string> _stringValues;
    protected Dictionary<string, string> _hashValues;

    /// <summary>
    /// Overlays a long with two ints at offsets 0 and 4, so the two ints together carry all eight
    /// bytes of the long.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct IntLongUnion
    {
        [FieldOffset(0)]
        public long l;
        [FieldOffset(0)]
        public int i0;
        [FieldOffset(4)]
        public int i1;
    }

    /// <summary>
    /// Overlays an int, a float and a uint on the same four bytes, so floats and uints pass through
    /// the int path bit for bit; for example, 1f is stored as the int 1065353216 and uint
    /// 4294967295 as -1.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct IntUnion
    {
        [FieldOffset(0)]
        public int i;
        [FieldOffset(0)]
        public float f;
        [FieldOffset(0)]
        public uint u;
    }

    public ObfuscatedFile(string name) :
        base()
    {
        _loadedInts = new Dictionary<string, int>();
        _loadedLongs = new Dictionary<string, long>();
        _loadedStrings = new Dictionary<string, string>();

        _filePath = Application.persistentDataPath + "/" + GRHash.GetHash(name) + ".txt";
        _tempPath = Application.persistentDataPath + "/" + GRHash.GetHash(name + "_temp") + ".txt";

        // With no file the object starts empty, and nothing is written until a setter or Clear
        // marks it dirty.
        FileInfo file = new FileInfo(_filePath);
        if (!file.Exists)
        {
            _intValues = new Dictionary<string, int>();
            _stringValues = new Dictionary<string, string>();
            _hashValues = new Dictionary<string, string>();
            return;
        }

        // The layout must mirror Save: int32 version, int64 ticks, then three sections, each an
        // int32 count followed by that many key/value pairs. A duplicated key makes Dictionary.Add
        // raise and a short file makes the reader raise, and neither is caught here.
        using (BinaryReader br = new BinaryReader(new FileStream(_filePath, FileMode.Open, FileAccess.Read)))
        { 
            br.ReadInt32(); // code version;
            br.ReadInt64(); // timestamp;

            // int values
            int l = br.ReadInt32();
            _intValues = new Dictionary<string, int>(l);
            for (int i = 0; i < l; i++)
            {
                _intValues.Add(br.ReadString(), br.ReadInt32());
            }

            // string values
            l = br.ReadInt32();
            _stringValues = new Dictionary<string, string>(l);
            for (int i = 0; i < l; i++)
            {
                _stringValues.Add(br.ReadString(), br.ReadString());
            }

            // hash values
            l = br.ReadInt32();
            _hashValues = new Dictionary<string, string>(l);
            for (int i = 0; i < l; i++)
            {
                _hashValues.Add(br.ReadString(), br.ReadString());
            }

            br.Close();
        }
    }

    public override void Save()
    {
        // Repeated calls with no changes in between touch no file.
        if (!_dirty) return;

        // FileMode.Create truncates any temp file left by an earlier run.
        using (BinaryWriter bw = new BinaryWriter(new FileStream(_tempPath, FileMode.Create, FileAccess.Write)))
        { 
            // write version number;
            bw.Write(versionNumber);

            // write the timestamp
            bw.Write(System.DateTime.UtcNow.Ticks);

            // int values
            bw.Write(_intValues.Count);
            foreach (KeyValuePair<string, int> pair in _intValues)
            {
                bw.Write(pair.Key);
                bw.Write(pair.Value);
            }

            // string values
            bw.Write(_stringValues.Count);
            foreach (KeyValuePair<string, string> pair in _stringValues)
            {
                bw.Write(pair.Key);
                bw.Write(pair.Value);
            }

            // hash values
            bw.Write(_hashValues.Count);
            foreach(KeyValuePair<string,string> pair in _hashValues)
            {
                bw.Write(pair.Key);
                bw.Write(pair.Value);
            }

            bw.Close();
        }

        // alright, so basically, all the above is to prevent situations where the app is closed (or crashes) during saving.
        // so we write everything to the file, and if it actually gets completely written, move it to the actual file location.
        // that way we always have one good complete version of the file if anything goes wrong.
        FileInfo temp = new FileInfo(_tempPath);
        if(temp.Exists)
        {
            // old file better exist
            FileInfo old = new FileInfo(_filePath);
            // Replace keeps no backup because its backup argument is null; the first save uses
            // MoveTo because Replace needs an existing destination.
            if (old.Exists)
                temp.Replace(_filePath, null);
            else
                temp.MoveTo(_filePath);
        }

        _dirty = false;
    }

    public override string GetString(string key, string returnDefault = null)
    {
        if (_loadedStrings.ContainsKey(key))
            return _loadedStrings[key];

        string val = GetStringValue(key, returnDefault);

        // A result equal to the default is returned unchecked, which covers a missing key; any
        // other value must match its check hash, or the default is returned instead.
        if (val != returnDefault && !CheckHashValue(key, val))
        {
            val = returnDefault;
        }

        // The outcome is cached even when it is a fallback default, so a later call with a
        // different default still gets this value.
        _loadedStrings.Add(key, val);
        return val;
    }

    public override void SetString(string key, string val)
    {
        bool b = _loadedStrings.ContainsKey(key);
        // Writing the value that is already cached is skipped, so the file is not marked dirty.
        if(b && _loadedStrings[key] == val)
            return;

        SetStringValue(key, val);
        SetHashValue(key, val);

        if (b)
            _loadedStrings[key] = val;
        else
            _loadedStrings.Add(key, val);
    }

    public override int GetInt(string key, int returnDefault = 0)
    {
        if (_loadedInts.ContainsKey(key))
            return _loadedInts[key];

        int val = GetIntValue(key, returnDefault);

        // The check hash is taken over the decimal text, so 42 is checked as "42", the same text
        // SetInt hashes.
        if (val != returnDefault && !CheckHashValue(key, val.ToString()))
        { 
            val = returnDefault;
        }

        _loadedInts.Add(key, val);
        return val;
    }

    public override void SetInt(string key, int val)
    {
        bool b = _loadedInts.ContainsKey(key);
        if(b && _loadedInts[key] == val)
            return;

        SetIntValue(key, val);
        SetHashValue(key, val.ToString());

        if (b)
            _loadedInts[key] = val;
        else
            _loadedInts.Add(key, val);
    }

    public override long GetLong(string key, long returnDefault = 0)
    {
        if (_loadedLongs.ContainsKey(key))
            return _loadedLongs[key];

        // Seeding the union with the default gives each half its own default, so when both halves
        // are missing u.l equals returnDefault and no check runs.
        IntLongUnion u = new IntLongUnion();
        u.l = returnDefault;
        u.i0 = GetIntValue(key + "_i0", u.i0);
        u.i1 = GetIntValue(key + "_i1", u.i1);

        long val = u.l;
        if (val != returnDefault && !CheckHashValue(key, val.ToString()))
        {
            val = returnDefault;
        }

        _loadedLongs.Add(key, val);
        return val;
    }

    public override void SetLong(string key, long val)
    {
        bool b = _loadedLongs.ContainsKey(key);
        if(b && _loadedLongs[key] == val)
            return;

        IntLongUnion u = new IntLongUnion();
        u.l = val;
        SetIntValue(key + "_i0", u.i0);
        SetIntValue(key + "_i1", u.i1);
        // The check entry uses the plain key, while the halves live under key_i0 and key_i1, each
        // masked separately by SetIntValue.
        SetHashValue(key, val.ToString());

        if (b)
            _loadedLongs[key] = val;
        else
            _loadedLongs.Add(key, val);
    }

    public override float GetFloat(string key, float returnDefault = 0)
    {
        IntUnion u = new IntUnion();
        u.f = returnDefault;
        // Passing the default's bit pattern as the int default means a missing key returns
        // returnDefault exactly. Floats share GetInt's cache and storage, so reading the same key
        // as an int shows the raw bits.
        u.i = GetInt(key, u.i);

        return u.f;
    }

    public override void SetFloat(string key, float val)
    {
        IntUnion u = new IntUnion();
        u.f = val;
        SetInt(key, u.i);
    }

    public override uint GetUInt(string key, uint returnDefault = 0)
    {
        IntUnion u = new IntUnion();
        u.u = returnDefault;
        // Same reinterpretation as GetFloat, using the uint view of the bytes.
        u.i = GetInt(key, u.i);

        return u.u;
    }

    public override void SetUInt(string key, uint val)
    {
        IntUnion u = new IntUnion();
        u.u = val;
        SetInt(key, u.i);
    }

    public override bool GetBool(string key, bool returnDefault = false)
    {
        int i = GetInt(key, returnDefault ? 1 : 0);
        // Only a stored 1 reads as true; any other int reads as false.
        return i == 1;
    }

    public override void SetBool(string key, bool val)
    {
        SetInt(key, val ? 1 : 0);
    }

    public override System.DateTime GetDateTime(string key, System.DateTime returnDefault)
    {
        long ticks = GetLong(key, 0);
        // Zero ticks stands for absent, so a stored DateTime.MinValue reads back as returnDefault.
        if (ticks == 0)
            return returnDefault;

        return new System.DateTime(ticks);
    }

    public override void SetDateTime(string key, System.DateTime val)
    {
        SetLong(key, val.Ticks);
    }

    /// <summary>
    /// Empties the caches and the stored data and marks the object dirty, so the next Save
    /// overwrites the file with empty sections.
    /// </summary>
    public void Clear()
    {
        _loadedInts.Clear();
        _loadedLongs.Clear();
        _loadedStrings.Clear();
        _intValues.Clear();
        _stringValues.Clear();
        _hashValues.Clear();
        _dirty = true;
    }

    #region Value Checking / Obfuscation

    protected int GetIntValue(string key, int returnDefault)
    {
        // unobfuscate
        string hashKey = GRHash.GetHash(key);
        // Both the masked value and its mask must be present; if either is missing, the default is
        // returned.
        if (!_intValues.ContainsKey(hashKey))
        {
            return returnDefault;
        }

        string xorKey = GRHash.GetHash(key + "_zK");
        if (!_intValues.ContainsKey(xorKey))
        {
            return returnDefault;
        }

        int val = _intValues[hashKey];
        int k = _intValues[xorKey];
        return val ^ k;
    }

    protected void SetIntValue(string key, int val)
    {
        // obfuscate
        string hashKey = GRHash.GetHash(key);
        string xorKey = GRHash.GetHash(key + "_zK");

        // Random.Range with int arguments excludes the maximum, so the mask falls in 0..99999998.
        // A new mask on every write changes the stored bytes even for an unchanged value. Example:
        // val 5 with k 3 stores 6, and GetIntValue returns 6 ^ 3 = 5.
        int k = UnityEngine.Random.Range(0, 99999999);
        int v = val ^ k;
        if (_intValues.ContainsKey(hashKey))
            _intValues[hashKey] = v;
        else
            _intValues.Add(hashKey, v);

        if (_intValues.ContainsKey(xorKey))
            _intValues[xorKey] = k;
        else
            _intValues.Add(xorKey, k);

        _dirty = true;
    }

    protected string GetStringValue(string key, string returnDefault)
    {
        // Strings are stored as given; only the key is hashed.
        string hashKey = GRHash.GetHash(key);

        if (!_stringValues.ContainsKey(hashKey))
            return returnDefault;
        return _stringValues[hashKey];
    }

    protected void SetStringValue(string key, string val)
    {
        string hashKey = GRHash.GetHash(key);
        if (_stringValues.ContainsKey(hashKey))
            _stringValues[hashKey] = val;
        else
            _stringValues.Add(hashKey, val);

        _dirty = true;
    }

    // value checking is to test to see if someone's saying that they "didn't have _ itemas"
    protected void SetHashValue(string key, string val)
    { 
        // Ints, longs and strings share this check space, so one key name used with two types
        // keeps only the latest check hash. No dirty flag is set here, because every caller has
        // just called a Set...Value method that sets it.
        string hashKey = GRHash.GetHash(key + "_deez");
        if (_hashValues.ContainsKey(hashKey))
            _hashValues[hashKey] = GRHash.GetHash(val + "_hashington");
        else
            _hashValues.Add(hashKey, GRHash.GetHash(val + "_hashington"));
    }

    protected bool CheckHashValue(string key, string val)
    {
        string hashKey = GRHash.GetHash(key + "_deez");
        // A missing check entry counts as a failed check, so a stored value without one is
        // rejected.
        if (!_hashValues.ContainsKey(hashKey))
            return false;

        if (GRHash.GetHash(val + "_hashington") != _hashValues[hashKey])
            return false;

        return true;
    }

    #endregion
}
