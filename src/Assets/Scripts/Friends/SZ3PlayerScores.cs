/*
 * Models one player's row in the SZ3Friends DynamoDB table: an id hash key, a version, and a map
 * of level keys to scores that DictionaryTypeConverter stores as a single string. In the current
 * format, levels are keyed by their index in the levels list, single levels by singleLevelPrefix
 * plus levelId, and useLevelIndexKey is present as a marker. Convert rewrites older records keyed
 * by levelId into that form.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.DocumentModel;
using Amazon.Runtime;
using Amazon.DynamoDBv2;
using Amazon;
using System.Text;

[DynamoDBTable("SZ3Friends")]
public class SZ3PlayerScores
{
	[DynamoDBHashKey]
	public string id { get; protected set; }

	[DynamoDBProperty]
	public float version {get; protected set;}
	
	[DynamoDBProperty(typeof(DictionaryTypeConverter))]
	public Dictionary<int, float> levelScores {get; protected set;}


	public const int singleLevelPrefix = 10000;

	protected const int useLevelIndexKey = 1000000;

	public bool usesLevelIndices
	{
		get
		{
			return levelScores.ContainsKey(useLevelIndexKey);
		}
	}

	public virtual float this[LevelInfo l]
	{
		get
		{
			if(l.levelId < 0)
			{
				return 0;
			}

			// For example, a level with index -1 and levelId 7 uses key 10007, and a missing key
			// reads as 0.
			int ind = l.index >= 0 ? l.index : singleLevelPrefix + l.levelId;

			if(!levelScores.ContainsKey(ind))
			{
				return 0;
			}
			
			return levelScores [ind];
		}
	}

	public SZ3PlayerScores()
	{
	}


	public virtual void Convert(LevelInfo[] levels, LevelInfo[] singleLevels)
	{
		if(usesLevelIndices)
		{
			return;
		}
		
		
		Dictionary<int, float> oldDict = new Dictionary<int, float>(levelScores);

		levelScores.Clear();
		
		// add our key so it looks like it uses new indices
		levelScores.Add(useLevelIndexKey, 0);
		
		for(int i = 0; i < levels.Length; i++)
		{
			if(levels[i].levelId < 0)
			{
				continue;
			}
			
			// Old scores without a matching level are dropped, and two single levels sharing a
			// levelId would make Add throw.
			if(oldDict.ContainsKey(levels[i].levelId))
			{
				levelScores.Add(i, oldDict [levels [i].levelId]);
			}
		}

		for(int i = 0; i < singleLevels.Length; i++)
		{
			if(singleLevels[i].levelId < 0)
			{
				continue;
			}
			
			if(oldDict.ContainsKey(singleLevels[i].levelId))
			{
				levelScores.Add(singleLevelPrefix + singleLevels[i].levelId, oldDict [singleLevels [i].levelId]);
			}
		}
	}
}

public class DictionaryTypeConverter : IPropertyConverter
{
	public DictionaryTypeConverter()
	{
	}

	public DynamoDBEntry ToEntry (object value)
	{
		Dictionary<int, float> d = value as Dictionary<int, float>;

		if(d == null)
		{
			return null;
		}

		StringBuilder b = new StringBuilder();

		foreach(KeyValuePair<int,float> entry in d)
		{
			b.Append(entry.Key);
			b.Append(':');
			// The output looks like 3:1.5,10007:2, and floats use the invariant culture so the
			// decimal point does not depend on the locale.
			b.Append(entry.Value.ToString(CultureInfo.InvariantCulture));
			b.Append(',');
		}

		// remove trailing comma
		if(b.Length > 0)
		{
			b.Remove(b.Length - 1, 1);
		}

		return new Primitive { Value = b.ToString() };
	}
	public object FromEntry (DynamoDBEntry entry)
	{
		Primitive p = entry as Primitive;

		if(p == null)
		{
			return null;
		}

		string s = p.Value as string;

		// An empty string gives null, not an empty dictionary.
		if(string.IsNullOrEmpty(s))
		{
			return null;
		}

		string[] components = s.Split(',');

		Dictionary<int, float> d = new Dictionary<int, float>(components.Length);

		for(int i = 0; i < components.Length; i++)
		{
			string[] pair = components[i].Split(':');

			// Entries that are not exactly one key and one value are skipped, while unparsable
			// numbers or repeated keys make Parse or Add throw.
			if(pair.Length != 2)
			{
				continue;
			}

			d.Add(int.Parse(pair[0]), float.Parse(pair[1], CultureInfo.InvariantCulture));
		}

		return d;
	}
}
