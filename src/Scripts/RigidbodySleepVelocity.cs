/*
 * Puts a rigidbody to sleep once its speed falls below a threshold, zeroing both linear and
 * angular velocity first.
 */
using UnityEngine;

public class RigidbodySleepVelocity : MonoBehaviour {
    protected Rigidbody _rigidbody;
    protected float _sqrVelocity;

    public float sleepVelocity = 1;

    private void Awake() {
        _rigidbody = GetComponent<Rigidbody>();
        // The squared threshold is cached here, so later changes to sleepVelocity have no effect.
        // Comparing squared magnitudes avoids a square root every physics step.
        _sqrVelocity = sleepVelocity * sleepVelocity;
    }

    private void FixedUpdate() {
        // Does nothing if there is no Rigidbody on the object.
        if(!_rigidbody) return;
        float sqrMag = _rigidbody.velocity.sqrMagnitude;
        if(sqrMag < _sqrVelocity) {
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;

            _rigidbody.Sleep();
        }
    }
}
