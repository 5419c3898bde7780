/*
 * Initializes the Appodeal SDK for the video ad type with its location permission check disabled,
 * and shows that same ad type on request.
 */
using UnityEngine;
using AppodealAds.Unity.Api;

public class AppodealAdsProvider : IAdsProvider {

    private const int VideoAdType = 128;

    public void Initialize() {
        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        Appodeal.initialize(appKey, VideoAdType);
    }

    public void ShowVideoAd() {
        Appodeal.show(VideoAdType);
    }
}
