/*
 * Adds up the points and the separate bonus that one goal receives while the counter is visible.
 * Each is shown as "+N" text that pops, and the goal icon pops too. While the counter is hidden,
 * points go straight on to the UIGoalImage. OnHidden hands the combined totals to the image in one
 * call, then resets the counter. Show clears the totals and hides both texts until the first
 * points arrive.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGoalImageCounter : TweenVisible {
	public Text count;
    public Text bonus;

	protected UIGoalImage _image;
	protected int _count;
	protected int _rawCount;
    protected int _bonus;
    protected int _rawBonus;

	protected System.Action _hiddenCallback;

    //Text Squish
    protected Transform _countTransform;
    protected Transform _bonusTransform;
    /// <summary>
    /// The timers count down from 0.2; while a timer is above zero, Update shrinks its text back
    /// toward the default scale.
    /// </summary>
    protected float _countScaleTimer;
    protected float _bonusScaleTimer;
    protected Vector3 _defaultCountScale;
    protected Vector3 _defaultBonusScale;

    void Update() {
        if (_countScaleTimer > 0) {
            // The pop size uses the running total, so larger totals pop harder. A total of 5
            // starts 0.5 above the default and eases back as the timer falls.
            float scale = _count * 0.1f;
            _countScaleTimer -= Time.deltaTime;
            _countTransform.localScale = Vector3.Lerp(_defaultCountScale, _defaultCountScale + new Vector3(scale, scale, scale), _countScaleTimer / 0.2f);
        }
        if (_bonusScaleTimer > 0) {
            float scale = _bonus * 0.1f;
            _bonusScaleTimer -= Time.deltaTime;
            _bonusTransform.localScale = Vector3.Lerp(_defaultBonusScale, _defaultBonusScale + new Vector3(scale, scale, scale), _bonusScaleTimer / 0.2f);
        }
    }

    public override void Show(System.Action callback, float additionalDelay) {
        _count = 0;
        _rawCount = 0;
        _bonus = 0;
        count.text = "+0";
        bonus.text = "Smash Kill +0";
        // Both texts stay hidden until the first points or bonus arrive.
        count.gameObject.SetActive(false);
        bonus.gameObject.SetActive(false);
        base.Show(callback, additionalDelay);
    }

	public void Initialize(UIGoalImage i, Color c) {
		_image = i;

		count.color = c;
        bonus.color = c;

        _countTransform = count.transform;
        _bonusTransform = bonus.transform;
        _defaultCountScale = _countTransform.localScale;
        _defaultBonusScale = _bonusTransform.localScale;

		// The counter starts hidden, so points collected before Show go directly to the image.
		visible = false;
	}
	
	public void OnCollectPoints(int points, int rawPoints) {
        SFXManager.PlaySound("point_tally");
		// While hidden there is nothing to add to, so the points are counted on the goal at once.
		if (!visible) {
			_image.OnCollectPoints(points, rawPoints);
			return;
		}
        // A total of zero means this is the first arrival since the last reset, so the text is
        // turned on here.
        if (_count == 0) {
            count.gameObject.SetActive(true);
        }
		_count += points;
		_rawCount += rawPoints;
		count.text = "+" + _count;

        float scale = _count * 0.1f;
        _countTransform.localScale = _defaultCountScale + new Vector3(scale, scale, scale);
        _countScaleTimer = 0.2f;

        // The image pops by the running total, not by this one arrival.
        _image.CollectPointScale(_count);
	}

    public void OnCollectBonus(int points, int rawPoints) {
        SFXManager.PlaySound("point_tally");
        if (!visible) {
            _image.OnCollectPoints(points, rawPoints);
            return;
        }
        if (_bonus == 0) {
            bonus.gameObject.SetActive(true);
        }
        _bonus += points;
        _rawBonus += rawPoints;
        bonus.text = "Smash Kill +" + _bonus;

        float scale = _bonus * 0.1f;
        _bonusTransform.localScale = _defaultBonusScale + new Vector3(scale, scale, scale);
        _bonusScaleTimer = 0.2f;

        _image.CollectPointScale(_bonus);
    }
	
	/// <summary>
	/// Invokes the callback at once, with no animation.
	/// </summary>
	public void Collect(System.Action callback) {
		if (callback != null) {
			callback();
		}
	}

	protected void OnHidden() {
		// The points and bonus are counted on the goal as one sum. The counter is then reset for
		// the next round.
		_image.OnCollectPoints(_count + _bonus, _rawCount + _rawBonus);
		_count = 0;
		_rawCount = 0;
        _bonus = 0;
        _rawBonus = 0;
		count.text = "+0";
        bonus.text = "Smash Kill +0";
		
		System.Action callback = _hiddenCallback;
		_hiddenCallback = null;
		if (callback != null) {
			callback();
		}
	}
}
