/*
 * Shows one level goal as an icon with a count or a check mark, and animates points flying into
 * it. Initialize binds an IGoal and the star and point UI. CollectPoints sends a point display
 * toward the icon, or toward the stars when this view is hidden. Each arrival calls
 * OnCollectPoints, which counts the points on the goal, plays a sound, pops the icon and refreshes
 * the label. FadeIn and FadeOut share one tween reference, so starting either one stops the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGoalImage : TweenVisible {
    public Text goalText;
	public Image image;
    public Image colorBar;
	public Image checkMark;
	public CanvasGroup fadeGroup;

	/// <summary>
	/// Null until Initialize runs; Refresh and OnCollectPoints do nothing while it is unset.
	/// </summary>
	protected IGoal _goal;
	protected System.Action _onCollectPoints;
	protected UIStarDisplay _stars;
    protected UIPointManager _points;
    protected float _startingAlpha;

	protected GoKitLite.TweenReference _tweenReference;
	
	protected System.Action _collectCallback;

    //Image Squish
    protected Transform _imageTransform;
    /// <summary>
    /// Seconds left in the icon pop, counted down from 0.2 to 0 by Update.
    /// </summary>
    protected float _imageScaleCounter;
    protected Vector3 _defaultImageScale;
    protected Vector3 _targetImageScale;

    void Update()
    {
        // The lerp factor falls from 1 to 0, so the icon eases from the enlarged scale back to its
        // default. For example, 0.1 s left gives 0.1 / 0.2 = 0.5, halfway between the two.
        if (_imageScaleCounter > 0)
        {
            _imageScaleCounter -= Time.deltaTime;
            _imageTransform.localScale = Vector3.Lerp(_defaultImageScale, _targetImageScale, _imageScaleCounter / 0.2f);
        }
    }
    
	public void Initialize(IGoal g, UIStarDisplay stars, UIPointManager points, System.Action collectPointsCallback) {
		_goal = g;
        // The goal keeps a reference back to this view.
        _goal.SetDisplay(this);
		_stars = stars;
        _points = points;

		image.sprite = g.sprite;
        if(colorBar != null) {
            colorBar.color = g.color;
        }

		// The check mark starts fully transparent; Refresh makes it opaque once the goal is met.
		checkMark.color = new Color(1, 1, 1, 0);

		_onCollectPoints = collectPointsCallback;
        Refresh();

        _imageTransform = image.transform;
        // The default scale is read after Refresh, and Refresh does not touch the transform.
        // CollectPointScale and Update rely on this value being set.
        _defaultImageScale = _imageTransform.localScale;
    }
	
	public void ShowCounter() {
	}
	
	public void CollectCounter(System.Action callback) {
		// DoCollectCounter runs straight away, so the callback fires before this method returns.
		_collectCallback = callback;
		DoCollectCounter();
	}
	
	public void CollectPoints(UIPointDisplay d, int points, int multiplier) {
        // While this view is hidden, the points fly to the star display instead of the icon. They
        // still land in OnCollectPoints.
        if (!visible) {
            d.MoveToTarget(_stars.starPosition, points, multiplier, _points.pointSplatter, OnCollectPoints);
            return;
        }
		d.MoveToTarget(image.transform.position, points, multiplier, _points.pointSplatter, OnCollectPoints);
	}

	/// <summary>
	/// Same as the overload above, but uses the display's Show with a colour instead of
	/// MoveToTarget.
	/// </summary>
	public void CollectPoints(UIPointDisplay d, int points, int multiplier, Color c) {
        if (!visible) {
            d.Show(points, multiplier, c, _stars.starPosition, _points.pointSplatter, OnCollectPoints);
            return;
        }
        d.Show(points, multiplier, c, image.transform.position, _points.pointSplatter, OnCollectPoints);
	}
	
	public void Refresh() {
		if (_goal == null) {
			return;
		}

		// A met goal hides the count text by making it transparent and shows the check mark.
		if (_goal.count >= _goal.amountNeeded) {
            goalText.color = new Color(1, 1, 1, 0);
            checkMark.color = new Color(1, 1, 1, 1);
		}
		else {
			goalText.text = _goal.count + "/" + _goal.amountNeeded;
            // The text is only made opaque again if it was hidden, so a goal that drops back below
            // its target gets its count back.
            if (goalText.color.a == 0) {
                goalText.color = new Color(1, 1, 1, 1);
                checkMark.color = new Color(1, 1, 1, 0);
            }
		}
	}

	public void FadeIn() {
		// Any running fade stops first, so the new tween starts from the alpha the old one left.
		_tweenReference.stop(false);

		_startingAlpha = fadeGroup.alpha;
		_tweenReference = GoKitLite.instance.customAction(transform, 0.2f, DoFadeIn, 0.0f, GoKitLiteEasing.Quadratic.EaseOut).getReference();
	}

	/// <summary>
	/// Fading out stops at 0.25 alpha, so the goal stays faintly visible.
	/// </summary>
	public void FadeOut() {
		_tweenReference.stop(false);
		
		_startingAlpha = fadeGroup.alpha;
		_tweenReference = GoKitLite.instance.customAction(transform, 0.2f, DoFadeOut, 0.0f, GoKitLiteEasing.Quadratic.EaseIn).getReference();
	}
	
	public void OnCollectPoints(int points, int rawPoints) {
		if (_goal == null) {
			return;
		}
		// Completion is read before counting, so the completion sound plays only on the call that
		// makes the goal complete.
		bool completeLast = _goal.complete;
		_goal.CountPoints(points, rawPoints);
		if (!completeLast && _goal.complete) {
			//Complete SFX
			SFXManager.PlaySound("point_complete");
		}
		else {
			//PointTally SFX
			SFXManager.PlaySound("point_tally");
		}

        CollectPointScale(points);

		if (_onCollectPoints != null) {
			_onCollectPoints();
		}
		
		Refresh();
	}

    public void CollectPointScale(int points) {
        // The pop size grows with the points: 3 points gives 0.1 × 3 = 0.3 added to each axis. The
        // icon jumps to that size at once, then Update eases it back over 0.2 s.
        _imageScaleCounter = 0.2f;

        float scale = 0.1f * points;
        _targetImageScale = _defaultImageScale + new Vector3(scale, scale, scale);
        _imageTransform.localScale = _targetImageScale;
    }
	
	protected void DoFadeIn(Transform trans, float t) {
		fadeGroup.alpha = Mathf.Lerp(_startingAlpha, 1, t);
	}
	
	protected void DoFadeOut(Transform trans, float t) {
		fadeGroup.alpha = Mathf.Lerp(_startingAlpha, 0.25f, t);
	}
	
	protected void DoCollectCounter() {
		// The callback is cleared before it runs, so a callback that starts a new collection keeps
		// its own callback.
		System.Action callback = _collectCallback;
		_collectCallback = null;
		if (callback != null) {
			callback();
		}
	}
}
