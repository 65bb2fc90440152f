/*
 * Gives the game one MonoBehaviour entry point to the ad wrapper. It forwards its enable, disable
 * and start events so the SDK callbacks are bound before Init, and passes show and query calls
 * through unchanged. Rewarded-video availability is fanned out to any number of listeners
 * registered here.
 */
using UnityEngine;
using UnityEngine.Events;

public class AdsManager : SingletonMono<AdsManager>
{
    public enum AdsVideoEndError
    {
        UserCancel,
        None
    }

    public bool AutoRequestVideo = true;
    private event System.Action<bool> OnAdsVideoAvaiable;

    #region Init
    // Start is called before the first frame update
    void Start()
    {
        Singleton<AdsFyber>.I.Init(OnAdsAvalable);
    }
    #endregion

    #region Event Binding
    void OnEnable()
    {
        Singleton<AdsFyber>.I.OnEnable();
    }
    
    void OnDisable()
    {
        Singleton<AdsFyber>.I.OnDisable();
    }
    #endregion

    #region Video
    public void RequestVideo()
    {
        Singleton<AdsFyber>.I.RequestVideo();
    }

    public bool ShowVideo(System.Action<AdsVideoEndError> callback)
    {
        return Singleton<AdsFyber>.I.PlayRewardVideo(callback);
    }

    public bool IsWatchingVideoAds()
    {
        return Singleton<AdsFyber>.I.IsWatchingVideoAds();
    }

    private void OnAdsAvalable(bool result)
    {
        if (OnAdsVideoAvaiable != null)
        {
            OnAdsVideoAvaiable(result);
        }
    }

    /// <summary>
    /// Registering also asks for a video, so a new listener hears the next response. If a video is
    /// already buffered or a request is pending, nothing is sent and the listener waits for a later
    /// report.
    /// </summary>
    public void RegisterAdsAvailableCallback(System.Action<bool> callback)
    {
        OnAdsVideoAvaiable += callback;
        RequestVideo();
    }

    public void UnRegisterAdsAvailableCallback(System.Action<bool> callback)
    {
        OnAdsVideoAvaiable -= callback;
    }

    public bool IsVideoAvaiable()
    {
        return Singleton<AdsFyber>.I.IsVideoAvaiable();
    }
    #endregion

    #region Interstitial
    public bool IsInterstitialAvaiable()
    {
        return Singleton<AdsFyber>.I.IsInterstitialAvaiable();
    }

    /// <summary>
    /// Return true if success, false otherwise
    /// </summary>
    public bool ShowInterstitial()
    {
        return Singleton<AdsFyber>.I.ShowInterstitial();
    }
    #endregion
}
