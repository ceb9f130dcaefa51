/*
 * Turns one level marker on the map into a button whose look follows the player's progress.
 * Initialize must be called first: it binds the level index, caches the Button and its default
 * sprite, and subscribes to progress and user events that OnDestroy releases. RefreshCurrentLevel
 * sorts the level into one of three cases. A level before the current one is clickable. A locked
 * level is not. The current level, when no gate is pending, gets a spiral marker. If the player
 * has not yet seen that level, the spiral comes only after an unlock chain: DelayedLevelUnlock,
 * UnlockLevel, UILevelButtonUnlock, OnUnlockLevel, OnDropMarker, DelayedShowMarker, CreateSpiral.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class UILevelButton : MonoBehaviour, IPointerClickHandler
{
    public Text text;
    public GameObject star0;
    public GameObject star1;
    public GameObject star2;
    public Sprite shadowlessSprite;
    public Transform spiralPrefab;
    public UILevelButtonUnlock unlockPrefab;

    protected Menu _manager;
    protected int _level;
    protected Transform _spiral;
    protected Button _button;
    /// <summary>
    /// Set only while an unlock effect is waiting to play. UnlockLevel clears it, so a second call
    /// does nothing.
    /// </summary>
    protected UILevelButtonUnlock _levelUnlock;
    protected Sprite _defaultSprite;
    /// <summary>
    /// Handle to the looping text bounce started in DelayedShowMarker, kept so it can be stopped
    /// when the level stops being current.
    /// </summary>
    protected GoKitLite.TweenReference _textBounceTween;
    protected Vector3 _defaultTextPosition;

    public void Initialize(Menu m, int l)
    {
        _manager = m;
        _level = l;
        _button = GetComponent<Button>();
        _defaultSprite = _button.image.sprite;

        // The label is one-based, so level index 0 shows "1".
        text.text = (_level+1).ToString();
        RefreshCurrentLevel();

        _TEMP_Progress.progress.onCurrentLevelChanged += RefreshCurrentLevel;
        SZ3Dynamo.onUserRefreshed += RefreshStars;

        // This is read after RefreshCurrentLevel has run. Only the spiral teardown uses it, and
        // that needs an existing spiral, so the order is harmless.
        _defaultTextPosition = text.transform.localPosition;
    }

    private void OnDestroy()
    {
        _TEMP_Progress.progress.onCurrentLevelChanged -= RefreshCurrentLevel;
        SZ3Dynamo.onUserRefreshed -= RefreshStars;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // This is the inverse of the interactable rule in RefreshCurrentLevel. Clicks are ignored
        // on levels after the current one, and on the current level while currentGateLevel is zero
        // or more.
        if(_level > _TEMP_Progress.progress.currentLevel ||
            (_level == _TEMP_Progress.progress.currentLevel &&
                _TEMP_Progress.progress.currentGateLevel >= 0))
        {
            return;
        }

        if(_manager == null)
        {
            return;
        }

        _manager.ShowLevelInfo(_TEMP_Progress.levelsDirectory.levels[_level]);
    }

    public void UnlockLevel()
    {
        if(_levelUnlock == null)
        {
            return;
        }

        _levelUnlock.Unlock(OnUnlockLevel);
        _levelUnlock = null;
    }

    protected void RefreshCurrentLevel()
    {
        // For example, with currentLevel 4 and currentGateLevel -1, levels 0 to 4 are
        // interactable. With currentGateLevel 2, only levels 0 to 3 are.
        bool interactable = _level < _TEMP_Progress.progress.currentLevel ||
            (_level == _TEMP_Progress.progress.currentLevel && 
            _TEMP_Progress.progress.currentGateLevel < 0);

        _button.interactable = interactable;

        text.gameObject.SetActive(interactable);

        // Undoes the current-level look once this button no longer qualifies, but only if a spiral
        // was actually created for it.
        if(_TEMP_Progress.progress.currentLevel != _level || _TEMP_Progress.progress.currentGateLevel >= 0)
        {
            if(_spiral != null)
            {
                transform.SetParent(_spiral.parent); //restore to UILevelLayout

                SpriteState spriteState = _button.spriteState;
                spriteState.highlightedSprite = _defaultSprite;
                _button.spriteState = spriteState;

                _button.image.sprite = _defaultSprite;
                Destroy(_spiral.gameObject);
                text.gameObject.SetActive(true);
                // Stops the bounce from DelayedShowMarker and puts back the text position it
                // shifted.
                _textBounceTween.stop(false);
                text.transform.localPosition = _defaultTextPosition;
            }
        }

        if (_TEMP_Progress.progress.currentLevel == _level &&
            _TEMP_Progress.progress.currentGateLevel < 0)
        {
            // lastSeenCurrentLevel equal to this level means the player already watched the
            // unlock, so the spiral appears at once. Otherwise the unlock effect is laid over the
            // button first.
            if(_TEMP_Progress.lastSeenCurrentLevel == _level)
            {
                CreateSpiral();
            }
            else
            {
                // The button is hidden (label off, image clear) while the unlock prefab sits at
                // the same spot under the same parent. OnUnlockLevel brings the image back.
                _levelUnlock = Instantiate<UILevelButtonUnlock>(unlockPrefab);
                _levelUnlock.transform.position = transform.position;
                _levelUnlock.transform.SetParent(transform.parent);
                _levelUnlock.transform.localScale = Vector3.one;
                text.gameObject.SetActive(false);
                _button.image.color = Color.clear;

                StartCoroutine(DelayedLevelUnlock());
            }

            // The current level uses shadowlessSprite for both the normal and highlighted states.
            // The spiral teardown restores _defaultSprite.
            SpriteState spriteState = _button.spriteState;
            spriteState.highlightedSprite = shadowlessSprite;
            _button.spriteState = spriteState;
            _button.image.sprite = shadowlessSprite;
        }

        RefreshStars();
    }

    protected void RefreshStars()
    {
        // Only levels before the current one count as started. For example, stars 2 turns on star0
        // and star1 and leaves star2 off, while the current or a later level shows none.
        bool started = _level < _TEMP_Progress.progress.currentLevel;
        int stars = _TEMP_Progress.levelsDirectory.levels[_level].stars;

        if(started)
        {
            star0.SetActive(stars >= 1);
            star1.SetActive(stars >= 2);
            star2.SetActive(stars >= 3);
        }
        else
        {
            star0.SetActive(false);
            star1.SetActive(false);
            star2.SetActive(false);
        }
    }

    protected void OnUnlockLevel()
    {
        // Makes the image visible again after it was cleared to transparent in
        // RefreshCurrentLevel.
        _button.image.color = new Color(1,1,1,1);
        Transform trans = transform;
        Vector3 local = trans.localPosition;
        // Jumps the button 2000 units up, then tweens it back to its saved local position over 0.3
        // seconds, so it appears to drop into place.
        trans.localPosition += new Vector3(0, 2000, 0);

        GoKitLite.instance.localPositionTo(trans, 0.3f, local, 0, GoKitLiteEasing.Quadratic.EaseOut).setCompletionHandler(OnDropMarker);

    }

    protected void OnDropMarker()
    {
        StartCoroutine(DelayedShowMarker());
    }

    /// <summary>
    /// Safe to call more than once: an existing spiral is kept.
    /// </summary>
    protected void CreateSpiral()
    {
        if(_spiral != null)
        {
            return;
        }

        _spiral = Instantiate<Transform>(spiralPrefab);
        _spiral.position = transform.position;//substitute for the button, since the button will go to the spiral
        _spiral.SetParent(transform.parent);
        _spiral.localScale = Vector3.one;

        // From here on the button's parent is the spiral. RefreshCurrentLevel reparents it to the
        // spiral's parent before destroying the spiral.
        transform.SetParent(_spiral); //move the button to the spiral
    }

    protected IEnumerator DelayedLevelUnlock()
    {
        int i = 0;
        // Five frames plus one second pass before UnlockLevel. The unlock effect's position was
        // copied from the button when it was created, so this gives the layout time to settle.
        while(i < 5) //wait a few frames
        {
            yield return null;
            i++;
        }

        yield return new WaitForSeconds(1.0f); //hacky, but allow time for the positions to be final

        UnlockLevel();
    }

    protected IEnumerator DelayedShowMarker()
    {
        yield return new WaitForSeconds(0.1f);

        text.gameObject.SetActive(true);
        Transform t = text.transform;
        Vector3 pos = t.localPosition;
        // Raises the label 40 units, then bounces it back to its rest position in a loop that
        // restarts every second.
        t.localPosition += new Vector3(0, 40, 0);

        _textBounceTween = GoKitLite.instance.localPositionTo(t, 1, pos, 0, GoKitLiteEasing.Bounce.EaseOut)
            .setLoopType(GoKitLite.LoopType.RestartFromBeginning).getReference();

        // Records that the player has now seen this level as current, so later refreshes take the
        // direct spiral path.
        _TEMP_Progress.OnSeenCurrentLevel();

        yield return new WaitForSeconds(0.1f);

        CreateSpiral();
    }
}
