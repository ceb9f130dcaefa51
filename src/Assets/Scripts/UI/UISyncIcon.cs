/*
 * Animates a sync icon with a pulsing scale and a steady spin, and hides it 15 seconds after each
 * Show.
 */
using UnityEngine;

public class UISyncIcon : TweenVisible
{
    public Transform syncSymbol;
    public Transform syncRotationSymbol;
    public float pulseRate = 1;
    public float rotationRate = 1;
    public Vector3 minSyncScale = Vector3.one;
    public Vector3 maxSyncScale = Vector3.one;

    protected float _timeOut = 0;

    private void Update()
    {
        // The timeout counts scaled deltaTime, while the animation below uses real time and keeps
        // moving when timeScale is zero; Hide runs once, when the count first drops to zero or
        // below.
        if(_timeOut > 0)
        {
            _timeOut -= Time.deltaTime;
            if(_timeOut <= 0)
            {
                Hide();
            }
        }

        // The phase is the fractional part of time × pulseRate, folded into a 0→1→0 triangle and
        // then eased in and out quadratically; phase 0.125 gives triangle 0.25 and eased value
        // 0.125.
        float pulse = Time.realtimeSinceStartup * pulseRate;
        pulse -= Mathf.Floor(pulse);
        if(pulse < 0.5f)
        {
            pulse = pulse * 2;
        }
        else
        {
            pulse = 1 - (pulse - 0.5f) * 2;
        }

        if(pulse < 0.5f)
        {
            pulse *= 2;
            pulse = pulse * pulse;
            pulse *= 0.5f;
        }
        else
        {
            pulse = 1 - pulse;
            pulse *= 2;
            pulse = pulse * pulse;
            pulse *= 0.5f;
            pulse = 1 - pulse;
        }
        syncSymbol.localScale = Vector3.Lerp(minSyncScale, maxSyncScale, pulse);

        float turn = Time.realtimeSinceStartup * rotationRate;
        turn -= Mathf.Floor(turn);
        // Lerping from 360 to 0 turns the symbol by decreasing angle, one full turn every 1 /
        // rotationRate seconds.
        syncRotationSymbol.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(360, 0, turn));
    }

    public override void Show(System.Action callback, float additionalDelay)
    {
        base.Show(callback, additionalDelay);
        _timeOut = 15;
    }
}
