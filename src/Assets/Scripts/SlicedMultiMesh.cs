/*
 * Applies edge stretching to several meshes at once. The cut values and offsets are expressed in
 * this object's local space rather than in each mesh's own. Awake builds one SampledMesh per
 * filter, and each converts its vertices into the parent's space, groups them by the cut values,
 * and keeps a matrix back to its own space. SetOffsets hands the four offsets to every
 * SampledMesh, which moves the grouped vertices from their original positions and writes them back
 * in mesh-local space. The offsets are applied as given, with no clamping.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlicedMultiMesh : MonoBehaviour
{
    public MeshFilter[] filters;
    public float top;
    public float bottom;
    public float right;
    public float left;
    protected Transform _transform;
    protected SampledMesh[] _sampledMeshes;

    /// <summary>
    /// The filters must be assigned and placed before Awake, because each SampledMesh captures the
    /// relative transform between filter and parent only once, here.
    /// </summary>
    void Awake()
    {
        _transform = transform;
        _sampledMeshes = new SampledMesh[filters.Length];
        for (int i = 0; i < _sampledMeshes.Length; i++)
        {
            _sampledMeshes[i] = new SampledMesh(top, bottom, left, right, filters[i], _transform);
        }
    }

    public void SetOffsets(float topOffset, float bottomOffset, float leftOffset, float rightOffset)
    {
        for (int i = 0; i < _sampledMeshes.Length; i++)
        {
            _sampledMeshes[i].SetVerts(topOffset, bottomOffset, leftOffset, rightOffset);
        }
    }

    /// <summary>
    /// Per-filter state. Its vertex arrays hold positions in the parent's space, not in the mesh's
    /// local space.
    /// </summary>
    protected class SampledMesh
    {
        protected Vector3[] _verts;
        protected Vector3[] _originalVerts;
        protected int[] _topIndices;
        protected int[] _bottomIndices;
        protected int[] _rightIndices;
        protected int[] _leftIndices;
        protected Mesh _mesh;
        protected Matrix4x4 _parentToLocal;

        public SampledMesh(float t, float b, float l, float r, MeshFilter f, Transform parent)
        {
            var tr = f.transform;
            _mesh = f.mesh;
            // This matrix maps a point from parent-local space to world space and then into the
            // filter's local space. It keeps the relative placement of the two transforms as it
            // was when this object was built.
            _parentToLocal = tr.worldToLocalMatrix * parent.localToWorldMatrix;
            _verts = _mesh.vertices;
            _originalVerts = new Vector3[_verts.Length];
            List<int> topIndices = new List<int>(_verts.Length);
            List<int> bottomIndices = new List<int>(_verts.Length);
            List<int> rightIndices = new List<int>(_verts.Length);
            List<int> leftIndices = new List<int>(_verts.Length);
            for (int i = 0; i < _verts.Length; i++)
            {
                // This maps mesh-local to world to parent-local, the inverse of _parentToLocal at
                // construction. An unmoved vertex written back later therefore lands on its
                // original position.
                var wv = parent.InverseTransformPoint(tr.TransformPoint(_verts[i]));
                if (wv.y > t) topIndices.Add(i);
                if (wv.y < b) bottomIndices.Add(i);
                if (wv.x < l) leftIndices.Add(i);
                if (wv.x > r) rightIndices.Add(i);
                _originalVerts[i] = wv;
                _verts[i] = wv;
            }
            _topIndices = topIndices.ToArray();
            _bottomIndices = bottomIndices.ToArray();
            _leftIndices = leftIndices.ToArray();
            _rightIndices = rightIndices.ToArray();
        }

        /// <summary>
        /// Offsets are added to the original positions rather than the current ones, so calls do
        /// not stack, and passing all zeros restores the starting shape.
        /// </summary>
        public void SetVerts(float topOffset, float bottomOffset, float leftOffset, float rightOffset)
        {
            for (int i = 0; i < _topIndices.Length; i++)
            {
                var index = _topIndices[i];
                _verts[index].y = _originalVerts[index].y + topOffset;
            }
            for (int i = 0; i < _bottomIndices.Length; i++)
            {
                var index = _bottomIndices[i];
                _verts[index].y = _originalVerts[index].y + bottomOffset;
            }
            for (int i = 0; i < _leftIndices.Length; i++)
            {
                var index = _leftIndices[i];
                _verts[index].x = _originalVerts[index].x + leftOffset;
            }
            for (int i = 0; i < _rightIndices.Length; i++)
            {
                var index = _rightIndices[i];
                _verts[index].x = _originalVerts[index].x + rightOffset;
            }
            // the offsets are in the parent's space, the mesh's vertices in its own
            var localVerts = new Vector3[_verts.Length];
            for (int i = 0; i < _verts.Length; i++)
            {
                // MultiplyPoint3x4 ignores the bottom row, which is enough for a matrix built from
                // two transform matrices.
                localVerts[i] = _parentToLocal.MultiplyPoint3x4(_verts[i]);
            }
            _mesh.vertices = localVerts;
        }
    }
}
