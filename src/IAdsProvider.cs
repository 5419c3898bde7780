/// <summary>
/// An ads backend with a setup call and a call that shows a video ad.
/// </summary>
public interface IAdsProvider
{
    void Initialize();
    void ShowVideoAd();
}
