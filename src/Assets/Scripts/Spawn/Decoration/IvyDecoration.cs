/*
 * Scatters hanging foliage quads along grid cells that have solid neighbours on both sides and an
 * empty cell at j+1, then bakes them into one new mesh object. CreateData makes three passes over
 * the same count: it marks cells in a bool table, gives each marked cell four vertices, then
 * writes six indices and four UVs per quad, so the vertex, index and UV arrays stay aligned by
 * quad number.
 */
using UnityEngine;

public class IvyDecoration : Decoration {

	public Material grassMaterial;

	public override void CreateData(LevelManager manager)
	{

		Grid grid = manager.grid;

		// Indexed as [column][row]. Column 0 also gets a row array, so the later full scan can
		// read every column.
		bool[][] spawned = new bool[grid.width][];

		int amount = 0;

		for(int i=0; i<spawned.Length; i++)
		{
			spawned[i] = new bool[grid.height];
			if(i==0)
			{
				continue;
			}

			// The first and last rows are never marked, so reading row j+1 stays in range.
			for(int j=1; j<spawned[i].Length-1; j++)
			{
				if(spawned[i-1][j])
				{
					continue;
				}
				if(grid[new GridPoint(i, j)] == GridSpaceOrientation.None)
				{
					continue;
				}
				// The last column is rejected here, before the i+1 lookup below would go past the
				// grid.
				if(i == spawned.Length-1)
				{
					continue;
				}
				if(grid[new GridPoint(i-1,j)] == GridSpaceOrientation.None)
				{
					continue;
				}
				if(grid[new GridPoint(i+1,j)] == GridSpaceOrientation.None)
				{
					continue;
				}
				if(grid[new GridPoint(i,j+1)] != GridSpaceOrientation.None)
				{
					continue;
				}
				if(Random.Range(0, 2)==0)
				{
					continue;
				}
				spawned[i][j] = true;
				amount++;
			}
		}
		
		Vector3[] vertices = new Vector3[4 * amount];
		int index = 0;
		
		for(int i=0; i<spawned.Length; i++)
		{
			for(int j=0; j<spawned[i].Length; j++)
			{
				if(!spawned[i][j])
				{
					continue;
				}
				// Each quad hangs from the cell position. Its top edge sits 0.55 higher, and it
				// spans oneSide both down and across; for example, 4 gives x from -2 to +2 and y
				// from -4 to 0.
				Vector3 position = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i, j), 1) + new Vector3(0, 0.55f, -9);
				float oneSide = Random.Range(3.5f, 5.5f);
				float halfSize = oneSide * 0.5f;

				int vertexIndex = index * 4;

				vertices[vertexIndex] = position + new Vector3(-halfSize, -oneSide, 0);
				vertices[vertexIndex+1] = position + new Vector3(halfSize, -oneSide, 0);
				vertices[vertexIndex+2] = position + new Vector3(-halfSize, 0, 0);
				vertices[vertexIndex+3] = position + new Vector3(halfSize, 0, 0);

				index++;
			}
		}

		int[] triangles = new int[6*amount];
		for(int i=0; i<amount; i++)
		{
			int triIndex = i*6;
			int vertIndex = i*4;
			
			triangles[triIndex] = vertIndex;
			triangles[triIndex+1] = vertIndex+2;
			triangles[triIndex+2] = vertIndex+3;
			triangles[triIndex+3] = vertIndex;
			triangles[triIndex+4] = vertIndex+3;
			triangles[triIndex+5] = vertIndex+1;
		}
	
		Vector2[] uv = new Vector2[vertices.Length];
		for(int i=0; i<amount; i++)
		{
			bool doubleUV = Random.Range(0, 2) == 0;
			
			int vertIndex = i*4;
			
			// The offset picks one of four texture quadrants, and doubleUV swaps the u values so
			// the quad is mirrored within that quadrant.
			Vector2 offset = new Vector2(Random.Range(0, 2) == 0 ? 0 : 0.5f,
			                             Random.Range(0, 2) == 0 ? 0 : 0.5f);
			uv[vertIndex] = new Vector2(doubleUV ? 0 : 0.5f, 0)  + offset;
			uv[vertIndex+1] = new Vector2(doubleUV ? 0.5f : 0, 0) + offset;
			uv[vertIndex+2] = new Vector2(doubleUV ? 0 : 0.5f, 0.49f) + offset;
			uv[vertIndex+3] = new Vector2(doubleUV ? 0.5f : 0, 0.49f) + offset;
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uv;
		mesh.RecalculateBounds();
		
		GameObject newObject = new GameObject("foliage");
		newObject.AddComponent<MeshFilter>().sharedMesh = mesh;
		newObject.AddComponent<MeshRenderer>().sharedMaterial = grassMaterial;

		Debug.Log("created");
	}
	
	public override void Clear()
	{
	}
}
