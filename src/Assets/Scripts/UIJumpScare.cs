/*
 * Runs an opt-in scare while the game says it is Halloween, with all state kept in PlayerPrefs.
 * Awake destroys the object outside that period and resets the prompt and mode flags once per
 * year. While fire is held, HoldingFire rolls once per hold whether to scare, then flickers an
 * overlay. ReleaseFire turns spooky mode off, pauses time and starts DoScare. DoScare times its
 * steps in real time and restores the time scale at the end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIJumpScare : MonoBehaviour {
    public const string showSpookyModePromptKey = "showSpookyModePrompt";
    public static bool showSpookyModePrompt {
        // The prompt flag defaults to 1, so the prompt shows until OnShowSpookyModePrompt writes
        // 0.
        get { return Holidays.isHalloween && PlayerPrefs.GetInt(showSpookyModePromptKey, 1) == 1; }
    }
    public static bool hasShownSpookyModePrompt {
        get { return PlayerPrefs.GetInt(showSpookyModePromptKey, 1) == 0; }
    }

    public const string spookyModeKey = "spookyMode";
    public static bool spookyMode {
        // Spooky mode is off by default, and it reads as off outside Halloween whatever is stored.
        get { return Holidays.isHalloween && PlayerPrefs.GetInt(spookyModeKey, 0) == 1; }
        set { PlayerPrefs.SetInt(spookyModeKey, value ? 1 : 0); }
    }

    public const string halloweenResetKey = "halloweenReset";

    public string imagePath;

    public GameObject flickerObject;
    public GameObject happyHalloweenObject;
    public Image scareImage;
    public AudioSource scream;
    public AudioSource partyHorn;

    public bool preparingScare { get; protected set; }

    protected bool _holdingFire;
    protected int _holdFrames;

    public static void OnShowSpookyModePrompt() {
        PlayerPrefs.SetInt(showSpookyModePromptKey, 0);
    }

    void Awake() {
        if (!Holidays.isHalloween) {
            Destroy(gameObject);
            return;
        }

        //Set a refresh for halloween
        if (PlayerPrefs.GetInt(halloweenResetKey, 0) != DateTime.UtcNow.Year) {
            PlayerPrefs.SetInt(halloweenResetKey, DateTime.UtcNow.Year);
            PlayerPrefs.SetInt(showSpookyModePromptKey, 1);
            PlayerPrefs.SetInt(spookyModeKey, 0);
        }

        flickerObject.SetActive(false);
        scareImage.gameObject.SetActive(false);
        happyHalloweenObject.SetActive(false);

        // The sprite comes from Resources at runtime, under the path set in the inspector.
        scareImage.sprite = Resources.Load<Sprite>(imagePath);
    }

    public void HoldingFire(int shotsRemaining) {
        // The roll happens only on the first call of each hold. Random.Range with ints leaves out
        // the maximum, so with 4 shots left the chance is 1 in 4.
        if (!_holdingFire) {
            _holdingFire = true;
            preparingScare = spookyMode && UnityEngine.Random.Range(0, shotsRemaining) == 0;
            _holdFrames = 0;
        }

        if (!preparingScare) {
            return;
        }

        // The flicker switches between on for 1 to 4 frames and off for 20 to 59 frames, counted
        // in calls to this method.
        if (_holdFrames > 0) {
            _holdFrames--;
        }
        else if (flickerObject.activeSelf) {
            flickerObject.SetActive(false);
            _holdFrames = UnityEngine.Random.Range(20, 60);
        }
        else {
            flickerObject.SetActive(true);
            _holdFrames = UnityEngine.Random.Range(1, 5);
        }
    }

    public void ReleaseFire() {
        _holdingFire = false;
        if (!preparingScare) {
            return;
        }
        preparingScare = false;

        // Spooky mode turns off, so each opt-in gives at most one scare.
        spookyMode = false;

        // Time is frozen during the scare. The coroutine uses realtimeSinceStartup, because scaled
        // waits would stall at a time scale of 0.
        Time.timeScale = 0;

        StartCoroutine(DoScare());
    }

    protected IEnumerator DoScare() {
        //Scare Sequence
        flickerObject.SetActive(true);
        scareImage.gameObject.SetActive(true);
        scream.Play();
        Transform scareImageTransform = scareImage.transform;
        Vector3 position = scareImageTransform.position;

        float finishTime = Time.realtimeSinceStartup + 0.75f;
        while (Time.realtimeSinceStartup < finishTime) {
            // The image shakes by whole offsets from −10 to 9 around its start position each
            // frame.
            scareImageTransform.position = position + new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), 0);
            yield return null;
        }
        scareImage.gameObject.SetActive(false);

        finishTime = Time.realtimeSinceStartup + 0.75f;
        while (Time.realtimeSinceStartup < finishTime) {
            yield return null;
        }

        happyHalloweenObject.SetActive(true);
        partyHorn.Play();
        finishTime = Time.realtimeSinceStartup + 4.0f;
        while (Time.realtimeSinceStartup < finishTime) {
            yield return null;
        }

        // After 0.75 s of shake, 0.75 s of flicker and 4 s of message, the overlays turn off and
        // normal time resumes.
        flickerObject.SetActive(false);
        happyHalloweenObject.SetActive(false);

        Time.timeScale = 1;
    }
}
