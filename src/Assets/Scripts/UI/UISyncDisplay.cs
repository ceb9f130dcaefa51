/*
 * Keeps one persistent overlay that shows a sync spinner and background dim during login and
 * progress sync, and opens a conflict window when sync reports conflicting data. It reacts to
 * GRFacebook, GRCognito and _TEMP_Progress.progress events, re-activating its GameObject whenever
 * something must be shown. The GameObject is switched off only after the spinner has hidden and
 * the conflict window is closed, each side checking the other when it finishes.
 */
using UnityEngine;

public class UISyncDisplay : MonoBehaviour
{
    public static UISyncDisplay instance{ get; protected set; }

    public UIConflictWindow conflictWindow;
    public TweenVisible syncDisplay;
    public TweenVisible backgroundDim;

    private void Awake()
    {
        // A second copy destroys itself before Start can subscribe it, so only the first instance
        // survives scene loads.
        if(instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    private void Start()
    {
        GRFacebook.onInitialized += OnInitialized;
        GRFacebook.onLoginBegin += OnLoginBegin;
        GRFacebook.onLoggedIn += OnLoggedIn;
        GRFacebook.onLoggedInFailed += OnLoggedInFailed;
        GRFacebook.onLoggedInCancelled += OnLoggedInFailed;
        GRCognito.onRefreshCredsFailed += OnCredentialsFailed;

        // _TEMP_Progress.progress must already exist when Start runs, since its events are
        // subscribed here.
        _TEMP_Progress.progress.onSyncBegin += OnSyncBegin;
        _TEMP_Progress.progress.onSyncSuccess += OnSyncSuccess;
        _TEMP_Progress.progress.onSyncFailure += OnSyncEnd;
        _TEMP_Progress.progress.onSyncConflict += OnSyncConflict;
    }

    private void OnDestroy()
    {
        // A destroyed duplicate never subscribed and must not clear the live instance, so it stops
        // here.
        if(instance != this)
        {
            return;
        }
        instance = null;

        GRFacebook.onInitialized -= OnInitialized;
        GRFacebook.onLoginBegin -= OnLoginBegin;
        GRFacebook.onLoggedIn -= OnLoggedIn;
        GRFacebook.onLoggedInFailed -= OnLoggedInFailed;
        GRFacebook.onLoggedInCancelled -= OnLoggedInFailed;
        GRCognito.onRefreshCredsFailed -= OnCredentialsFailed;

        _TEMP_Progress.progress.onSyncBegin -= OnSyncBegin;
        _TEMP_Progress.progress.onSyncSuccess -= OnSyncSuccess;
        _TEMP_Progress.progress.onSyncFailure -= OnSyncEnd;
        _TEMP_Progress.progress.onSyncConflict -= OnSyncConflict;
    }

    protected void OnInitialized()
    {
        // If setup finishes without a login, the spinner and dim are taken down as on a failed
        // login.
        if(!GRFacebook.loggedIn)
        {
            OnLoggedInFailed();
        }
    }

    protected void OnLoginBegin()
    {
        gameObject.SetActive(true);
        syncDisplay.Show();
        backgroundDim.Show();
    }

    protected void OnLoggedIn()
    {
    }

    protected void OnLoggedInFailed()
    {
        backgroundDim.Hide();
        syncDisplay.Hide(OnSyncDisplayHidden);
    }

    protected void OnCredentialsFailed()
    {
        backgroundDim.Hide();
        syncDisplay.Hide(OnSyncDisplayHidden);
    }

    protected void OnSyncBegin()
    {
        // Unlike the login path, sync shows only the spinner, without the background dim.
        gameObject.SetActive(true);
        syncDisplay.visible = true;
    }

    protected void OnSyncSuccess(bool levelChanged)
    {
        Debug.Log("On Sync Success!");
        OnSyncEnd();
    }

    protected void OnSyncEnd()
    {
        backgroundDim.Hide();
        syncDisplay.Hide(OnSyncDisplayHidden);
    }

    protected void OnSyncConflict(SZ3ProgressData data)
    {
        gameObject.SetActive(true);
        // The conflicting data and the local progress go to the window, and the player's choice
        // returns through OnConflictResolved.
        conflictWindow.Show(data, _TEMP_Progress.progress, OnConflictResolved);
    }

    protected void OnSyncDisplayHidden()
    {
        // A conflict may still be open after the spinner hides; the object then stays active until
        // the conflict is resolved.
        if(!conflictWindow.visible)
        {
            gameObject.SetActive(false);
        }
    }

    protected void OnConflictResolved(bool keepLocal)
    {
        _TEMP_Progress.progress.ResolveSyncConflict(keepLocal);
        // Likewise, while the spinner is still showing, the object stays active until
        // OnSyncDisplayHidden runs.
        if(!syncDisplay.visible)
        {
            gameObject.SetActive(false);
        }
    }
}
