/*
 * Stand-in for the ad plug-in's API and its banner client (no ad service is reached here): an ad
 * size, an ad request with its builder, and a banner client that logs what it is asked.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0);

        public int Width;
        public int Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class AdRequest
    {
        AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}

namespace GoogleMobileAds.Common
{
    internal class BannerClient : IGoogleMobileAdsBannerClient
    {
        public void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Debug.Log("Ads: banner " + adUnitId + " created at the " + position);
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("Ads: banner loaded and shown");
        }

        public void ShowBannerView()
        {
            Debug.Log("Ads: banner shown");
        }

        public void HideBannerView()
        {
            Debug.Log("Ads: banner hidden");
        }

        public void DestroyBannerView()
        {
            Debug.Log("Ads: banner destroyed");
        }
    }
}
