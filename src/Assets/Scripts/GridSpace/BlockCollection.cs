/*
 * Stores per-orientation block meshes and a material, indexed by casting a GridSpaceOrientation to
 * int.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BlockCollection : ScriptableObject {
	public Material material;
	public BlockOrientation[] orientations;
	
	public BlockOrientation this[GridSpaceOrientation o] { get { return orientations[(int)o]; } }
	
	/// <summary>
	/// The array length matches the enum's member count, and its entries start null.
	/// </summary>
	public void CreateOrientations () {
		string[] orientationNames = Enum.GetNames(typeof(GridSpaceOrientation));
		orientations = new BlockOrientation[orientationNames.Length];
	}
}
