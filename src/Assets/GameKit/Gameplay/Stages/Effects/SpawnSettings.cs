/*
 * Saves, loads and queries per-firing-point spawn weights for a level. The binary layout holds the
 * spawn layout, the level name and, for each area, its three segment spawn counts. Weight tables
 * are written per area permutation, one byte per spawn. BeginLoad must run before LoadArea,
 * SelectSpawns or SelectAllSpawns, because it creates the dictionary keyed by firing point and the
 * selection list. Selection merges up to three firing points' tables into one weight per spawn and
 * sorts them with the highest weight first.
 */
using UnityEngine;
using UnityEngine.Rendering;

using System.Collections.Generic;
using System;
using System.IO;

public struct SelectedSpawn : System.IComparable
{
	public int index;
	public float weight;
	public bool used;
	public SpawnMarker marker;

	public SelectedSpawn( int ind, float w, SpawnMarker m )
	{
		index = ind;
		weight = w;
		used = false;
		marker = m;
	}

	/// <summary>
	/// Reverses the usual order, so sorting puts higher weights first; weights 0.9 and 0.3 sort as
	/// 0.9 then 0.3.
	/// </summary>
	public int CompareTo( object obj )
	{
		SelectedSpawn s = (SelectedSpawn)obj;

		if ( s.weight > weight ) 
		{
			return 1;
		}
		else if ( s.weight < weight ) 
		{
			return -1;
		}

		return 0;
	}
}

/// <summary>
/// weights0, weights1 and weights2 cover the area's first, second and third segments, one value per
/// spawn, stored as bytes.
/// </summary>
public class FiringPointWeights
{
	public const float byteConversion = 1.0f / 255.0f;
	
	public float[] weights0;
	public float[] weights1;
	public float[] weights2;

	public FiringPointWeights( float[] w0, float[] w1, float[] w2 )
	{
		weights0 = w0;
		weights1 = w1;
		weights2 = w2;
	}

	/// <summary>
	/// The three lengths must equal the byte counts that were written, because nothing in the
	/// stream marks where each array ends.
	/// </summary>
	public FiringPointWeights( BinaryReader reader, int w0, int w1, int w2 )
	{
		weights0 = new float[w0];
		for ( int i = 0; i < weights0.Length; ++i ) 
		{
			weights0[i] = (float)( reader.ReadByte() ) * byteConversion;
		}

		weights1 = new float[w1];
		for ( int i = 0; i < weights1.Length; ++i ) 
		{
			weights1[i] = (float)( reader.ReadByte() ) * byteConversion;
		}

		weights2 = new float[w2];
		for ( int i = 0; i < weights2.Length; ++i ) 
		{
			weights2[i] = (float)( reader.ReadByte() ) * byteConversion;
		}
	}

	public void Save( BinaryWriter writer ) 
	{
		for ( int i = 0; i < weights0.Length; ++i ) 
		{
			// The cast truncates. A weight of 0.5 is saved as 127 and reloads as about 0.498.
			writer.Write( (byte)( weights0[i] * 255 ) );
		}
		for ( int i = 0; i < weights1.Length; ++i ) 
		{
			writer.Write( (byte)( weights1[i] * 255 ) );
		}
		for ( int i = 0; i < weights2.Length; ++i ) 
		{
			writer.Write( (byte)( weights2[i] * 255 ) );
		}
	}
}

[Serializable]
public class AreaSettings
{
	/// <summary>
	/// Spawn counts for segments ind, ind+1 and ind+2, which give the lengths of the matching
	/// FiringPointWeights arrays.
	/// </summary>
	public int segment0Spawns;
	public int segment1Spawns;
	public int segment2Spawns;

	public AreaSettings( LevelArea a, int s0, int s1, int s2 )
	{
		segment0Spawns = s0;
		segment1Spawns = s1;
		segment2Spawns = s2;
	}

	public AreaSettings( BinaryReader reader )
	{
		segment0Spawns = reader.ReadInt32();
		segment1Spawns = reader.ReadInt32();
		segment2Spawns = reader.ReadInt32();
	}

	public string name 
	{ 
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Field order must match the BinaryReader constructor.
	/// </summary>
	public void Serialize( BinaryWriter writer )
	{
		writer.Write( segment0Spawns );
		writer.Write( segment1Spawns );
		writer.Write( segment2Spawns );
	}
}

[Serializable]
public class SpawnSettings
{
	public const string settingsDirectory = "LevelData/SpawnWeights/";

	public LevelSpawns spawns;
	public string levelName;
	public AreaSettings[] areas;
	
	protected List<SelectedSpawn> _selectedSpawns;

	protected Dictionary<int, FiringPointWeights> _firingPointWeights;

	public SpawnSettings( LevelBaseSettings s )
	{
		spawns = new LevelSpawns( s );
	}

	/// <summary>
	/// Reads fields in the same order that Serialize writes them.
	/// </summary>
	public SpawnSettings( BinaryReader reader )
	{
		spawns = new LevelSpawns( reader );
		levelName = reader.ReadString();
		areas = new AreaSettings[reader.ReadInt32()];
		for ( int i = 0; i < areas.Length; ++i )
		{
			areas[i] = new AreaSettings( reader );
		}
	}

	public void BeginSaveWeights( string name, int areaCount )
	{
		levelName = name;
		areas = new AreaSettings[areaCount];
	}

	/// <summary>
	/// `areas` must already be sized by BeginSaveWeights before this is called.
	/// </summary>
	public void CreateArea( LevelArea a, int ind )
	{
		
		int segment0 = spawns.SegmentSpawnCount( ind );
		int segment1 = spawns.SegmentSpawnCount( ind + 1 );
		int segment2 = spawns.SegmentSpawnCount( ind + 2 );

		areas[ind] = new AreaSettings( a, segment0, segment1, segment2 );
	}

	public void SaveAreaPermutation( AreaPermutation p, BinaryWriter writer, int ind )
	{
		// Writes one weight block per firing point, in list order; LoadArea must receive firing
		// points in that same order.
		foreach ( FiringPoint fp in p.firingPoints )
		{
			var fw = spawns.CalculateFiringPointWeights( fp, ind );
			fw.Save( writer );
		}
	}

	public virtual void BeginLoad()
	{
		_selectedSpawns = new List<SelectedSpawn>( 30 );
		_firingPointWeights = new Dictionary<int, FiringPointWeights>( 30 );
	}

	public void LoadArea( int[] firingPoints, int ind, BinaryReader reader )
	{
		AreaSettings a = areas[ind];

		for ( int i = 0; i < firingPoints.Length; ++i )
		{
			// Each block uses the area's three segment counts as byte lengths. Dictionary.Add
			// throws if a firing point appears twice across loaded areas.
			_firingPointWeights.Add( firingPoints[i], new FiringPointWeights( reader, a.segment0Spawns, a.segment1Spawns, a.segment2Spawns ) );
		}
	}

	public void DrawSelectedSpawns()
	{
		if ( _selectedSpawns == null ) return;

		{
			Color low =  new Color( 0, 0, 1, 0.2f );
			Color mid =  new Color( 1, 1, 0, 0.2f );
			Color high = new Color( 1, 0, 0, 0.2f );

			int w = spawns.width;
			int h = spawns.height;
			int s = spawns.scale;

			for ( int i = 0; i < _selectedSpawns.Count; ++i ) 
			{
				Vector3 position = GridUtils.PositionAtIndex( w, h, _selectedSpawns[i].index, s );
				
				var weight = _selectedSpawns[i].weight;
				// Weight 0 shows red, 0.5 yellow and 1 blue; a weight of 0.25 lerps halfway from
				// red to yellow.
				Color c = weight < 0.5f ? Color.Lerp( high, mid, weight * 2.0f ) : Color.Lerp( mid, low, (weight - 0.5f)*2.0f );
				Gizmos.color = c;
				Gizmos.DrawSphere( position, 0.5f * s );

				// Draws a translucent fill plus an opaque outline of the same colour.
				c.a = 1.0f;
				Gizmos.color = c;
				Gizmos.DrawWireSphere( position, 0.5f * s );
			}
		}
	}

	public virtual void Serialize( BinaryWriter writer )
	{
		spawns.Serialize( writer );
		writer.Write( levelName );
		writer.Write( areas.Length );
		for ( int i = 0; i < areas.Length; ++i )
		{
			areas[i].Serialize( writer );
		}
	}

	protected void SelectSpawns( int ind, int k0, int k1, int k2 )
	{
		_selectedSpawns.Clear();
		AddSpawns( ind, k0, k1, k2 );
		_selectedSpawns.Sort();
	}

	/// <summary>
	/// Each segment is weighted only by the firing points whose tables reach it. Segment ind uses
	/// k0 alone, ind+1 adds k1, and ind+2 adds k2.
	/// </summary>
	protected void SelectAllSpawns( int ind, int k0, int k1, int k2 ) 
	{
		_selectedSpawns.Clear();
		AddSpawns( ind, k0, -1, -1 );
		AddSpawns( ind+1, k0, k1, -1 );
		AddSpawns( ind+2, k0, k1, k2 );
		_selectedSpawns.Sort();
	}

	/// <summary>
	/// Fewer valid keys means a nearer table. k0 reads weights0 when it is the only key, weights1
	/// alongside k1, and weights2 alongside k1 and k2, where k1 and k2 read one and two tables
	/// nearer. Missing keys contribute nothing.
	/// </summary>
	protected void AddSpawns( int ind, int k0, int k1, int k2 )
	{
		float[] w0 = null;
		float[] w1 = null;
		float[] w2 = null;

		if ( k1 < 0 ) // last segment
		{
			if ( _firingPointWeights.ContainsKey( k0 ) )
			{
				w0 = _firingPointWeights[k0].weights0;
			}
		}
		else if ( k2 < 0 ) // second last or last
		{
			if ( _firingPointWeights.ContainsKey( k0 ) )
			{
				w0 = _firingPointWeights[k0].weights1;
			}
			if ( _firingPointWeights.ContainsKey( k1 ) )
			{
				w1 = _firingPointWeights[k1].weights0;
			}
		}
		else
		{
			if ( _firingPointWeights.ContainsKey( k0 ) )
			{
				w0 = _firingPointWeights[k0].weights2;
			}
			if ( _firingPointWeights.ContainsKey( k1 ) )
			{
				w1 = _firingPointWeights[k1].weights1;
			}
			if ( _firingPointWeights.ContainsKey( k2 ) )
			{
				w2 = _firingPointWeights[k2].weights0;
			}
		}

		var spawnList = spawns.SegmentIndices( ind );

		var markers = spawns.SegmentMarkers( ind );

		for ( int j = 0; j < spawnList.Count; ++j )
		{
			// Takes the highest of the available tables, defaulting to 0. For example, w0 0.2 and
			// w1 0.7 give 0.7.
			float weight = 0;

			if ( w0 != null )
			{
				weight = Mathf.Max( w0[j], weight );
			}
			if ( w1 != null )
			{
				weight = Mathf.Max( w1[j], weight );
			}
			if ( w2 != null )
			{
				weight = Mathf.Max( w2[j], weight );
			}

			// A spawn past the marker list gets a null marker.
			SpawnMarker m = null;
			if ( markers != null && j < markers.Count )
			{
				m = markers[j];
			}

			_selectedSpawns.Add( new SelectedSpawn( spawnList[j], weight, m ) );
		}
	}
}
