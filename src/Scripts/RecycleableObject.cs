/*
 * Base component for pooled objects. The prefab calls CreateRecycler to own an ObjectRecycler and
 * becomes its own original. Each pooled copy receives OnAdd with that recycler, the prefab and its
 * list node. OnRecycled activates a copy; OnFree reparents it and moves it out of the way.
 * GetNext, called on the prefab or any copy through the shared recycler, hands out the next free
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecycleableObject : MonoBehaviour {
	/// <summary>
	/// Initial pool size used by the CreateRecycler overload that takes no count.
	/// </summary>
	public int recycleableCount;

	protected ObjectRecycler _recycler;
	protected RecycleableObject _original;
	protected LinkedListNode<RecycleableObject> _recyclerNode;
	protected GameObject _gameObject;
	protected Transform _transform;


	public ObjectRecycler recycler {
		get {return _recycler;}
	}
	public RecycleableObject original {
		get {return _original;}
	}
	public LinkedListNode<RecycleableObject> recyclerNode {
		get {return _recyclerNode;}
	}

	/// <summary>
	/// Caches the transform and GameObject; OnAdd, OnFree, SetActive and GetNext depend on these
	/// being set.
	/// </summary>
	protected virtual void Awake() {
		_transform = transform;
		_gameObject = gameObject;
	}

	public virtual void CreateRecycler(bool allowNew=true) {
        CreateRecycler(recycleableCount, allowNew, null);
	}
	public virtual void CreateRecycler(int initialCount, bool allowNew=true, Transform parent=null) {
		// A second call does nothing, so the pool is only built once until DestroyRecycler clears
		// it.
		if(_recycler != null) return;
		_recycler = new ObjectRecycler(this, initialCount, allowNew, parent);
		_original = this;
	}
	public virtual void DestroyRecycler() {
		_recycler = null;
		_original = null;
	}
    

	public virtual void OnAdd(ObjectRecycler r, RecycleableObject prefab, LinkedListNode<RecycleableObject> node) {
		_recycler = r;
		_original = prefab;
		_recyclerNode = node;
		_transform.SetParent(r.parentTransform);
	}
	public virtual void OnRecycled() {
		SetActive(true);
	}
	public virtual void OnFree() {
		// Unity's overloaded null check returns early if the object has already been destroyed.
		if(!_transform) return;
		_transform.SetParent(_recycler.parentTransform);
		// Parked copies are moved to (-1000,-1000,-1000), away from the play area.
		_transform.position = new Vector3(-1000, -1000, -1000);
	}
    

	public virtual void SetActive(bool a) {
		if(_gameObject == null) return;
		// Skips the call when the active state would not change.
		if(_gameObject.activeSelf == a) return;
		_gameObject.SetActive(a);
	}


	public virtual void Free() {
		_recycler.FreeObject(this);
	}
	public virtual void FreeActive() {
		_recycler.FreeObjectActive(this);
	}

	public RecycleableObject GetNext() {
		RecycleableObject obj = _recycler.nextFree;
		return obj;
	}
	public RecycleableObject GetNext(Vector3 position, Quaternion rotation) {
		RecycleableObject obj = _recycler.nextFree;
		// The position and rotation are local, so they are relative to whatever parent the free
		// copy currently has.
		obj._transform.localPosition = position;
		obj._transform.localRotation = rotation;
		return obj;
	}
	public RecycleableObject GetNext(Transform parent) {
		RecycleableObject obj = _recycler.nextFree;
		obj.transform.SetParent(parent);
		return obj;
	}
	public RecycleableObject GetNext(Transform parent, Vector3 localPosition, Quaternion localRotation) {
		RecycleableObject obj = _recycler.nextFree;
		obj._transform.SetParent(parent);
		obj._transform.localPosition = localPosition;
		obj._transform.localRotation = localRotation;
		return obj;
	}
}
