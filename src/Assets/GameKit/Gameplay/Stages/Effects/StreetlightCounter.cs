/*
 * Shows one cell of a texture atlas on a quad built from lightBounds. Awake precomputes UVs for
 * each cell of a divisions-by-divisions grid. SetShot selects one of the cells, but never the
 * last, which SetWalk reserves. Both must follow Awake.
 */
using UnityEngine;

public class StreetlightCounter : MonoBehaviour 
{
	public Bounds lightBounds;
	public int divisions = 3;

	protected Mesh _lightMesh;
	protected Vector2[][] _uvSets;

	private void Awake()
	{
		_lightMesh = new Mesh();
		_lightMesh.vertices = new Vector3[]
		{
			new Vector3( lightBounds.min.x, lightBounds.max.y, lightBounds.center.z ),
			new Vector3( lightBounds.max.x, lightBounds.max.y, lightBounds.center.z ),
			new Vector3( lightBounds.min.x, lightBounds.min.y, lightBounds.center.z ),
			new Vector3( lightBounds.max.x, lightBounds.min.y, lightBounds.center.z )
		};

		// Two triangles share the 1–2 edge to form the quad.
		_lightMesh.triangles = new int[]
		{
			0, 1, 2, 2, 1, 3
		};

		_uvSets = new Vector2[divisions*divisions][];
		float uvSize = 1.0f / (float)divisions;
		for ( int i = 0; i < _uvSets.Length; ++i )
		{
			// Index i maps to a column and row. With divisions 3, i 5 gives x 2 and y 1, so u runs
			// from 0.667 to 1 and v from 0.333 to 0.667.
			int y = i / divisions;
			int x = i - ( y * divisions );

			float left = (float)x * uvSize;
			float right = (float)( x + 1 ) * uvSize;
			float bottom = (float)y * uvSize;
			float top = (float)( y + 1 ) * uvSize;

			_uvSets[i] = new Vector2[] {
				new Vector2( left, top ),
				new Vector2( right, top ),
				new Vector2( left, bottom ),
				new Vector2( right, bottom )
			};
		}

		GetComponent<MeshFilter>().sharedMesh = _lightMesh;

		SetWalk();
	}

	public void SetShot( int shot )
	{
		// The upper clamp is Length-2, so no shot number can select the walk cell.
		shot = Mathf.Clamp( shot, 0, _uvSets.Length-2 );
		_lightMesh.uv = _uvSets[shot];
	}

	public void SetWalk()
	{
		int ind = _uvSets.Length - 1;
		_lightMesh.uv = _uvSets[ind];
	}
}
