/// <summary>
/// One ad network as AdsController drives it. StillShow is true while an ad it started is on
/// screen; WasShow tells whether that ad was really shown.
/// </summary>
public interface IAdsPlatform
{
    void ShowInterstitial();
    void ShowVideoInterstitial();
    void ShowRewardVideo();
    void ShowBanner();
    bool StillShow();
    bool WasShow();
    bool HaveRewardVideo();
}
