// Stand-ins for the Java classes that AndroidJavaClass reaches: the decode library, android.util.Log and a plain ad, pay
// and add-on SDK. They print each call and answer as UnitySendMessage does: GameObject.Find(name).SendMessage(method, arg).
using UnityEngine;

namespace com.lanvaVia
{
    public static class decode
    {
        public static int Number = 1;

        public static int getNumber() { return Number; }
    }
}

namespace android.util
{
    public static class Log
    {
        /// <summary>
        /// Returns 0 here and only writes through Debug.Log, while Android's Log.e writes to logcat
        /// and returns the number of bytes written.
        /// </summary>
        public static int e(string tag, string msg)
        {
            Debug.Log("E/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace com.ads
{
    public static class SDKManager
    {
        public static bool AnswerPaid;

        public static void exit() { Debug.Log("SDK: exit"); }
        public static void showToast(string text) { Debug.Log("SDK: toast " + text); }
        public static void patchOrder() { Debug.Log("SDK: patchOrder (no open orders)"); }
        public static void showCustomerService() { Debug.Log("SDK: customer service"); }

        public static void pay(string itemId, int price, string hint)
        {
            Debug.Log("SDK: pay " + itemId + " " + price + " " + hint);
            GameObject.Find("AMenu").SendMessage(AnswerPaid ? "onPaySuccess" : "onPayFailed", itemId);
        }
    }

    public static class AdManger
    {
        public static void showVideoAd(int adfrom, int adindex) { Debug.Log("Ads: video " + adfrom + "," + adindex); }
        public static void showIAd(int adfrom, int adindex) { Debug.Log("Ads: interstitial " + adfrom + "," + adindex); }
        public static void showNIAd(int adfrom, int adindex) { Debug.Log("Ads: native interstitial " + adfrom + "," + adindex); }
        public static void initBanner(int arg0, int arg1) { Debug.Log("Ads: banner " + arg0 + "," + arg1); }
        public static void hideBanner() { Debug.Log("Ads: banner hidden"); }

        public static bool canShow(int adfrom)
        {
            Debug.Log("Ads: canShow " + adfrom);
            return true;
        }
    }
}

namespace com.ads.addons
{
    public static class AddonsManager
    {
        public static bool CheckedIn;

        public static void showLottery() { Debug.Log("Addons: lottery"); }
        public static void showStore() { Debug.Log("Addons: store"); }

        public static bool isCheckedIn() { return CheckedIn; }

        public static void showDailyBouns()
        {
            Debug.Log("Addons: daily bonus");
            CheckedIn = true;
            GameObject.Find("AMenu").SendMessage("hideDailyBounsIcon");
        }
    }
}
