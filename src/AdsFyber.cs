/*
 * Keeps at most one rewarded video and one interstitial buffered, and requests new ones from timed
 * coroutines or on demand. Init starts the SDK and the polling coroutines. The SDK callbacks bound
 * in OnEnable fill or clear the two buffers and report rewarded-video availability through the
 * callback given to Init. One in-flight flag is shared by both formats, so only one request of
 * either kind is outstanding at a time, and any available, not-available or failed response clears
 * it. While a rewarded video plays, the stored end callback blocks further video requests until
 * OnAdFinished runs it.
 */
using System.Collections;
using System.Collections.Generic;
using FyberPlugin;
using UnityEngine;
using UnityEngine.Events;

public class AdsFyber : Singleton<AdsFyber>
{
    //enable this variable if you are using SDK auto request
    public bool AutoRequestAds = true;

    //request advertisement status
    private bool mOnRequestAds = false;
    
    //reward video watching callback
    private event System.Action<AdsManager.AdsVideoEndError> OnAdsVideoEnd;

    //buffered ads
    private Ad mVideoAd = null;
    private Ad mInterstitial = null;

    #region Init
    //init the ads function

    private event System.Action<bool> RewardVideoAvailableCallback = null;

    /// <summary>
    /// AdsManager's OnEnable runs before its Start, so the SDK callbacks are already bound when
    /// this starts the SDK. Without AutoRequestAds, requests come only from RequestVideo,
    /// PlayRewardVideo, a finished rewarded video or ShowInterstitial.
    /// </summary>
    public void Init(System.Action<bool> rewardVideoAvailableCallback)
    {
        //get from: SETTINGS - INTEGRATIONS - Unity - APP ID
        string APP_ID = string.Empty;
        string API_KEY = string.Empty;

        APP_ID = "YOUR_FYBER_APP_ID";
        API_KEY = "YOUR_FYBER_SECURITY_TOKEN";
        if (APP_ID == string.Empty)
            return;

        RewardVideoAvailableCallback += rewardVideoAvailableCallback;

        //start SDK
        Settings settings = Fyber.With(APP_ID)
            .WithSecurityToken(API_KEY)
            .Start();

        //start auto request of video
        if (AutoRequestAds)
        {
            // The coroutines run on the AdsManager component, so they end if its GameObject is
            // deactivated or destroyed. Because they share the request flag, whichever polls first
            // while it is clear sends the next request.
            SingletonMono<AdsManager>.I.StartCoroutine(CRAutoRequestVideo());
            SingletonMono<AdsManager>.I.StartCoroutine(CRAutoRequestInterstitial());
        }
    }
    #endregion

    #region Event Binding/Unbinding
    public void OnEnable()
    {
        // Subscribe to callbacks
        FyberCallback.AdAvailable += this.OnAdAvailable;
        FyberCallback.AdNotAvailable += this.OnAdNotAvailable;
        FyberCallback.RequestFail += this.OnRequestFail;
        FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdStarted += this.OnAdStarted;
        FyberCallback.AdFinished += this.OnAdFinished;
    }

    public void OnDisable()
    {
        // Unsubscribe to callbacks
        FyberCallback.AdAvailable -= this.OnAdAvailable;
        FyberCallback.AdNotAvailable -= this.OnAdNotAvailable;
        FyberCallback.RequestFail -= this.OnRequestFail;
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdStarted -= this.OnAdStarted;
        FyberCallback.AdFinished -= this.OnAdFinished;
    }

    private void OnNativeExceptionReceivedFromSDK(string _error)
    {
    }

    /// <summary>
    /// Availability always reports the rewarded-video buffer, even for an interstitial response: an
    /// interstitial arriving while no video is buffered still reports false. Other formats are
    /// stored nowhere but still clear the request flag.
    /// </summary>
    private void OnAdAvailable(Ad _ad)
    {
        switch (_ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                mVideoAd = _ad;
                break;
            case AdFormat.INTERSTITIAL:
                mInterstitial = _ad;
                break;
        }
        mOnRequestAds = false;
        RewardVideoAvailableCallback(mVideoAd != null);
    }

    /// <summary>
    /// Only the format without fill is emptied, and the polling coroutine retries it on its next
    /// pass.
    /// </summary>
    private void OnAdNotAvailable(AdFormat _adFormat)
    {
        switch (_adFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                mVideoAd = null;
                break;
            case AdFormat.INTERSTITIAL:
                mInterstitial = null;
                break;
        }
        mOnRequestAds = false;
        RewardVideoAvailableCallback(mVideoAd != null);
    }

    /// <summary>
    /// Buffers are left as they were; clearing the flag lets the next coroutine pass retry.
    /// </summary>
    private void OnRequestFail(RequestError _error)
    {
        mOnRequestAds = false;
    }

    /// <summary>
    /// Emptying the video buffer as playback starts keeps the same ad from being started twice. The
    /// end callback set by PlayRewardVideo still keeps CanRequestRewardVideo false until
    /// OnAdFinished.
    /// </summary>
    private void OnAdStarted(Ad ad)
    {
        switch (ad.AdFormat)
        {
            case AdFormat.REWARDED_VIDEO:
                mVideoAd = null;
                break;
        }
    }

    /// <summary>
    /// Interstitials reach the switch only with status OK and take no action there;
    /// ShowInterstitial has already emptied their buffer and re-requested.
    /// </summary>
    private void OnAdFinished(AdResult result)
    {
        AdsManager.AdsVideoEndError error = AdsManager.AdsVideoEndError.UserCancel;
        // A rewarded video that ends with an error still reports UserCancel and frees requests.
        if (result.Status == AdStatus.OK || result.AdFormat == AdFormat.REWARDED_VIDEO)
        {
            switch (result.AdFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    // Only this message with status OK counts as a completed view; any other ending
                    // reports UserCancel.
                    if (result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED")
                    {
                        error = AdsManager.AdsVideoEndError.None;
                    }

                    if (OnAdsVideoEnd != null)
                    {
                        OnAdsVideoEnd(error);
                        // Clearing the callback after calling it makes it run once per video. It
                        // has to happen before RequestRewardedVideo, whose check requires no
                        // pending callback.
                        OnAdsVideoEnd = null;
                    }
                    RequestRewardedVideo();
                    break;
                case AdFormat.INTERSTITIAL:
                    break;

            }
        }
    }
    #endregion

    #region Rewarded Video
    private void RequestRewardedVideo()
    {
        if (!CanRequestRewardVideo())
            return;

        // The flag is set before the requester is created, so neither coroutine starts a second
        // request of either format until a response arrives.
        mOnRequestAds = true;

        RewardedVideoRequester requester = RewardedVideoRequester.Create();
        requester.Request();
    }

    private bool CanRequestRewardVideo()
    {
        // Example: online, no request in flight, empty video buffer and no video playing gives
        // true. Any one failing, such as an interstitial request still in flight, gives false.
        return (Application.internetReachability != NetworkReachability.NotReachable && !mOnRequestAds && mVideoAd == null && OnAdsVideoEnd == null);
    }

    private IEnumerator CRAutoRequestVideo()
    {
        // Real-time waits ignore Time.timeScale. The first attempt comes 10 s after Init, then it
        // retries every 15 s while blocked, or 10 s after each request.
        yield return new WaitForSecondsRealtime(10f);

        while (true)
        {
            if (!CanRequestRewardVideo())
            {
                yield return new WaitForSecondsRealtime(15f);
            }
            else 
            {
                RequestRewardedVideo();
                yield return new WaitForSecondsRealtime(10f);
            }
        }
    }

    /// <summary>
    /// With nothing buffered, a request is started and the callback gets UserCancel at once, before
    /// false is returned. A null callback is accepted, and then nothing is told when the video
    /// ends.
    /// </summary>
    public bool PlayRewardVideo(System.Action<AdsManager.AdsVideoEndError> callback)
    {
        if (mVideoAd != null)
        {
            OnAdsVideoEnd = callback;
            mVideoAd.Start();
            return true;
        }

        RequestVideo();
        if (callback != null)
        {
            callback(AdsManager.AdsVideoEndError.UserCancel);
        }
        return false;
    }
    
    public bool IsVideoAvaiable()
    {
        return (mVideoAd != null);
    }

    public void RequestVideo()
    {
        RequestRewardedVideo();
    }

    /// <summary>
    /// True from PlayRewardVideo until OnAdFinished handles the rewarded video, but only when a
    /// non-null callback was passed.
    /// </summary>
    public bool IsWatchingVideoAds()
    {
        return OnAdsVideoEnd != null;
    }
    #endregion

    #region Interstitial
    private bool CanRequestInterstitial()
    {
        // Unlike the video check, this does not wait for a playing rewarded video to end.
        return (Application.internetReachability != NetworkReachability.NotReachable && !mOnRequestAds && mInterstitial == null);
    }

    private void RequestInterstitial()
    {
        if (!CanRequestInterstitial())
            return;

        mOnRequestAds = true;

        InterstitialRequester requester = InterstitialRequester.Create();
        requester.Request();
    }

    private IEnumerator CRAutoRequestInterstitial()
    {
        yield return new WaitForSecondsRealtime(10f);

        while (true)
        {
            if (!CanRequestInterstitial())
            {
                yield return new WaitForSecondsRealtime(15f);
            }
            else 
            {
                RequestInterstitial();
                yield return new WaitForSecondsRealtime(10f);
            }
        }
    }

    public bool IsInterstitialAvaiable()
    {
        return mInterstitial != null;
    }

    /// <summary>
    /// The buffer is cleared before requesting so CanRequestInterstitial can pass. If another
    /// request is in flight, the refill is skipped and left to the coroutine.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (mInterstitial != null)
        {
            mInterstitial.Start();
            mInterstitial = null;
            RequestInterstitial();
            return true;
        }
        return false;
    }
    #endregion
}
