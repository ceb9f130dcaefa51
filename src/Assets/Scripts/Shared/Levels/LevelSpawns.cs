/*
 * Stores spawn cells for a level grid that is split into vertical segments, each segmentWidth
 * columns wide. Each segment keeps a sorted, unique list of grid-wide flat indices. A point picks
 * its segment by x / segmentWidth, and GridUtils converts points to indices using the whole grid's
 * width and height. Changing the settings or removing sections rebuilds the segments and remaps
 * the stored indices. Serialize and the reader constructor mirror each other: settings name,
 * colour, byte segment count, then for each segment a ushort count followed by ushort indices.
 * Firing weights are computed over three consecutive segments.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
public class LevelSpawns
{
    [SerializeField, HideInInspector]
    protected LevelSpawnSegment[]	_segments;
    [SerializeField, HideInInspector]
    protected LevelBaseSettings		_settings;

    public Color					drawColor = Color.green;

    public LevelSpawns(LevelBaseSettings s)
    {
        _settings		= s;
        // Creates one empty segment per segment in the settings.
        _segments		= new LevelSpawnSegment[s.segments];
        for (int i = 0; i < _segments.Length; i++)
            _segments[i] = new LevelSpawnSegment();
    }

    public LevelSpawns(BinaryReader reader)
    {
        _settings						= LevelBaseSettings.LoadSettings(reader.ReadString());

        drawColor						= SerializationUtils.DeserializeColor(reader);

        // The segment count is read as one byte, matching Serialize, so at most 255 segments
        // round-trip.
        _segments						= new LevelSpawnSegment[reader.ReadByte()];
        for (int i = 0; i < _segments.Length; i++)
            _segments[i]				= new LevelSpawnSegment(reader);
    }

    public int width
    {
        get { return _settings.width; }
    }

    public int height
    {
        get { return _settings.height; }
    }

    public int segmentWidth
    {
        get { return _settings.segmentWidth; }
    }

    public int scale
    {
        get { return _settings.scale; }
    }

    public int spawnCount
    {
        // Sums across all segments on every read, so the cost grows with the number of spawns.
        get
        {
            int count = 0;
            for (int i = 0; i < _segments.Length; i++)
                count += _segments[i].indices.Count;
            return count;
        }
    }

    public int segmentCount
    {
        get { return _segments.Length; }
    }

    public LevelBaseSettings settings
    {
        get { return _settings; }
        set
        {
            // Null is ignored and the current settings are kept.
            if (value == null)
                return;

            LevelBaseSettings oldSettings = _settings;
            _settings = value;

            // Make new segments
            int oldSegmentNum		= oldSettings == null ? 0 : oldSettings.segments;
            int oldSegmentWidth		= oldSettings == null ? 0 : oldSettings.segmentWidth;
            // If the segment count and segment width are unchanged, the existing segments and
            // indices are kept as they are.
            if (oldSegmentNum == _settings.segments && oldSegmentWidth == _settings.segmentWidth)
                return;

            // Save the spawns from the old segments
            LevelSpawnSegment[]	newSegments		= new LevelSpawnSegment[settings.segments];
            for (int i = 0; i < newSegments.Length; i++)
                newSegments[i] = new LevelSpawnSegment();

            // Old indices are decoded with the old width and height, then re-added through the
            // point indexer under the new settings. Each spawn lands in the segment for its x:
            // with segmentWidth going from 10 to 5, x=12 moves from segment 1 to segment 2. Points
            // past the last new segment are dropped.
            List<GridPoint>		spawns			= new List<GridPoint>(100);
            for (int segInd = 0; segInd < this._segments.Length; segInd++)
            {
                foreach (int index in _segments[segInd].indices)
                    spawns.Add(GridUtils.IndexToPoint(oldSettings.width, oldSettings.height, index));
            }
            
            _segments		= newSegments;
            
            for (int i = 0; i < spawns.Count; i++)
                this[spawns[i]] = true;
        }
    }

    /// <summary>
    /// Indices stored in a segment are grid-wide, not segment-local. A point beyond the last
    /// segment reads false, and writes to it are ignored.
    /// </summary>
    public bool this[GridPoint p]
    {
        get
        {
            LevelSpawnSegment tile = GetSegmentAtPoint(p);
            if (tile == null)
                return false;

            return tile[GridUtils.PointToIndex(_settings.width, _settings.height, p)];
        }
        set
        {
            LevelSpawnSegment tile = GetSegmentAtPoint(p);
            if (tile == null)
                return;

            tile[GridUtils.PointToIndex(_settings.width, _settings.height, p)] = value;
        }
    }

    /// <summary>
    /// The index is grid-wide; it is converted to a point only to choose the segment that holds it.
    /// </summary>
    public bool this[int i]
    {
        get
        {
            LevelSpawnSegment	tile	= GetSegmentAtPoint(GridUtils.IndexToPoint(_settings.width, _settings.height, i));
            if (tile == null)
                return false;

            return tile[i];
        }
        set
        {
            LevelSpawnSegment	tile	= GetSegmentAtPoint(GridUtils.IndexToPoint(_settings.width, _settings.height, i));
            if (tile == null)
                return;

            tile[i] = value;
        }
    }

    public int SegmentSpawnCount(int segment)
    {
        // Only the upper bound is checked.
        if (segment >= _segments.Length)
            return 0;

        return _segments[segment].indices.Count;
    }

    public FiringPointWeights CalculateFiringPointWeights(FiringPoint f, int startSegment)
    {
        // Needs startSegment and the two after it. With 5 segments, 2 is the last accepted start
        // (2+2=4), and 3 returns null.
        if (startSegment < 0)
            return null;

        if ((startSegment + 2) >= _segments.Length)
            return null;

        return new FiringPointWeights(
            _segments[startSegment].FiringPointWeights(f), 
            _segments[startSegment + 1].FiringPointWeights(f), 
            _segments[startSegment + 2].FiringPointWeights(f)
            );
    }

    public List<int> SegmentIndices(int ind)
    {
        if (ind >= _segments.Length)
            return null;

        // Returns the segment's own list, so changes made by the caller change the stored spawns.
        return _segments[ind].indices;
    }

    public List<SpawnMarker> SegmentMarkers(int ind)
    {
        if (ind >= _segments.Length)
            return null;

        // Null until CreateMarkers has run.
        return _segments[ind].markers;
    }

    public void Draw()
    {
        if (_segments	== null)
            return;

        Gizmos.color = drawColor;
        for (int i = 0; i < _segments.Length; i++)
            _segments[i].Draw(_settings.width, _settings.height, _settings.scale);
    }

    public void MoveSelection(GridSelection selectedArea, GridSelection newArea, bool dupe)
    {
        // Both areas must be valid for this grid, otherwise nothing moves.
        if (!selectedArea.CheckValid(_settings.width, _settings.height))
            return;

        if (!newArea.CheckValid(_settings.width, _settings.height))
            return;

        // All source values are read, and cleared unless dupe, before any are written. Overlapping
        // source and destination therefore never read cells that were already moved.
        int			width			= selectedArea.width;
        int			height			= selectedArea.height;

        // Save old values
        bool[,]		values			= new bool[width, height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                GridPoint	p		= new GridPoint(selectedArea.start.x + x, selectedArea.start.y + y);
                values[x, y]		= this[p];

                if (!dupe)
                    this[p]			= false;
            }
        }

        // Then set new values
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
                this[new GridPoint(newArea.start.x + x, newArea.start.y + y)] = values[x, y];
        }
    }

    public void CreateMarkers(SpawnMarker m)
    {
        for (int i = 0; i < _segments.Length; i++)
            _segments[i].CreateMarkers(m, _settings.width, _settings.height, _settings.scale);
    }

    public void Serialize(BinaryWriter writer)
    {
        // General Settings
        writer.Write(_settings.name);
        SerializationUtils.SerializeColor(writer, drawColor);

        writer.Write((byte)_segments.Length);
        for (int i = 0; i < _segments.Length; i++)
            _segments[i].Serialize(writer);
    }

    /// <summary>
    /// s must describe the grid after removal; the new array has s.segments slots, which the
    /// remaining segments fill in order.
    /// </summary>
    public void RemoveSections(LevelBaseSettings s, int[] sections)
    {
        LevelSpawnSegment[]		segments	= new LevelSpawnSegment[s.segments];
        int						newInd		= 0;
        for (int i = 0; i < _segments.Length; i++)
        {
            if (System.Array.IndexOf(sections, i) >= 0)
                continue;

            LevelSpawnSegment	seg			= _segments[i];
            segments[newInd]               = seg;

            // Update the section pixel positions
            int					xShift		= (i - newInd) * s.segmentWidth;
            for (int pcInd = 0; pcInd < seg.indices.Count; pcInd++)
            {
                GridPoint		p			= GridUtils.IndexToPoint(_settings.width, _settings.height, seg.indices[pcInd]);
                p.x				   -= xShift;

                seg.indices[pcInd] = GridUtils.PointToIndex(s.width, s.height, p);
            }
            newInd++;
        }

        _settings		= s;
        _segments		= segments;
    }

    protected LevelSpawnSegment GetSegmentAtPoint(GridPoint p)
    {
        // Integer division: with segmentWidth 10, x=25 falls in segment 2.
        int	ind		= p.x / _settings.segmentWidth;
        if (ind >= _segments.Length)
            return null;

        return _segments[ind];
    }

    /// <summary>
    /// One vertical strip of spawns. Its indices stay ascending and unique when added through
    /// AddIndex.
    /// </summary>
    [System.Serializable]
    protected class LevelSpawnSegment
    {
        public List<int>				indices;

        public List<SpawnMarker>		markers;

        public LevelSpawnSegment()
        {
            indices				= new List<int>(30);
        }

        public LevelSpawnSegment(BinaryReader reader)
        {
            // The count and the indices are ushort values matching Serialize, so indices above
            // 65535 cannot round-trip.
            int	indCount		= reader.ReadUInt16();
            indices				= new List<int>(indCount);
            for (int i = 0; i < indCount; i++)
                indices.Add(reader.ReadUInt16());
        }

        public bool this[int i]
        {
            get { return indices.Contains(i); }
            set
            {
                if (value == true)
                    AddIndex(i);
                else
                    RemoveIndex(i);
            }
        }

        public void AddIndex(int ind)
        {
            if (indices.Contains(ind))
                return;

            indices.Add(ind);
            // Re-sorts after each add to keep the list ascending.
            indices.Sort();
        }

        public void RemoveIndex(int ind)
        {
            int	i		= indices.IndexOf(ind);
            if (i < 0)
                return;

            indices.RemoveAt(i);
        }

        /// <summary>
        /// Returns one weight per stored index, in list order. Each weight is the largest
        /// leastBounceWeights value at the cell and the next two rows (y+1, y+2): values 0.2, 0.7
        /// and 0.4 give 0.7. Indices are decoded with the firing point's width and height.
        /// </summary>
        public float[] FiringPointWeights(FiringPoint f)
        {
            List<float>	weights	= new List<float>(indices.Count);

            foreach (int ind in indices)
            {
                GridPoint	p		= GridUtils.IndexToPoint(f.width, f.height, ind);

                float		maxWeight = 0.0f;
                // Check this index for weights, then check the next few above
                for (int i = 0; i < 3; i++)
                {
                    int		weightInd	= GridUtils.PointToIndex(f.width, f.height, p);
                    // A point that maps to a negative index adds nothing to the maximum.
                    if (weightInd < 0)
                        continue;

                    maxWeight	= Mathf.Max(maxWeight, f.leastBounceWeights[weightInd]);
                    p.y++;
                }

                weights.Add(maxWeight);
            }

            return weights.ToArray();
        }

        public void Draw(int w, int h, int s)
        {
            Color	col				= Gizmos.color;
            // The sphere radius is half the cell scale.
            float	size			= 0.5f * s;
            for (int i = 0; i < indices.Count; i++)
            {
                Vector3		p		= GridUtils.PositionAtIndex(w, h, indices[i], s);
                // Draws an opaque wire outline, then a filled sphere at quarter alpha.
                col.a				= 1.0f;
                Gizmos.color		= col;
                Gizmos.DrawWireSphere(p, size);
                col.a				= 0.25f;
                Gizmos.color		= col;
                Gizmos.DrawSphere(p, size);
            }
        }

        public void CreateMarkers(SpawnMarker m, int w, int h, int s)
        {
            markers					= new List<SpawnMarker>(indices.Count);
            for (int i = 0; i < indices.Count; i++)
            {
                // Each marker sits half a cell below the cell's centre position.
                Vector3		p		= GridUtils.PositionAtIndex(w, h, indices[i], s) - new Vector3(0.0f, 0.5f * s, 0.0f);
                markers.Add(Object.Instantiate(m, p, Quaternion.identity));
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write((ushort)indices.Count);
            for (int i = 0; i < indices.Count; i++)
                writer.Write((ushort)indices[i]);
        }
    }
}
