/*
 * Small MonoBehaviours that run one-off checks in Awake. One measures sine and cosine steps and
 * shows struct copy behaviour; the other lets start-up proceed only when Application.genuine is
 * true.
 */
using UnityEngine;

public struct EqualityTest
{
	private int						_integer;
	private GameObject				_gameobject;
	private float					_floatingPoint;
	private System.Action			_callback;
	
	public EqualityTest(int i, GameObject g, float f, System.Action cb)
	{
		_integer		= i;
		_gameobject		= g;
		_floatingPoint	= f;
		_callback		= cb;
	}
	
	public void Log()
	{
		Debug.Log(_integer);
		Debug.Log(_gameobject);
		Debug.Log(_floatingPoint);
		Debug.Log(_callback);
		
		if( _callback != null ) { _callback(); }
	}
	
	public void Increment()
	{
		_integer++;
	}
}

public class _TEMP_AngleCalculator : MonoBehaviour
{
	public _TEMP_AngleCalculator() {}
	
	private void Awake()
	{
		// Compares unit vectors at 0, 1 and 2 degrees, keeping the smallest change in x and y
		// between consecutive steps.
		var previousAngle	= new Vector2(Mathf.Sin(0f), Mathf.Cos(0f));
		var smallestDeltaX	= float.MaxValue;
		var smallestDeltaY	= float.MaxValue;
		for( var i=1 ; i<=2 ; ++i )
		{
			var angle		= new Vector2(Mathf.Sin(i * Mathf.Deg2Rad), Mathf.Cos(i * Mathf.Deg2Rad));
			var deltaX		= Mathf.Abs(angle.x - previousAngle.x);
			var deltaY		= Mathf.Abs(angle.y - previousAngle.y);
			
			previousAngle	= angle;
			
			if( deltaX < smallestDeltaX ) { smallestDeltaX = deltaX; }
			if( deltaY < smallestDeltaY ) { smallestDeltaY = deltaY; }
		}
		
		var test	= new EqualityTest(10, gameObject, 1.5f, TestCallback);
		// EqualityTest is a struct, so t2 is a copy: test logs 10, and t2 logs 15 after its five
		// increments.
		var t2		= test;
		test.Log();
		for( var i=0 ; i<5 ; i++ ) { t2.Increment(); }
		t2.Log();
	}
	
	protected void TestCallback()
	{
		Debug.Log("Callback Successful");
	}
}

public class _TEMP_CheckValid : MonoBehaviour
{
	public GameObject	invalidMessage;
	
	public _TEMP_CheckValid() {}
	private void Awake()
	{
		// When the build is not genuine, nothing runs and invalidMessage stays visible. Otherwise
		// shader LOD is capped at 210, the message is hidden and the "menu" scene loads.
		if( !Application.genuine ) { return; }
		
		Shader.globalMaximumLOD	= 210;
		invalidMessage.SetActive(false);
		Application.LoadLevel("menu");
	}
}
