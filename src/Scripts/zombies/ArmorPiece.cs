/*
 * Awake records the piece's parent and local pose so Rewind can snap back to them. Detach
 * unparents the piece and makes its rigidbody dynamic with an impulse. Rewind makes the body
 * kinematic again and reactivates the object.
 */
using UnityEngine;

// A piece of a zombie's armour: knocked off by the first hit, put back on by a rewind.
public class ArmorPiece : MonoBehaviour
{
	protected Transform _transform;
	protected Transform _parent;
	protected Vector3 _localPosition;
	protected Quaternion _localRotation;

	private void Awake()
	{
		this._transform = this.transform;
		this._parent = this._transform.parent;
		this._localPosition = this._transform.localPosition;
		this._localRotation = this._transform.localRotation;
	}

	public void Detach(Vector3 force)
	{
		// Unparenting lets the body move on its own instead of following the zombie's transform.
		this._transform.parent = null;

		Rigidbody body = this.GetComponent<Rigidbody>();
		body.isKinematic = false;
		body.AddForce(force, ForceMode.Impulse);
	}

	public void Rewind()
	{
		Rigidbody body = this.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.velocity = Vector3.zero;

		this._transform.parent = this._parent;
		this._transform.localPosition = this._localPosition;
		this._transform.localRotation = this._localRotation;
		// Undoes any deactivation that happened after Detach.
		this.gameObject.SetActive(true);
	}
}
