/*
 * Animates a star progress bar from a completion value and lights three stars as the bar passes
 * each third. Initialize stores the two- and three-star thresholds, UpdateCompletion stores the
 * current completion, and LateUpdate maps it onto the bar each frame and lights a star once both
 * the bar's fill and the real completion reach its mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarDisplay : TweenVisible
{
    public Image imageBar;
    public UIStar star_0;
    public UIStar star_1;
    public UIStar star_2;
    public Vector3 starPosition
    {
        // Returns the position of the next star still to earn, or of the last star once the second
        // or third is lit.
        get
        {
            if(star_2.activated || star_1.activated)
            {
                return star_2.transform.position;
            }
            else if(star_0.activated)
            {
                return star_1.transform.position;
            }
            else
            {
                return star_0.transform.position;
            }
        }
    }

    protected UIProgressBar _progressBar;
    protected float _twoStarPercent;
    protected float _threeStarPercent;
    protected float _completion;

    protected override void Awake()
    {
        base.Awake();
        _progressBar = new UIProgressBar(imageBar, 0.25f);
    }

    private void LateUpdate()
    {
        // Completion 1 earns the first star, and each threshold range fills one third of the bar;
        // with thresholds 1.5 and 2, completion 1.25 gives 0.33 + 0.25 / 0.5 × 0.33 = 0.495. The
        // divisions rely on 1 < twoStarPercent < threeStarPercent.
        if(_completion < 1)
        {
            _progressBar.currentValue = _completion * 0.33f;
        }
        else if(_completion < _twoStarPercent)
        {
            _progressBar.currentValue = 0.33f + (_completion - 1) / (_twoStarPercent - 1) * 0.33f;
        }
        else
        {
            _progressBar.currentValue = 0.66f + (_completion - _twoStarPercent) / (_threeStarPercent - _twoStarPercent) * 0.34f;
        }
        _progressBar.Update();

        // Each star also waits for the bar's fillValue, so it lights as the bar reaches it; stars
        // are never switched off here.
        if(_progressBar.fillValue >= 0.33f && _completion >= 1 && !star_0.activated)
        {
            star_0.activated = true;
        }

        if(_progressBar.fillValue >= 0.66f && _completion >= _twoStarPercent && !star_1.activated)
        {
            star_1.activated = true;
        }

        if(_progressBar.full && _completion >= _threeStarPercent && !star_2.activated)
        {
            star_2.activated = true;
        }
    }

    public void Initialize(float twoStarPercent, float threeStarPercent)
    {
        _twoStarPercent = twoStarPercent;
        _threeStarPercent = threeStarPercent;
    }

    public void UpdateCompletion(float completion)
    {
        _completion = completion;
    }
}
