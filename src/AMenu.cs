/*
 * Connects the game to Android Java classes, through Unity's AndroidJavaClass, for ads, payments,
 * check-in, lottery and store screens, and applies what they report back to the player's save.
 * CreateInstance builds one persistent AMenu object and sets ads_ctr from a number returned by a
 * Java call. When ads_ctr is false, it requests a banner before calling patchOrder. The Java side
 * reports results through public methods such as onPaySuccess, onAdReward and giveReward, which
 * change App.User and then call App.SaveGame. OnGUI draws image buttons whose textures come from
 * static WWW requests to StreamingAssets. The file also declares small enums and delegates in
 * other namespaces.
 */
using System;


using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,

        /// <summary>
        /// Takes the value 0 implicitly, because it follows Reverse = -1.
        /// </summary>
        Toggle,

        Forward = 1
    }

    public enum DisableCondition
    {
        DisableAfterReverse = -1,

        DoNotDisable,

        /// <summary>
        /// Takes the value 1, following the implicit 0 of DoNotDisable.
        /// </summary>
        DisableAfterForward
    }

    public enum EnableCondition
    {
        DoNothing,

        EnableThenPlay
    }
}

namespace ChartboostSDK
{
    /// <summary>
    /// Chartboost Unity SDK internal mirror copies of native iOS/Android enums.
    /// </summary>
    public enum CBClickError
    {
        UriInvalid = 0,
        /// <summary>
        /// These members take 1, 2 and 3 in order after UriInvalid = 0.
        /// </summary>
        UriUnrecognized,
        AgeGateFailure,
        Internal
    }

    public enum CBLevelType
    {
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5
    }

    public enum CBStatusBarBehavior
    {
        Ignore = 0,
        RespectButtons = 1,
        Respect = 2
    }
}
namespace GooglePlayGames.BasicApi {
    public enum DataSource {
        ReadCacheOrNetwork, 
        ReadNetworkOnly,
    }

    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
namespace GooglePlayGames.BasicApi.Events {
    public enum EventVisibility {
        Hidden = 1, 
        Revealed = 2,
    }

    public interface IEventsClient {
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus, System.Collections.Generic.List<IEvent>> callback);
        void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
namespace GooglePlayGames.BasicApi.Multiplayer {
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
namespace GooglePlayGames {
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
public class AMenu : MonoBehaviour
{
    /// <summary>
    /// Only CreateInstance assigns this, and its null check keeps it to a single instance.
    /// </summary>
    public static AMenu mInstance;
    public static bool mRayDebug;
    /// <summary>
    /// CreateInstance sets this to true only when the Java getNumber call returns 0. While it is
    /// false, a banner is requested at startup.
    /// </summary>
    public static bool ads_ctr;
    public static bool exit_ctr;
    public static bool off_ctr;
    public static bool iap_ctr;
    public static bool hide_something_ctr;

    public static LevelController levelController;

    /// <summary>
    /// Static initializers start these loads when the class is first used. OnGUI polls isDone
    /// before it reads a texture.
    /// </summary>
    public static WWW BtnLotteryWww = new WWW(Application.streamingAssetsPath + "/" + "lottery.png");
    public static WWW BtnDailyBounsWww = new WWW(Application.streamingAssetsPath + "/" + "checkin.png");
    public static Texture2D BtnLotteryTexture;
    public static Texture2D BtnDailyBounsTexture;

    /// <summary>
    /// OnGUI reads these flags every frame, and hideDailyBounsIcon clears the daily bonus flag.
    /// </summary>
    public static bool showLotteryBtn = false;
    public static bool showDailyBounsBtn = true;

    /// <summary>
    /// A default-constructed GUIStyle shared by both OnGUI buttons.
    /// </summary>
    public static GUIStyle Bg3DMsy = new GUIStyle();

    public static WWW BtnMoreWww = new WWW(Application.streamingAssetsPath + "/" + "cadpa16.png");
    public static Texture2D BtnMoreTexture;

    public static WWW BtnKefuWww = new WWW(Application.streamingAssetsPath + "/" + "kefu.png");
    public static Texture2D BtnKefuTexture;



    public static void CreateInstance()
    {
        // Returning early makes repeated calls harmless, including the ones made by the
        // debugRaycast setter.
        if (mInstance != null)
            return;
        GameObject t = new GameObject("AMenu");
        mInstance = t.AddComponent<AMenu>();
        // Keeps the object across scene loads so that mInstance stays valid.
        DontDestroyOnLoad(t);
       
        int number;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.lanvaVia.decode"))
        {
            number = jc.CallStatic<int>("getNumber");
        }
        // Example: getNumber returns 0, so ads_ctr is true and no banner is requested. Any other
        // value sets it to false, and showBanner(0, 1) follows.
        if (number == 0)
        {
            ads_ctr = true;
        }
        else
        {
            ads_ctr = false;
        }
        exit_ctr = false;
        iap_ctr = true;

        if (!ads_ctr)
        {
            mInstance.showBanner(0, 1);
        }
        mInstance.patchOrder();
    }

    /// <summary>
    /// Writes the text to the Unity log and to the Android log at error level under the tag "hawk".
    /// </summary>
    public static void LogString(string text)
    {
        Debug.Log(text);

        using (AndroidJavaClass jc = new AndroidJavaClass("android.util.Log"))
        {
            // CallStatic<int> matches the int that Log.e returns; the value is discarded.
            jc.CallStatic<int>("e", "hawk", text);
        }
    }

    public void showExit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.SDKManager"))
        {
            jc.CallStatic("exit");
        }
    }

    /// <summary>
    /// Shows a toast built from getHint's text, then runs independent id checks. An unknown id
    /// grants nothing but still saves.
    /// </summary>
    public void onRewardSuccess(string itemId)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.SDKManager"))
        {
            jc.CallStatic("showToast", "获得" + getHint(itemId));
        }

        // Besides unlocking, refreshes the selection list and hides the free-coins widget when
        // they exist, and stores a PlayerPrefs flag under the same id.
        if ("unlock.all.aircraft".Equals(itemId))
        {
            App.User.UnlockAllAirplanes();

            var selectionController = FindObjectOfType<AirplaneSelectUIController>();
            if (selectionController != null)
                selectionController.RefreshItems();

            var freeCoinsController = FindObjectOfType<WidgetFreeCoins>();
            if (freeCoinsController != null)
                freeCoinsController.Visible = false;

            PlayerPrefs.SetInt("unlock.all.aircraft", 1);
        }
        // Each Coins_N id adds a fixed amount; for example, Coins_3 adds 100000 to SoftCurrency.
        if ("Coins_1".Equals(itemId))
        {
            App.User.SoftCurrency += 10000;
        }
        if ("Coins_2".Equals(itemId))
        {
            App.User.SoftCurrency += 30000;
        }
        if ("Coins_3".Equals(itemId))
        {
            App.User.SoftCurrency += 100000;
        }
        if ("Coins_4".Equals(itemId))
        {
            App.User.SoftCurrency += 300000;
        }
        if ("Coins_5".Equals(itemId))
        {
            App.User.SoftCurrency += 1500000;
        }
        if ("Coins_6".Equals(itemId))
        {
            App.User.SoftCurrency += 5000000;
        }

        App.SaveGame();
    }

    /// <summary>
    /// A successful payment uses the same grant path as a reward.
    /// </summary>
    public void onPaySuccess(string itemId)
    {
        onRewardSuccess(itemId);
    }
    public void onPayFailed(string itemId)
    {
    }
    public void onPayCancelled(string itemId)
    {
    }
    /// <summary>
    /// strParams must hold at least three comma-separated parts. A part that fails to parse becomes
    /// 0, because TryParse overwrites the -1 default.
    /// </summary>
    public void onAdReward(string strParams)
    {
        string[] strParts = strParams.Split(',');
        int adfrom = -1;
        int adindex = -1;
        int adevent = -1;

        int.TryParse(strParts[0], out adfrom);
        int.TryParse(strParts[1], out adindex);
        int.TryParse(strParts[2], out adevent);

        // Example: "1,21,0" raises EventRetryMission and "1,21,1" raises EventRestartMission;
        // every other combination does nothing. levelController must already be assigned.
        if (adfrom == 1 && adindex == 21 && adevent == 0)
        {
            if (levelController._missionFailScreen.EventRetryMission != null)
            {
                levelController._missionFailScreen.EventRetryMission();
            }
        }
        if (adfrom == 1 && adindex == 21 && adevent == 1)
        {
            if (levelController._missionFailScreen.EventRestartMission != null)
            {
                levelController._missionFailScreen.EventRestartMission();
            }
        }
    }

    /// <summary>
    /// Passes adfrom and adindex unchanged to the Java ad call; the next few show methods follow
    /// the same pattern.
    /// </summary>
    public void showVideo(int adfrom, int adindex)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.AdManger"))
        {
            jc.CallStatic("showVideoAd", adfrom, adindex);
        }
    }

    public void showInterstitial(int adfrom, int adindex)
    {

        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.AdManger"))
        {
            jc.CallStatic("showIAd", adfrom, adindex);
        }
    }

    public void showBanner(int arg0, int arg1)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.AdManger"))
        {
            jc.CallStatic("initBanner", arg0, arg1);
        }
    }

    /// <summary>
    /// Setting true while playing also creates the instance; setting false only stores the flag.
    /// </summary>
    public static bool debugRaycast
    {
        get { return mRayDebug; }
        set
        {
            mRayDebug = value;
            if (value && Application.isPlaying)
            {
                CreateInstance();
            }
        }
    }

    /// <summary>
    /// The payment request carries the price from getPrice and the label from getHint for the same
    /// id.
    /// </summary>
    public void showDialogPay(string itemId)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.SDKManager"))
        {
            jc.CallStatic("pay", itemId, getPrice(itemId), getHint(itemId));
        }
    }

    /// <summary>
    /// Returns 20 for the unlock-all id and 6 for every other id, unknown ones included.
    /// </summary>
    public int getPrice(string itemId)
    {
        if ("unlock.all.aircraft".Equals(itemId))
        {
            return 20;
        }
        return 6;
    }

    public string getHint(string itemId)
    {
        if ("unlock.all.aircraft".Equals(itemId))
        {
            return "全部飞机";
        }
        if ("Coins_1".Equals(itemId))
        {
            return "1万金币";
        }
        if ("Coins_2".Equals(itemId))
        {
            return "3万金币";
        }
        if ("Coins_3".Equals(itemId))
        {
            return "10万金币";
        }
        if ("Coins_4".Equals(itemId))
        {
            return "30万金币";
        }
        if ("Coins_5".Equals(itemId))
        {
            return "150万金币";
        }
        if ("Coins_6".Equals(itemId))
        {
            return "500万金币";
        }
        // For an unknown id the toast in onRewardSuccess shows only its prefix.
        return "";
    }

    public void hideBanner()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.AdManger"))
        {
            jc.CallStatic("hideBanner");
        }
    }

    /// <summary>
    /// Removes both dialog handlers first, so a later showIAPDialog call does not stack duplicates.
    /// It then opens the unlock-all payment.
    /// </summary>
    public void showPay()
    {
        Unregister();
        mInstance.showDialogPay("unlock.all.aircraft");
    }

    /// <summary>
    /// Subscribes on every call. Both buttons lead to Unregister, which drops the handlers again.
    /// </summary>
    public void showIAPDialog(string msg)
    {
        var dialog = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();
        dialog.Show();
        dialog.Setup("提示", msg, "取消", "购买");

        dialog.EventButtonPressed += showPay;
        dialog.EventCancelPressed += Unregister;
    }

    private void Unregister()
    {
        var dialog = FindObjectOfType<ScreenController>().GetScreen<InfoPopupScreen>();

        dialog.EventButtonPressed -= showPay;
        dialog.EventCancelPressed -= Unregister;
    }

    public void showNativeInterstitial(int adfrom, int adindex)
    {

        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.AdManger"))
        {
            jc.CallStatic("showNIAd", adfrom, adindex);
        }
    }

    public bool canShow(int adfrom)
    {
        bool b;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.AdManger"))
        {
            b = jc.CallStatic<bool>("canShow", adfrom);
        }
        return b;
    }

    public void patchOrder()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.SDKManager"))
        {
            jc.CallStatic("patchOrder");
        }
    }

    public void showDailyBouns()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.addons.AddonsManager"))
        {
            jc.CallStatic("showDailyBouns");
        }
    }

    public void showLottery()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.addons.AddonsManager"))
        {
            jc.CallStatic("showLottery");
        }
    }

    public void showStore()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.addons.AddonsManager"))
        {
            jc.CallStatic("showStore");
        }
    }

    /// <summary>
    /// Expects "Kind,Value". For example, "Coins,500" adds 500, "Airplane,x" unlocks airplane x,
    /// and any other kind only saves. An unparsable amount adds 0.
    /// </summary>
    public void giveReward(string strParams)
    {
        string[] strParts = strParams.Split(',');

        if (strParts[0].Equals("Coins"))
        {
            int amount = 0;
            int.TryParse(strParts[1], out amount);
            App.User.SoftCurrency += amount;
        }

        if (strParts[0].Equals("Airplane"))
        {
            App.User.UnlockAirplane(strParts[1]);
        }

        App.SaveGame();
    }


    /// <summary>
    /// Runs every GUI pass. Each button appears once its download is done and its flag is set, and
    /// the texture is cached on first use.
    /// </summary>
    void OnGUI()
    {
        if (BtnLotteryWww.isDone)
        {
            if (showLotteryBtn)
            {
                if (BtnLotteryTexture == null)
                {
                    BtnLotteryTexture = BtnLotteryWww.texture;
                }
                GUI.color = Color.white;
                float x = 10;
                // Example: on a 1920x1080 screen the width is 115.2, so the button is 207.36 by
                // 115.2 at y = 378. The daily bonus button sits at y = 540.
                float width = 0.06f * Screen.width;
                float y = 7f * Screen.height / 20;
                float height = width;
                if (GUI.Button(new Rect(x, y, width * 1.8f, height), BtnLotteryTexture, Bg3DMsy))
                {
                    showLottery();
                }
            }
        }
        if (BtnDailyBounsWww.isDone)
        {
            if (showDailyBounsBtn)
            {
                if (BtnDailyBounsTexture == null)
                {
                    BtnDailyBounsTexture = BtnDailyBounsWww.texture;
                }
                GUI.color = Color.white;
                float x = 10;
                float width = 0.06f * Screen.width;
                float y = 0.5f * Screen.height;
                float height = width;
                if (GUI.Button(new Rect(x, y, width * 1.8f, height), BtnDailyBounsTexture, Bg3DMsy))
                {
                    showDailyBouns();
                }
            }
        }
    }

    /// <summary>
    /// Looks up the StoreBox object by name and calls Back; it does nothing when no such object
    /// exists.
    /// </summary>
    public void hideStoreBg()
    {
        GameObject storeBoxScreen = GameObject.Find("StoreBox");

        if (storeBoxScreen != null)
        {
            storeBoxScreen.GetComponent<StoreBoxScreen>().Back();
        }
    }

    public void hideDailyBounsIcon()
    {
        showDailyBounsBtn = false;
    }

    public bool isCheckedIn()
    {
        bool isCheckIn = false;

        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.addons.AddonsManager"))
        {
            isCheckIn = jc.CallStatic<bool>("isCheckedIn");
        }

        return isCheckIn;
    }

    public void showCustomerService()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.ads.SDKManager"))
        {
            jc.CallStatic("showCustomerService");
        }
    }
}
