/*
 * Ad provider that only logs its initialize and show calls to the console.
 */
using UnityEngine;

public class FakeAdsProvider : IAdsProvider {

    public void Initialize() {
        Debug.Log("Initialize ads");
    }

    public void ShowVideoAd() {
        Debug.Log("Show video ad");
    }
}
