/*
 * On activation, a coroutine swaps the frame to its burned mesh and material, drives the wood
 * material's burn value over duration, and then moves the object to destroyedLayer. Awake caches
 * the original mesh, material and layer so that Rewind can restore them.
 */
using UnityEngine;
using System.Collections;

public class BurnEffectNode : ConstructNode
{
	public MeshFilter 	frameFilter;
	public MeshRenderer frameRenderer;
	
	public Mesh 	frameMesh;
	public Mesh 	burnedFrameMesh;
	public Material burnedFrameMaterial;
	
	public MeshRenderer woodRenderer;
	
	public float duration;
	public int destroyedLayer;
	
	
	protected Mesh _defaultMesh;
	protected Material _defaultMaterial;
	protected int _defaultLayer;
	
	protected bool _burned;
	protected bool _burnedLastTurn;
	
	
	protected override void Awake()
	{
		base.Awake();
		
		_defaultMesh = frameFilter.sharedMesh;
		_defaultMaterial = frameRenderer.sharedMaterial;
		
		_defaultLayer = gameObject.layer;
	}
	
	
	/// <summary>
	/// Neither this method nor Rewind calls the base, so the use count and enabled flag are not
	/// snapshotted or restored here.
	/// </summary>
	public override void StartTurn()
	{
		_burnedLastTurn = _burned;
	}
	
	
	public override void Rewind()
	{
		if(_burned == _burnedLastTurn)
		{
			return;
		}
		
		
		_burned = _burnedLastTurn;
		
		StopAllCoroutines();
		
		frameFilter.sharedMesh = _defaultMesh;
		
		frameRenderer.sharedMaterial = _defaultMaterial;
		
		gameObject.layer = _defaultLayer;
		
		woodRenderer.gameObject.SetActive(false);
	}
	
	
	protected override void OnActivated()
	{
		StartCoroutine(Burn());
		
		base.OnActivated();
	}
	
	
	protected IEnumerator Burn()
	{
		_burned = true;
		
		frameFilter.sharedMesh = frameMesh;
		
		woodRenderer.gameObject.SetActive(true);
		
		Material m = woodRenderer.material;
		
		bool meshSwapped = false;
		
		float t = 0.0f;
		
		while(t < duration)
		{
			t += Time.deltaTime;
			
			float p = t / duration;
			
			m.SetFloat("_BurnValue", p);
			
			// The swap happens once, a quarter of the way through, so with duration 2 it comes
			// after 0.5 seconds. With duration 0 the loop is skipped and only the layer changes.
			if(meshSwapped == false && p > 0.25f)
			{
				frameFilter.sharedMesh = burnedFrameMesh;
				
				frameRenderer.sharedMaterial = burnedFrameMaterial;
				
				meshSwapped = true;
			}
			
			yield return 0;
		}
		
		gameObject.layer = destroyedLayer;
	}
}
