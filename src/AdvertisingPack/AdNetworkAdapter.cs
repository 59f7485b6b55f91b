using System;

namespace AdvertisingPack
{
    /// <summary>
    /// Base contract each ad network implements; implementations report ad events through the
    /// Action fields below.
    /// </summary>
    public abstract class AdNetworkAdapter
    {
        /// <summary>
        /// Each delegate stays null until a listener assigns it, and invoking an unassigned one
        /// throws NullReferenceException.
        /// </summary>
        public Action OnInterstitialImpression;
        public Action OnInterstitialFinished;
        public Action OnRewardedVideoImpression;
        public Action OnRewardedVideoSuccess;
        public Action OnRewardedVideoClosed;

        /// <summary>
        /// Init the plugin in this method
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// Show interstitial in this method
        /// </summary>
        public abstract void ShowInterstitial();

        /// <summary>
        /// Show rewarded in this method
        /// </summary>
        public abstract void ShowRewardedVideo();

        /// <summary>
        /// Verify the connection to an interstitial object
        /// </summary>
        /// <returns>true if the plugin loaded an ad</returns>
        public abstract bool IsInterstitialReady();

        /// <summary>
        /// Verify the connection to an rewarded object
        /// </summary>
        /// <returns>true if the plugin loaded an ad</returns>
        public abstract bool IsRewardedVideoReady();
    }
}
