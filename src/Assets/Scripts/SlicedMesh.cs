/*
 * Stretches a mesh like a sliced frame. On Awake it copies the mesh vertices and sorts them into
 * top, bottom, left and right groups by comparing each local position with the cut values top,
 * bottom, left and right. FitToBounds then moves only those groups so the frame's edges follow a
 * target box. It always starts from the saved original positions, so repeated calls do not
 * accumulate, and a vertex is not moved on an axis where it lies between the cut values.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlicedMesh : MonoBehaviour
{
    public float top;
    public float bottom;
    public float right;
    public float left;
    public Vector3 offset;
    /// <summary>
    /// The frame's own extent in local space; each target edge is compared against it to get how
    /// far that edge group moves.
    /// </summary>
    public Bounds frameBounds;
    protected Mesh _mesh;
    protected Transform _transform;
    protected float _offset;

    protected Vector3[] _verts;
    protected Vector3[] _originalVerts;
    protected int[] _topIndices;
    protected int[] _bottomIndices;
    protected int[] _rightIndices;
    protected int[] _leftIndices;

    void Awake()
    {
        // MeshFilter.mesh gives this object its own mesh instance, so vertex edits do not change
        // the shared mesh asset.
        _mesh = GetComponent<MeshFilter>().mesh;
        _transform = transform;

        SampleMesh();
    }

    public void FitToBounds(Bounds b, bool transformBounds = true)
    {
        if (transformBounds)
        {
            // Placing the object first at the box center plus offset makes the two
            // InverseTransformPoint calls express the box corners relative to that new position.
            _transform.position = b.center + offset;
            var max = _transform.InverseTransformPoint(b.max);
            var min = _transform.InverseTransformPoint(b.min);
            b.SetMinMax(min, max);
        }
        // Each shift is the gap between the target edge and the frame edge, clamped by the cut
        // value. For example, with top 0.5, a frame max y of 1 and a target max y of 0.2, the
        // result is max(-0.8, -0.5) = -0.5.
        var ypos = Mathf.Max(b.max.y - frameBounds.max.y, -top);
        var yneg = Mathf.Min(b.min.y - frameBounds.min.y, -bottom);
        var xneg = Mathf.Min(b.min.x - frameBounds.min.x, -left);
        var xpos = Mathf.Max(b.max.x - frameBounds.max.x, -right);
        
        // Each loop writes only the coordinate on its own axis. A corner vertex in both the top
        // and left groups therefore gets its y from this loop and its x from the left loop.
        for (int i = 0; i < _topIndices.Length; i++)
        {
            var index = _topIndices[i];
            _verts[index].y = _originalVerts[index].y + ypos;
        }
        for (int i = 0; i < _bottomIndices.Length; i++)
        {
            var index = _bottomIndices[i];
            _verts[index].y = _originalVerts[index].y + yneg;
        }
        for (int i = 0; i < _leftIndices.Length; i++)
        {
            var index = _leftIndices[i];
            _verts[index].x = _originalVerts[index].x + xneg;
        }
        for (int i = 0; i < _rightIndices.Length; i++)
        {
            var index = _rightIndices[i];
            _verts[index].x = _originalVerts[index].x + xpos;
        }
        _mesh.vertices = _verts;
        _mesh.RecalculateBounds();
    }

    protected void SampleMesh()
    {
        // The vertices getter returns an array copy. _verts is the working buffer, and
        // _originalVerts is the unchanged base that every fit starts from.
        _verts = _mesh.vertices;
        _originalVerts = new Vector3[_verts.Length];
        List<int> topIndices = new List<int>(_verts.Length);
        List<int> bottomIndices = new List<int>(_verts.Length);
        List<int> rightIndices = new List<int>(_verts.Length);
        List<int> leftIndices = new List<int>(_verts.Length);
        for (int i = 0; i < _verts.Length; i++)
        {
            // The comparisons are strict, so a vertex exactly on a cut value joins no group and
            // never moves on that axis.
            if (_verts[i].y > top) topIndices.Add(i);
            if (_verts[i].y < bottom) bottomIndices.Add(i);
            if (_verts[i].x < left) leftIndices.Add(i);
            if (_verts[i].x > right) rightIndices.Add(i);
            _originalVerts[i] = _verts[i];
        }
        _topIndices = topIndices.ToArray();
        _bottomIndices = bottomIndices.ToArray();
        _leftIndices = leftIndices.ToArray();
        _rightIndices = rightIndices.ToArray();
    }
}
