/*
 * Level-info popup shown before starting a level. Show fills the goal icons, title, score list,
 * background textures and weapon sprite, then opens the base popup with the close callback. Play
 * checks energy before it sets LevelConfig.levelId and calls the stored play callback. Each
 * instance draws with its own copy of the image material. Update feeds that copy a transform
 * matrix every frame, and the level's textures are set on it in Show.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class UILevelInfo : UIPopup
{
    public Text levelNameDisplay;
    public Image[] goalImages;
    public UIPurchaseScreen purchaseScreen;
    public UIEnergyPopup energyPopup;
    public TweenVisible backgroundDim;
    public UIScoreList scoreList;
    public GameObject inviteButton;
    public GameObject loginButton;
    public Image weaponImage;

    protected RectTransform _transform;
    protected Image _backgroundImage;
    protected Material _backgroundImageMaterial;

    protected LevelInfo _level;
    protected Action _playCallback;

    protected override void Awake()
    {
        base.Awake();

        _transform = GetComponent<RectTransform>();

        _backgroundImage = GetComponent<Image>();
        // Copying the material keeps the per-level textures and matrix from changing other images
        // that share the original. OnDestroy destroys the copy.
        _backgroundImageMaterial = Instantiate<Material>(_backgroundImage.material);
        _backgroundImage.material = _backgroundImageMaterial;

        // Keeps the invite and login buttons in step with GRFacebook sign-in changes while the
        // popup exists.
        GRFacebook.onLoggedIn += RefreshButtons;
        GRFacebook.onLoggedOut += RefreshButtons;
    }

    void OnDestroy()
    {
        GRFacebook.onLoggedIn -= RefreshButtons;
        GRFacebook.onLoggedOut -= RefreshButtons;
        Destroy(_backgroundImageMaterial);
    }

    void Update()
    {
        // For example, sizeDelta.y 400 at localScale.y 0.5 gives a scaled height of 200. The
        // matrix moves to the popup's x and its rect bottom and scales by 200 on x and y. Its
        // inverse goes to the shader as _VertexTransform.
        float scaledHeight = _transform.sizeDelta.y * _transform.localScale.y;
        Matrix4x4 shaderMatrix = Matrix4x4.TRS(new Vector3(_transform.position.x, _transform.rect.min.y, 0), Quaternion.identity, new Vector3(scaledHeight, scaledHeight, 1));

        _backgroundImageMaterial.SetMatrix("_VertexTransform", shaderMatrix.inverse);
    }

    public void Show(LevelInfo l, GoalImage[] goals, Action onPlayClicked, Action onCloseClicked, 
        bool dimBackground = false)
    {
        // Hides goal slots beyond the number of goals. With three slots and two goals, slot 2 is
        // turned off.
        for(int i = 0; i < goalImages.Length; i++)
        {
            if(i >= goals.Length)
            {
                goalImages[i].gameObject.SetActive(false);
                continue;
            }
            goalImages[i].gameObject.SetActive(true);

            goalImages[i].sprite = goals[i].sprite;
        }

        _level = l;
        // Shows the localized "DAY" text with a one-based number: index 0 reads "DAY 1".
        levelNameDisplay.text = Language.Get("DAY") + " " + (_level.index + 1);
        _playCallback = onPlayClicked;

        scoreList.SetLevel(_TEMP_Progress.levelsDirectory.levels[_level.index]);

        if(dimBackground)
        {
            backgroundDim.Show();
        }

        _backgroundImageMaterial.SetTexture("_BackgroundTex", l.backgroundTexture);
        _backgroundImageMaterial.SetTexture("_ParallaxTex", l.parallaxTexture);

        weaponImage.sprite = l.weaponSprite;

        RefreshButtons();

        Show(null, onCloseClicked);
    }

    public void Play()
    {
        if(_TEMP_Progress.energy.energyEmpty)
        {
            // Out of energy: opens the energy popup with a context string that depends on whether
            // the loaded scene is "game", and does not start the level.
            energyPopup.Show(false, Application.loadedLevelName == "game" ? "level_info_game" : "level_info_menu");
            return;
        }

        LevelConfig.levelId = _level.levelId;
        BackButtonRegister.instance.UnRegisterListener(this);

        // Both callbacks are cleared before the play callback runs, so a later close of this popup
        // cannot fire either of them again.
        Action callback = _playCallback;
        _playCallback = null;
        _closeCallback = null;
        if(callback != null)
        {
            callback();
        }
    }

    public void ShowPurchaseWindow(CollectablePowerup powerup)
    {
        purchaseScreen.Show(powerup, OnPurchaseItem);
    }

    public void InviteFriends()
    {
        SZ3Facebook.InviteFriendsDialogue("level_select");
    }

    protected void OnPurchaseItem(CollectablePowerup powerup)
    {
        
    }

    protected void RefreshButtons()
    {
        bool loggedIn = GRFacebook.loggedIn;
        inviteButton.SetActive(loggedIn);
        loginButton.SetActive(!loggedIn);
    }

    protected override  void ClosePopup(Action callback)
    {
        // Also drops the play callback and clears the score list before the base close, so a
        // reopened popup starts empty.
        backgroundDim.Hide();

        _playCallback = null;
        scoreList.ClearLevel();
        base.ClosePopup(callback);
    }

}
