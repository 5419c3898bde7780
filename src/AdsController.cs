/*
 * Picks a real ad provider on mobile and a logging one elsewhere, and initializes it in Awake.
 * Start then subscribes to the game's turn event. On each turn it shows a video ad only if the
 * turn is a multiple of five or 15 or later, and no more than once per ten minutes.
 */
using UnityEngine;

public class AdsController : MonoBehaviour
{
    IAdsProvider adsProvider;
    /// <summary>
    /// MinValue makes the first turn that qualifies always pass the ten-minute check.
    /// </summary>
    System.DateTime lastAdsTime = System.DateTime.MinValue;

    // Use this for initialization
    void Awake()
    {
        adsProvider = InfoWrapper.IsMobile ? (IAdsProvider)new AppodealAdsProvider() : new FakeAdsProvider();
        adsProvider.Initialize();
    }

	void Start()
	{
		GameContext.Current.OnTurn += Gc_OnTurn;
	}

    private void Gc_OnTurn() {
        // Example: turn 10 passes because 10 % 5 is 0, turn 12 returns, and from turn 15 on every
        // turn passes.
        if (GameContext.Current.Turn < 15 && GameContext.Current.Turn % 5 != 0)
            return;
        if ((System.DateTime.Now - lastAdsTime).TotalMinutes < 10)
            return;
        lastAdsTime = System.DateTime.Now;
        adsProvider.ShowVideoAd();
    }
}
