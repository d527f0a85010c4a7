/*
 * Runs the home hangar scene. On start, it waits for the bundle manifest if needed, then spawns
 * the selected airplane right away when it is ready or is the start plane, or else requests its
 * download and retries spawning after each finished bundle request. It also wires top-bar,
 * options, news and store events to screen changes, shows the hangar screen, turns banner and menu
 * buttons on while enabled and off while disabled, offers a quit popup on unhandled clicks, and
 * draws two extra icon buttons with immediate-mode GUI.
 */
using UnityEngine;

public class HomeUIController : MonoBehaviour
{
    [SerializeField]
    private HangarCamera _hangarCamera;

    [SerializeField]
    private Transform _spawnPoint;

    [SerializeField]
    private AirplaneData _startPlane;

    [SerializeField]
    private AirplaneDownloadStatus _downloadStatus;
  


    private TopBarController _topbar;
    private ScreenController _screenController;




    /// <summary>
    /// The string argument is ignored. As an EventFinishedRequest handler, this runs after every
    /// finished bundle request and only spawns once the selected airplane is ready, then
    /// unsubscribes so it spawns only once.
    /// </summary>
    private void SpawnAirplane(string airplaneName)
    {
        if (App.User.SelectedAirplane != null && App.User.SelectedAirplane.AirplaneHangar != null)
        {
            if (App.User.SelectedAirplane.IsReady || App.User.SelectedAirplane == _startPlane)
            {
                GameObject obj = Instantiate(App.User.SelectedAirplane.AirplaneHangar, _spawnPoint.position, _spawnPoint.rotation) as GameObject;
                HangarAirplane airplane = obj.GetComponent<HangarAirplane>();
                // Camera zoom limits come from the spawned airplane's own HangarAirplane settings.
                _hangarCamera.DistanceMax = airplane.CameraDistanceMax;
                _hangarCamera.DistanceMin = airplane.CameraDistanceMin;
                App.Bundles.EventFinishedRequest -= SpawnAirplane;
            }
        }
    }

    private void OnBundlesManifestLoad()
    {
        CreatePlane();
        // Unsubscribes so the manifest event triggers a spawn only once.
        App.Bundles.EventManifestSet -= OnBundlesManifestLoad;
    }

    private void CreatePlane()
    {
        if (App.User.SelectedAirplane.IsReady || App.User.SelectedAirplane == _startPlane)
        {
            // Clearing the download status means no download is tracked when the airplane can be
            // spawned immediately.
            _downloadStatus.SelectedAirplane = null;
            SpawnAirplane(string.Empty);
        }
        else
        {
            // Subscribed before the request starts, so a request that finishes right away still
            // reaches SpawnAirplane.
            App.Bundles.EventFinishedRequest += SpawnAirplane;
            App.User.SelectedAirplane.Request();
            _downloadStatus.SelectedAirplane = App.User.SelectedAirplane;
        }
    }

    private void Start()
    {
        if (!App.Bundles.ManifestLoaded)
        {
            App.Bundles.EventManifestSet += OnBundlesManifestLoad;
        }
        else
        {
            CreatePlane();
        }

        _topbar = FindObjectOfType<TopBarController>();
        _topbar.EventMoreCoinsPressed += MoreCoinsPressed;

        _screenController = FindObjectOfType<ScreenController>();
        OptionsScreen optionscreen = _screenController.GetScreen<OptionsScreen>();
        optionscreen.EventBackPressed += BackPressedHide;
        optionscreen.EventRestorePurchasesPressed += RestorePurchases;
        _screenController.GetScreen<NewsScreen>().EventBackPressed += BackPressedHide;

        // Adicionando a loja de planos ao BackPressed
        _screenController.GetScreen<StoreBoxScreen>().EventBackPressed += BackPressed;

        // Music
        MusicContainer.PlayMusic();

        // Tutorial tips
        TipSystemManager.Enabled = App.User.Regions[0].Levels.GetCompletedCount() == 0;

        AutoShowPrizePopUp();

        TipSystemManager.ShowTip("TapToPlayAndroid", 0);
        _screenController.ShowScreen<HangarScreen>();
        // GameObject.Find returns only active objects, so the two buttons are hidden only if their
        // container is active at this point.
        GameObject androidcontainer = GameObject.Find("ContainerAndroid");
        androidcontainer.transform.Find("2BtnPackages").gameObject.SetActive(false);
        androidcontainer.transform.Find("2BtnAchievements").gameObject.SetActive(false);

    }

    private void OnDisable()
    {
        // App may no longer be valid when this is disabled, so the unsubscribe is skipped then.
        if (Framework.Singleton<App>.IsValid)
        {
            App.RemoteConfig.Changed -= OnRemoteConfigChanged;
        }
        if (!AMenu.ads_ctr)
            AMenu.mInstance.hideBanner();

        AMenu.showLotteryBtn = false;
        AMenu.showDailyBounsBtn = false;
    }

    private void OnRemoteConfigChanged()
    {
        UIRoot.Broadcast("OnRemoteConfigChanged");
    }

    private void MoreCoinsPressed()
    {
        StoreBoxScreen screen = _screenController.GetScreen<StoreBoxScreen>();
        // Ignored while the store is already showing, so repeated presses do not reopen it.
        if (!screen.IsActive())
        {
            _screenController.ShowScreen<StoreBoxScreen>();
            screen.ShowCoins();
            AMenu.mInstance.showStore();
        }
    }

    public void AirplaneSelect()
    {
        StoreBoxScreen screen = _screenController.ShowScreen<StoreBoxScreen>();
        screen.ShowPackages();
    }

    public void Options()
    {
        _screenController.ShowScreen<OptionsScreen>();
       AMenu.mInstance.showNativeInterstitial(6,1);
    }

    public void News()
    {
        _screenController.ShowScreen<NewsScreen>();
    }

    public void Achievements()
    {
        // An unauthenticated user is connected first, and the achievements UI opens only if
        // connecting succeeds.
        if (!Social.localUser.authenticated)
        {
             App.SocialConnect((bool r) =>
             {
                 if (r)
                     Social.ShowAchievementsUI();
             });
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    private void BackPressed()
    {
        _screenController.Back();
    }

    private void BackPressedHide()
    {
        _screenController.ShowScreen<HangarScreen>();
    }

    private void OnClick()
    {
        InfoPopupScreen screenInfo = _screenController.GetScreen<InfoPopupScreen>();
        // The quit flow runs only when no screen has claimed the top bar's back action and no info
        // popup is open.
        if (!_topbar.IsBackRegistered() && !screenInfo.IsActive())
        {

            if (AMenu.exit_ctr)
            {
                new AndroidJavaClass("com.ads.SDKManager").CallStatic("exit");
            }
            else
            {
                screenInfo.Show();
                screenInfo.Setup(
                    Localization.Get("PopupTitleQuit"),
                    Localization.Get("PopupQuit"),
                    InfoPopupScreen.PopupButtonQuit,
                    InfoPopupScreen.PopupButtonReturn
                        );
                // With this button order, Cancel is the quit choice and ends the game, while the
                // confirm button returns and detaches both handlers.
                screenInfo.EventCancelPressed += ExitGame;
                screenInfo.EventButtonPressed += ReturnGame;
            }


        }

    }

    private void ReturnGame()
    {
        InfoPopupScreen screenInfo = _screenController.GetScreen<InfoPopupScreen>();

        screenInfo.EventCancelPressed -= ExitGame;
        screenInfo.EventButtonPressed -= ReturnGame;
    }

    private void ExitGame()
    {
        AMenu.mInstance.showExit();
        Application.Quit();
    }
    private void RestorePurchases()
    {
        App.Store.RestorePurchases();
    }

    public bool AutoShowPrizePopUp()
    {
        return false;
        
    }

    private void DeclinedCoinsOffer()
    {
        _screenController.GetScreen<CoinsPopUp>().EventCancelled -= DeclinedCoinsOffer;
        // Invoke finds the method by name on this component and calls it 0.3 seconds later.
        Invoke("NoCoinstTip", 0.3f);
    }

    public void MissionSelect()
    {
        // Stops a pending spawn from firing after leaving the hangar.
        App.Bundles.EventFinishedRequest -= SpawnAirplane;
        // Until the first level is done, the player goes straight into it with the start plane
        // instead of mode select.
        if (App.User.Regions[0].Levels[0].IsCompleted)
        {
            App.GotoModeSelect(null);
        }
        else
        {
            MusicContainer.StopMusic();
            App.User.SelectedAirplane = _startPlane;
            App.User.Regions.SelectedLevel = App.User.Regions[0].Levels[0];
            App.PlayLevel(App.User.Regions.SelectedLevel);
        }

        AMenu.mInstance.showNativeInterstitial(6,0);
    }

    private void OnEnable()
    {
        App.RemoteConfig.Changed += OnRemoteConfigChanged;
        if (!AMenu.ads_ctr)
            AMenu.mInstance.showBanner(0, 1);

        AMenu.showLotteryBtn = true;        //show lottery or daily buns
        // The daily bonus button is shown only when the user is not checked in.
        AMenu.showDailyBounsBtn = !AMenu.mInstance.isCheckedIn();      
    }

    public void hideStoreBg()
    {
    }

    /// <summary>
    /// Redrawn every GUI pass; each icon appears only after its download is done, and its texture
    /// is taken from the download once and then reused.
    /// </summary>
    void OnGUI()
    {
        if (AMenu.BtnMoreWww.isDone)
        {
            if (AMenu.BtnMoreTexture == null)
            {
                AMenu.BtnMoreTexture = AMenu.BtnMoreWww.texture;
            }

            GUI.color = Color.white;

            // Positions scale with the screen: at 1920x1080 this icon sits at x 1728, y 540, 76.8
            // wide and about 97.5 tall.
            float iconX = Screen.width * 0.9f;
            float iconY = Screen.height * 0.50f;

            float iconWidth = Screen.width * 0.040f;
            float iconHeight = iconWidth * 1.27f;

            // The click result of this button is not used.
            GUI.Button(new Rect(iconX, iconY, iconWidth, iconHeight), AMenu.BtnMoreTexture, AMenu.Bg3DMsy);
        }

        if (AMenu.BtnKefuWww.isDone)
        {
            if (AMenu.BtnKefuTexture == null)
            {
                AMenu.BtnKefuTexture = AMenu.BtnKefuWww.texture;
            }

            GUI.color = Color.white;

            // Placed above the first icon at 35 percent of screen height and drawn square.
            float iconY = Screen.height * 0.35f;
            float iconX = Screen.width * 0.9f;

            float iconWidth = Screen.width * 0.040f;
            float iconHeight = iconWidth;

            if (GUI.Button(new Rect(iconX, iconY, iconWidth, iconHeight), AMenu.BtnKefuTexture, AMenu.Bg3DMsy))
            {
                AMenu.mInstance.showCustomerService();
            }
        }
    }

}
