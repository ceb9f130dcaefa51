/*
 * Builds a flat ribbon mesh on its own child object and updates it in place. The ribbon is made of
 * `segments` pairs of edge vertices, and each neighbouring pair is joined into a quad. Callers
 * place each segment with SetSegment, which writes only into the cached vertex and UV arrays. They
 * then call ApplySegmentChanges, which collapses the unused tail and pushes both arrays to the
 * mesh.
 */
using UnityEngine;

public class ArcDrawer {
	protected int _segments;
	protected float _width;
	protected Mesh _mesh;
	protected Vector3[] _vertices;
	protected Vector2[] _uvs;
	protected Transform _transform;
	
	public ArcDrawer(Transform parent, int segments, float width, Material pathMaterial) {
		_segments = segments;
		_width = width;
		
		_mesh = new Mesh();
		_vertices = new Vector3[segments*2];
		_uvs = new Vector2[_vertices.Length];
		_mesh.vertices = _vertices;
		_mesh.uv = _uvs;
		
		//create triangles
		int[] triangles = new int[(_vertices.Length - 2) * 3];
		for(int i = 0; i < segments-1; ++i){
			int ind = i*6;
			triangles[ind] = i*2;
			triangles[ind+1] = i*2+2;
			triangles[ind+2] = i*2+1;
			triangles[ind+3] = i*2+1;
			triangles[ind+4] = i*2+2;
			triangles[ind+5] = i*2+3;
		}
		_mesh.triangles = triangles;
		
		GameObject go = new GameObject("arc");
		MeshFilter mf = go.AddComponent<MeshFilter>();
		mf.sharedMesh = _mesh;
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		mr.sharedMaterial = pathMaterial;
		
		_transform = go.transform;
		_transform.parent = parent;
		_transform.localPosition = Vector3.zero;
	}
	
	public void SetSegment(int ind, Vector3 position, Vector3 dir, float distance) {
		// Turns dir a quarter turn in the XY plane to get the ribbon's sideways axis. The two edge
		// vertices sit width either side of the point along that axis.
		dir = new Vector3(-dir.y, dir.x, 0);
		int vertInd = ind * 2;
		
		Vector3 localPoint = _transform.InverseTransformPoint(position);
		
		_vertices[vertInd] = localPoint + dir * _width;
		_vertices[vertInd+1] = localPoint + dir * -_width;
	
		if(ind == 0) {
			_uvs[vertInd] = new Vector2(0f, 1f);
			_uvs[vertInd+1] = new Vector2(0f, 0f);
		} else {
			// U accumulates distance over the full ribbon width, and V is 1 on one edge and 0 on
			// the other. For example, width 0.5 and distance 0.25 add 0.25 to the previous pair's
			// U.
			float uvPart = distance / (_width * 2f);
			_uvs[vertInd] = new Vector2(_uvs[vertInd-2].x + uvPart, 1f);
			_uvs[vertInd+1] = new Vector2(_uvs[vertInd-1].x + uvPart, 0);
		}
	}
	
	public void ApplySegmentChanges(int finalIndex) {
		//Repeat to clear leftover line
		int vertInd = finalIndex * 2;
		// Moves every segment from finalIndex onward onto the last written pair, so the leftover
		// quads have zero area. A finalIndex of 0, or one at or past segments, only logs and
		// leaves the vertices alone.
		if(vertInd >= _vertices.Length || vertInd <= 0) {
			Debug.Log(vertInd);
		} else {
			Vector3 v0 = _vertices[vertInd-2];
			Vector3 v1 = _vertices[vertInd-1];
			for(int i = finalIndex; i < _segments; ++i){
				int ind = i*2;
				_vertices[ind] = v0;
				_vertices[ind+1] = v1;
			}
		}
		
		_mesh.vertices = _vertices;
		_mesh.uv = _uvs;
	}
}
