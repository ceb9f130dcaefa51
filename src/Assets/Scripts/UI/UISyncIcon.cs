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
        if(_timeOut > 0)
        {
            _timeOut -= Time.deltaTime;
            if(_timeOut <= 0)
            {
                Hide();
            }
        }

        float i = Time.realtimeSinceStartup * pulseRate;
        i -= Mathf.Floor(i);
        if(i < 0.5f)
        {
            i = i * 2;
        }
        else
        {
            i = 1 - (i - 0.5f) * 2;
        }

        if(i < 0.5f)
        {
            i *= 2;
            i = i * i;
            i *= 0.5f;
        }
        else
        {
            i = 1 - i;
            i *= 2;
            i = i * i;
            i *= 0.5f;
            i = 1 - i;
        }
        syncSymbol.localScale = Vector3.Lerp(minSyncScale, maxSyncScale, i);

        float ii = Time.realtimeSinceStartup * rotationRate;
        ii -= Mathf.Floor(ii);
        syncRotationSymbol.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(360, 0, ii));
    }

    public override void Show(System.Action callback, float additionalDelay)
    {
        base.Show(callback, additionalDelay);
        _timeOut = 15;
    }
}
