// Stand-in for Facebook's Audience Network SDK (AudienceNetwork): never fills unless a test sets testFill.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public class InterstitialAd
    {
        public static bool testFill;
        public readonly string placementId;
        public GameObject registered;
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillClose;
        bool loaded;

        public InterstitialAd(string placementId)
        {
            this.placementId = placementId;
        }

        public void Register(GameObject go)
        {
            registered = go;
        }

        public void LoadAd()
        {
            // Callbacks fire synchronously inside LoadAd here; the real SDK loads over the network
            // and calls back later.
            loaded = testFill;
            if (loaded && InterstitialAdDidLoad != null)
            {
                InterstitialAdDidLoad();
            }
            else if (!loaded && InterstitialAdDidFailWithError != null)
            {
                InterstitialAdDidFailWithError("No fill");
            }
        }

        public bool Show()
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            if (InterstitialAdWillClose != null)
            {
                InterstitialAdWillClose();
            }
            return true;
        }
    }
}
