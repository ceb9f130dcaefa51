/*
 * Startup script that, on a genuine build, sets the frame rate and shader LOD, initializes the
 * game's services in a fixed order and subscribes to their callbacks. Facebook initializing
 * without a logged-in user, a sync success or failure, or a failed credential refresh each lead to
 * LoadMenu. LoadMenu loads the menu scene after a delay, and OnDestroy removes the same
 * subscriptions.
 */
using UnityEngine;
using System.Collections;
using Amazon;

// This is the main script for this project
public class Initializer : MonoBehaviour
{
    public GameObject splashScreen;

    void Awake()
    {
        //Ignore any dev clients
        if (!Application.genuine)
        {
            // A non-genuine build skips all setup and subscriptions, so nothing here loads the
            // menu.
            return;
        }

		Application.targetFrameRate = SZ3QualitySettings.framerate;
		Shader.globalMaximumLOD = SZ3QualitySettings.shaderLOD;

        GameObject awsPrefab = new GameObject("AWSPrefab");
        UnityInitializer.AttachToGameObject(awsPrefab);
        GRFacebook.onInitialized += OnFacebookInitialized;
        GRCognito.Initialize();
        SZ3Analytics.Initialize();
        SZ3Dynamo.Initialize();
        InputManager.Initialize(InputManager.Mode.Touch);
        _TEMP_Progress.Initialize();
        GRAds.Initialize();
        SZ3Friends.Initialize();
        SZ3Facebook.Initialize();
        SZ3IAP.Initialize();
        SFXManager.Initialize();
        GoKitLite.init();
        LevelUpdater.Initialize();
        SZ3Achievements.Initialize();
        SZ3Ads.Initialize();

        // Just ignore it, don't care
        GRCognito.onRefreshCredsFailed += this.LoadMenu;
        _TEMP_Progress.progress.onSyncSuccess += OnSyncSuccess;
        _TEMP_Progress.progress.onSyncFailure += LoadMenu;
    }

    void Start()
    {
        UIPersistentElements.instance.SetTopBarVisible(false);
    }

    void OnDestroy()
    {
        GRFacebook.onInitialized -= OnFacebookInitialized;

        // Just ignore it, don't care
        GRCognito.onRefreshCredsFailed -= this.LoadMenu;
        _TEMP_Progress.progress.onSyncSuccess -= OnSyncSuccess;
        _TEMP_Progress.progress.onSyncFailure -= LoadMenu;
    }

    protected void OnFacebookInitialized()
    {
        // When logged in, loading the menu is left to the sync and credential callbacks.
        if (GRFacebook.loggedIn)
        {
            return;
        }
        LoadMenu();
    }

    protected void OnSyncSuccess(bool levelChanged)
    {
        Debug.Log("Sync Success Callback!");
        LoadMenu();
    }

    protected void LoadMenu()
    {
        DoLoadMenu();
    }

    protected void DoLoadMenu()
    {
        StartCoroutine(DoLoadLevel("menu"));
    }

    /// <summary>
    /// Waits 15 frames, then until SZ3Achievements finishes or 5 seconds pass, then 0.3 seconds
    /// more before loading the scene by name. If achievements finish 2 seconds in, the load comes
    /// about 2.3 seconds after the frame wait, and never later than about 5.3 seconds.
    /// </summary>
    protected IEnumerator DoLoadLevel(string level)
    {
        //allow extra awake calls to execute
        for (int i = 0; i < 15; i++)
        {
            yield return null;
        }
        
        //wait for Achievements in case it's still waiting on other stuff
        float timeOut = Time.time + 5f;
        while (SZ3Achievements.finishedInitialization == false && Time.time < timeOut)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);

        Application.LoadLevel(level);
    }
}
