/*
 * Holds the mesh variants for one orientation and picks one at random.
 */
using UnityEngine;

[System.Serializable]
public class BlockOrientation {
	public Mesh[] blocks;
	
	/// <summary>
	/// Returns null when empty.
	/// </summary>
	public Mesh randomBlock { get { return ((blocks.Length != 0) ? blocks[Random.Range(0, blocks.Length)] : null); } }
}
