/*
 * Pooled paint splat that pops in at a random offset, rotation and size in the given colour. After
 * a short random delay it shrinks and returns to its pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPointSplatter : RecycleableObject {
	public Image splatterImage;
	
	public void Show(Color c, Vector3 position) {
		splatterImage.color = c;
		
		// Jitters the position by up to 5 units each way in x and y.
		_transform.position = position + new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), 0);
		_transform.localScale = Vector3.zero;
		_transform.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
		
		float scale = Random.Range(0.4f, 0.8f);
		GoKitLite.instance.scaleTo(_transform, 0.2f, new Vector3(scale, scale, scale), 0f, GoKitLiteEasing.Back.EaseOut).setCompletionHandler(Hide);
	}
	
	protected void Hide() {
		GoKitLite.instance.scaleTo(_transform, 0.2f, Vector3.zero, Random.Range(0.1f, 0.2f), GoKitLiteEasing.Quadratic.EaseIn).setCompletionHandler(Free);
	}
}
