/*
 * Draws shadows cast by box colliders inside this object's sphere trigger as one mesh of up to 40
 * quads. Trigger events keep the caster list, and quad slot i is written for list entry i; slots
 * past the end are zeroed so their quads collapse. Each LateUpdate flattens the light onto z = 0
 * and drops casters that have vanished. It then rebuilds each remaining quad from two silhouette
 * corners pushed away from the light and uploads the vertices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class Flashlight : MonoBehaviour
{
	public const int shadowCount = 40;
	
	public Material shadowMaterial;
	
	protected Mesh _shadowMesh;
	protected List<BoxCollider> _boxCasters;
	protected Transform _transform;
	protected Vector3[] _shadowVerts;

	void Awake()
	{
		_transform = transform;
		
		// assume maxes, don't want to reallocate
		_boxCasters = new List<BoxCollider>(shadowCount);
		_shadowMesh = CreateShadows();
		gameObject.AddComponent<MeshFilter>().sharedMesh = _shadowMesh;
		gameObject.AddComponent<MeshRenderer>().sharedMaterial = shadowMaterial;
	}

	void OnTriggerEnter(Collider other)
	{
		// Once 40 casters are held, new boxes are ignored; colliders that are not boxes and
		// duplicates are skipped too.
		if (_boxCasters.Count >= shadowCount)
			return;
		
		var box = other as BoxCollider;
		
		if (!box)
			return;
		
		if (_boxCasters.Contains(box))
			return;
		
		_boxCasters.Add(box);
	}
	
	void OnTriggerExit(Collider other)
	{
		var box = other as BoxCollider;
		
		if (!box)
			return;
		
		if (!_boxCasters.Remove(box))
			return;

		// Remove shifts later casters down, so only the last slot becomes free; the others are
		// rewritten in the next LateUpdate. With no casters left, LateUpdate returns before it
		// uploads, so the cleared mesh is uploaded here.
		int index = _boxCasters.Count * 4;
		_shadowVerts[index + 0] = Vector3.zero;
		_shadowVerts[index + 1] = Vector3.zero;
		_shadowVerts[index + 2] = Vector3.zero;
		_shadowVerts[index + 3] = Vector3.zero;
		if (index == 0)
			_shadowMesh.vertices = _shadowVerts;
	}
	
	void LateUpdate()
	{
		// just in case you forgot to place flashlight at origin
		_transform.localPosition = Vector3.zero;
		
		Vector3 v = _transform.position;
		v.z = 0.0f;
		_transform.position = v;
		
		// reset orientation
		_transform.forward = Vector3.forward;
		
		// a caster destroyed or switched off inside the light sends no exit
		int count = _boxCasters.Count;
		_boxCasters.RemoveAll(c => !c || !c.enabled || !c.gameObject.activeInHierarchy);
		// Zeroes the slots freed by removal. With 5 casters and 2 gone, this clears vertices 12 to
		// 19.
		Array.Clear(_shadowVerts, _boxCasters.Count * 4, (count - _boxCasters.Count) * 4);
		if (count > 0 && _boxCasters.Count == 0)
			_shadowMesh.vertices = _shadowVerts;
		
		if (_boxCasters.Count == 0)
			return;
		
		if (_boxCasters.Count > 0)
		{
			for (int i = 0; i < _boxCasters.Count; ++i)
				PositionShadowSquare(_boxCasters[i], i);
			
			_shadowMesh.vertices = _shadowVerts;
		}
	}

	protected void PositionShadowSquare(BoxCollider c, int index)
	{
		Transform t = c.transform;
		Vector3 lightPos = t.InverseTransformPoint(_transform.position);
		lightPos.z = 0.0f;
		Vector3 ext = c.size * 0.5f;
		// region detector
		int region = 30;
		if (lightPos.x < -ext.x + c.center.x)
			region = 10;
		else if (lightPos.x < ext.x + c.center.x)
			region = 20;
		if (lightPos.y < -ext.y + c.center.y)
			region += 2;
		else if (lightPos.y < ext.y + c.center.y)
			++region;

		Vector3 v1, v2, v3;
		switch (region)
		{
		case 10:
			v1 = new Vector2(ext.x, ext.y);
			v3 = new Vector2(-ext.x, -ext.y);
			break;
		case 20:
			v1 = new Vector2(ext.x, ext.y);
			v3 = new Vector2(-ext.x, ext.y);
			break;
		case 30:
			v1 = new Vector2(ext.x, -ext.y);
			v3 = new Vector2(-ext.x, ext.y);
			break;
		case 11:
			v1 = new Vector2(-ext.x, ext.y);
			v3 = new Vector2(-ext.x, -ext.y);
			break;
		case 31:
			v1 = new Vector2(ext.x, -ext.y);
			v3 = new Vector2(ext.x, ext.y);
			break;
		case 12:
			v1 = new Vector2(-ext.x, ext.y);
			v3 = new Vector2(ext.x, -ext.y);
			break;
		case 22:
			v1 = new Vector2(-ext.x, -ext.y);
			v3 = new Vector2(ext.x, -ext.y);
			break;
		case 32:
			v1 = new Vector2(-ext.x, -ext.y);
			v3 = new Vector2(ext.x, ext.y);
			break;
		default:
			v1 = v3 = Vector3.zero;
			break;
		}

		v1 += c.center;
		v3 += c.center;
		// Each far point sits 1000 units from its corner, along the ray from the light, in the
		// box's local space.
		v2 = v1 + ((v1 - lightPos).normalized * 1000.0f);
		Vector3 v4 = v3 + ((v3 - lightPos).normalized * 1000.0f);

		// Maps box-local points into flashlight space; z is then flattened so the quads lie in the
		// mesh plane.
		Matrix4x4 mat = (_transform.worldToLocalMatrix * t.localToWorldMatrix);
		int index4 = index * 4;
		_shadowVerts[index4 + 0] = mat.MultiplyPoint(v1);
		_shadowVerts[index4 + 1] = mat.MultiplyPoint(v2);
		_shadowVerts[index4 + 2] = mat.MultiplyPoint(v3);
		_shadowVerts[index4 + 3] = mat.MultiplyPoint(v4);
		_shadowVerts[index4 + 0].z = 0.0f;
		_shadowVerts[index4 + 1].z = 0.0f;
		_shadowVerts[index4 + 2].z = 0.0f;
		_shadowVerts[index4 + 3].z = 0.0f;
	}

	protected Mesh CreateShadows()
	{
		// 4 verts per shadow
		int vertCount = shadowCount * 4;
		Vector3[] verts = new Vector3[vertCount];
		
		// Each quad is two triangles over its four vertices: a corner, its far point, the other
		// corner, and that corner's far point.
		int triCount = shadowCount * 6;
		int[] tris = new int[triCount];
		for (int i = 0; i < shadowCount; ++i)
		{
			int i4 = i * 4;
			int i6 = i * 6;
			// first triangle
			tris[i6 + 0] = i4;
			tris[i6 + 1] = i4 + 1;
			tris[i6 + 2] = i4 + 2;
			// second triangle
			tris[i6 + 3] = i4 + 1;
			tris[i6 + 4] = i4 + 3;
			tris[i6 + 5] = i4 + 2;
		}
		
		Mesh m = new Mesh();
		m.vertices = verts;
		m.triangles = tris;
		// _shadowVerts is the working array filled each frame and assigned whole to the mesh.
		_shadowVerts = m.vertices;
		return m;
	}
}
