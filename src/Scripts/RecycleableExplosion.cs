/*
 * Extends the pooled animation with a shockwave renderer whose texture offset slides over 0.2
 * seconds each time the object is reused.
 */
using System.Collections.Generic;
using GoKitLiteEasing;
using UnityEngine;

public class RecycleableExplosion : RecycleableAnimation {
    public Renderer shockwave;

    protected Material _material;

    public override void OnAdd(ObjectRecycler r, RecycleableObject prefab, LinkedListNode<RecycleableObject> node) {
        base.OnAdd(r, prefab, node);
        // Renderer.material returns a material unique to this renderer, so offset changes do not
        // touch other explosions sharing the asset.
        _material = shockwave.material;
    }

    public override void OnRecycled() {
        base.OnRecycled();
        // The offset is reset first so each reuse starts the slide from zero.
        _material.mainTextureOffset = new Vector2(0,0);
        GoKitLite.instance.customAction(_transform, 0.2f, DoShockwave, 0, Cubic.EaseOut, false);
    }

    protected void DoShockwave(Transform trans, float t) {
        // Moves the texture down by the eased progress, reaching -1 at the end.
        _material.mainTextureOffset = new Vector2(0, -t);
    }
}
