/*
 * Plays a one-shot unlock effect and then removes itself. Unlock stores the finish callback,
 * tweens the blocker image bigger and transparent, and starts the explosion animator state.
 * DelayedDeactivate then waits for that state's length, calls the callback and destroys this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UILevelButtonUnlock : MonoBehaviour
{
    public Image blocker;
    public Animator explosion;
    public string animationName;

    protected Action _finishCallback;

    public void Unlock(Action onFinish)
    {
        _finishCallback = onFinish;
        GoKitLite.instance.customAction(blocker.transform, 0.2f, DoScale, 0, GoKitLiteEasing.Quadratic.EaseOut);

        explosion.gameObject.SetActive(true);
        // Starts animationName on layer 0 from normalized time 0, so it replays from the
        // beginning.
        explosion.Play(animationName, 0, 0);

        StartCoroutine(DelayedDeactivate());
    }

    protected void DoScale(Transform trans, float t)
    {
        // Progress t from 0 to 1 scales the blocker from 1 to 2 and fades it from opaque to clear.
        // At t = 0.5 that gives scale 1.5 and alpha 0.5.
        float x = Mathf.Lerp(1, 2, t);
        trans.localScale = new Vector3(x, x, x);
        blocker.color = new Color(1, 1, 1, 1 - t);
    }

    protected IEnumerator DelayedDeactivate()
    {
        float duration = 0;
        while(true)
        {

            // The animator may not report the new state on the same frame Play was called, so this
            // polls each frame until layer 0 is in animationName and then reads its length.
            AnimatorStateInfo info = explosion.GetCurrentAnimatorStateInfo(0);

            if(info.IsName(animationName))
            {
                duration = info.length;
                break;
            }
            yield return 0;
        }
        yield return new WaitForSeconds(duration);
        if(_finishCallback != null)
        {
            _finishCallback();
        }

        // Destroying the effect only after the callback lets the caller run its follow-up while
        // the effect is still present.
        Destroy(gameObject);
    }
}
