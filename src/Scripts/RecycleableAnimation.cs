/*
 * A pooled object that restarts a named Animator state whenever it is taken from the pool. It
 * returns itself to the pool once that state's clip length has elapsed, and stops playback when
 * parked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RecycleableAnimation : RecycleableObject {
    public string animationName;
    protected Animator _animator;
    
    public override void OnAdd(ObjectRecycler r, RecycleableObject prefab, LinkedListNode<RecycleableObject> node) {
        base.OnAdd(r, prefab, node);
        _animator = GetComponent<Animator>();
        if(!_animator) Debug.LogWarning("No particle system attached to recycleable particle");
    }
    public override void OnRecycled() {
        base.OnRecycled();
        // Layer 0, normalised time 0, so a reused instance always plays from the beginning.
        _animator.Play(animationName, 0, 0.0f);
        StartCoroutine(DelayedDeactivate());
    }
    public override void OnFree() {
        base.OnFree();
        _animator.StopPlayback();
        transform.parent = _recycler.parentTransform;
    }
    /// <summary>
    /// Polls every frame until layer 0 reports the named state, so the length it reads belongs to
    /// that state. It then waits that many seconds and frees the object.
    /// </summary>
    protected IEnumerator DelayedDeactivate() {
        float duration = 0;
        while(true) {
            AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
            if(info.IsName(animationName)) {
                duration = info.length;
                break;
            }
            yield return 0;
        }
        yield return new WaitForSeconds(duration);
        Free();
    }
}
