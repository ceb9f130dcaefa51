// Stand-in for UnityEngine.Rigidbody, Joint and CharacterJoint. No body dynamics: a body keeps the velocity
// it is given (forces change it at once) and moves only where code moves it.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		Vector3 _velocity;
		bool _sleeping;
		public Vector3 angularVelocity;
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public float mass = 1f, drag, angularDrag = 0.05f, sleepThreshold = 0.005f;
		public Vector3 velocity { get => _velocity; set { _velocity = value; _sleeping = false; } }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion q) { transform.rotation = q; }
		public void Sleep() { _velocity = angularVelocity = Vector3.zero; _sleeping = true; }
		public void WakeUp() { _sleeping = false; }
		public bool IsSleeping() => _sleeping;
		Vector3 Change(Vector3 f, ForceMode mode) => mode switch
		{
			ForceMode.Force => f * Time.fixedDeltaTime / mass,
			ForceMode.Acceleration => f * Time.fixedDeltaTime,
			ForceMode.Impulse => f / mass,
			_ => f
		};
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }
		/// <summary>
		/// Torque goes straight into angularVelocity here, divided by mass for Force and Impulse;
		/// Unity divides by the body's inertia tensor and applies it on the next physics step.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) { angularVelocity += Change(torque, mode); _sleeping = false; } }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = transform.position - (position - Vector3.up * upwardsModifier);
			float dist = Vector3.Distance(transform.position, position);
			if (radius > 0f && dist > radius) return;
			AddForce(d.normalized * (radius > 0f ? force * (1f - dist / radius) : force), mode);
		}
		// Sweeps this body's colliders along the direction; the first other collider met.
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = default; bool any = false;
			var all = Physics.Live();
			foreach (var own in all)
			{
				if (own.attachedRigidbody != this) continue;
				var samples = own.Samples(out float r);
				if (Physics.Sweep(samples, r, direction, maxDistance, all, c => c.attachedRigidbody != this && !Physics.Ignored(own, c), out var h) && (!any || h.distance < hitInfo.distance))
				{ hitInfo = h; any = true; }
			}
			return any;
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}

	public class CharacterJoint : Joint
	{
	}
}
