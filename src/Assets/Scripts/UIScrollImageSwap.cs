/*
 * Streams images for the children of a scroll view. Each LateUpdate unloads loaded UISwapImages
 * that are farther than imageUnloadDistance from this transform's x position, then loads unloaded
 * ones nearer than imageLoadDistance. LoadStartingImages loads the near ones through
 * LoadImageInstant, and ForceReload unloads all of them and then does the same. An empty
 * imageDirectory turns loading off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class UIScrollImageSwap : MonoBehaviour 
{	
	public string								imageDirectory;
	public float								imageLoadDistance;
	/// <summary>
	/// If unload is larger than load, a band is left where images neither load nor unload. Example:
	/// with load 500 and unload 800, an image at 600 keeps its current state.
	/// </summary>
	public float								imageUnloadDistance;
	
	protected ScrollRect						_scrollRect;
	protected UISwapImage[]						_swapImages;
	
	protected RectTransform						_transform;
	
	protected void Awake()
	{
		_transform = GetComponent<RectTransform>();
		_scrollRect = GetComponent<ScrollRect>();
		
		// Children are collected once here, so swap images added later are not tracked.
		_swapImages = transform.GetComponentsInChildren<UISwapImage>();
	}
		
	protected void LateUpdate()
	{
		if (string.IsNullOrEmpty(imageDirectory))
		{
			return;
		}
				
		for (int i = 0; i < _swapImages.Length; ++i)
		{
			if (!_swapImages[i].spriteLoaded)
			{
				continue;
			}
			
			if (_swapImages[i].GetDistance(_transform.position.x) > imageUnloadDistance)
			{
				_swapImages[i].UnloadImage();
			}
		}

		for (int i = 0; i < _swapImages.Length; ++i)
		{
			if (_swapImages[i].spriteLoaded)
			{
				continue;
			}
			
			if (_swapImages[i].GetDistance(_transform.position.x) < imageLoadDistance)
			{
				_swapImages[i].LoadImage(imageDirectory);
			}
		}
	}
	
	public void ForceReload()
	{
		// Covers a call made before Awake has collected the images.
		if (_swapImages == null)
		{
			return;
		}
		
		for (int i = 0; i < _swapImages.Length; ++i)
		{
			_swapImages[i].UnloadImage();
		}
		
		LoadStartingImages();
	}
	
	public void LoadStartingImages()
	{
		if (string.IsNullOrEmpty(imageDirectory))
		{
			return;
		}
		
		for (int i = 0; i < _swapImages.Length; ++i)
		{
			if (_swapImages[i].GetDistance(_transform.position.x) < imageLoadDistance)
			{
				_swapImages[i].LoadImageInstant(imageDirectory);
			}
		}
	}
}
