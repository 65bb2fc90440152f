// Stand-in for the Fyber ad SDK (namespace FyberPlugin), not the SDK: no ad network is reached.
// A request made after Start is answered at once with an ad of its format, or AdNotAvailable while
// the host hook NoFill is set; a request before Start fails. Starting an ad plays it to its end at
// once: AdStarted, then AdFinished with status OK and "CLOSE_FINISHED", or status Error while the
// host hook PlaybackError is set.
using System;

namespace FyberPlugin
{
    public enum AdFormat { REWARDED_VIDEO, INTERSTITIAL }

    public enum AdStatus { OK, Error }

    public class Settings { }

    public class RequestError
    {
        public string Description;
    }

    public class AdResult
    {
        public AdStatus Status;
        public AdFormat AdFormat;
        public string Message;
    }

    public class Ad
    {
        public AdFormat AdFormat;

        public void Start() => FyberCallback.Play(this);
    }

    public static class FyberCallback
    {
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<string> NativeError;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;

        internal static void Answer(AdFormat format)
        {
            if (Fyber.started && Fyber.NoFill)
                AdNotAvailable?.Invoke(format);
            else if (Fyber.started)
                AdAvailable?.Invoke(new Ad { AdFormat = format });
            else
                RequestFail?.Invoke(new RequestError { Description = "The SDK is not started." });
        }

        internal static void Play(Ad ad)
        {
            AdStarted?.Invoke(ad);
            AdFinished?.Invoke(Fyber.PlaybackError
                ? new AdResult { Status = AdStatus.Error, AdFormat = ad.AdFormat }
                : new AdResult { Status = AdStatus.OK, AdFormat = ad.AdFormat, Message = "CLOSE_FINISHED" });
        }
    }

    public class Fyber
    {
        internal static bool started;

        /// <summary>Host hook: the network has no ad to give.</summary>
        public static bool NoFill;

        /// <summary>Host hook: an ad that starts fails while it plays.</summary>
        public static bool PlaybackError;

        public static Fyber With(string appId) => new Fyber();

        public Fyber WithSecurityToken(string securityToken) => this;

        public Settings Start()
        {
            started = true;
            return new Settings();
        }
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create() => new RewardedVideoRequester();

        public void Request() => FyberCallback.Answer(AdFormat.REWARDED_VIDEO);
    }

    public class InterstitialRequester
    {
        public static InterstitialRequester Create() => new InterstitialRequester();

        public void Request() => FyberCallback.Answer(AdFormat.INTERSTITIAL);
    }
}
