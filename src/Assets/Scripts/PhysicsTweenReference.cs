// A handle on a tween that moves a Rigidbody; a never-set one stops harmlessly.
public struct PhysicsTweenReference
{
	GoKitLite.TweenReference _reference;

	public PhysicsTweenReference(GoKitLite.TweenReference reference)
	{
		_reference = reference;
	}

	public void stop(bool bringToCompletion)
	{
		_reference.stop(bringToCompletion);
	}
}
