using UnityEngine;

/// <summary>
/// The marker at a firing point of the path, showing the shots left there on its streetlight.
/// </summary>
public class FirePoint : MonoBehaviour
{
	public StreetlightCounter counter;

	public void SetShots(int shots)
	{
		// counter must be assigned before this is called; left null, this throws.
		counter.SetShot(shots);
	}
}
