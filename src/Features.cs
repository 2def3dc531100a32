/*
 * Maps feature names to lists of copy operations, each pairing a source path under
 * /Engine/.Features with a destination path under /Plugins or /AdMediation. The nested Android and
 * iOS classes hold the name constants that serve as dictionary keys. GetFeature looks a name up
 * and returns its Feature array, or logs an error and returns null when the name has no entry. A
 * Feature only records orig, dest and whether the source is a directory; nothing here performs the
 * copying.
 */
using System.Collections.Generic;
using UnityEngine;

public class Features
{
    /// <summary>
    /// Every name starts with "Android: ", which keeps these keys distinct from the iOS ones even
    /// where the rest of the text matches, as with "Heyzap AdColony" or "Facebook Audience
    /// Network".
    /// </summary>
    public class Android
    {
        public const string AndroidManifest = "Android: Manifest";
        public const string CommonPlugins = "Android: Common Plugins";
        public const string Facebook = "Android: Facebook";
		public const string FacebookCardview = "Android: Facebook Cardview";
		public const string FacebookAndroidSDK = "Android: Facebook Android SDK";
        public const string FacebookAndoridWrapper = "Android: Facebook Android Wrapper";
        public const string GoogleMobileAdsPlugin = "Android: Google Mobile Ads Plugin";
        public const string Vungle = "Android: Vungle";
        public const string AdMobAds = "Android: Ad Mob Ads";
        public const string UnityAds = "Android: Unity Ads";
        public const string FbAudienceNetwork = "Android: Facebook Audience Network";
        public const string Ixty = "Android: Ixty framework";
        public const string FirebasePlugin = "Android: Firebase Plugin";
        public const string Notifications = "Android: Notifications";
        public const string Adjust = "Android: Adjust";
        public const string AdMobAdapters = "Android: Admob Adapters";
		public const string AdMobOptionalAdapters = "Android: Admob Optional Adapters";
		public const string ApplovinSdk = "Android: Applovin";
		public const string HeyzapSdk = "Android: Heyzap";
		public const string HeyzapAdColony = "Android: Heyzap AdColony";
		public const string HeyzapAdMob = "Android: Heyzap AdMob";
		public const string HeyzapAppLovin = "Android: Heyzap AppLovin";
		public const string HeyzapChartboost = "Android: Heyzap Chartboost";
		public const string HeyzapFacebookFyber = "Android: Heyzap Facebook Fyber";
		public const string HeyzapUnityAds = "Android: Heyzap UnityAds";
		public const string GooglePlayGames = "Android: Google Play Games Library";
		public const string PlayServicesLibs = "Android: Google library pack";
		public const string AdmobFyberAdapter = "Android: Admob Fyber Adapter";
    }

    /// <summary>
    /// Members such as FbAudienceNetwork and AdMobAds share a C# name with Android members but live
    /// in a separate class, so callers must qualify them as Features.iOS or Features.Android.
    /// </summary>
    public class iOS
    {
        public const string Bolts = "iOS: Bolts framework";
        public const string FacebookSDKCoreKit = "iOS: Facebook SDK Core Kit";
        public const string FacebookSDKLoginKit = "iOS: Facebook SDK Login Kit";
        public const string FacebookSDKShareKit = "iOS: Facebook SDK Share Kit";
        public const string UnityAdsBundle = "iOS: Unity Ads Bundle";
        public const string UnityAdsFramework = "iOS: Unity Ads Framework";
        public const string FbAudienceNetwork = "iOS: Facebook Audience Network";
        public const string AdMobAds = "iOS: Admob";
		public const string HeyzapSdkIOS = "iOS: Heyzap SDK";
		public const string HeyzapAdColonyIOS = "iOS: Heyzap AdColony";
		public const string HeyzapAdMobIOS = "iOS: Heyzap AdMob";
		public const string HeyzapAppLovinIOS = "iOS: Heyzap AppLovin";
		public const string HeyzapChartboostIOS = "iOS: Heyzap Chartboost";
		public const string HeyzapFacebookFyberIOS = "iOS: Heyzap Facebook Fyber";
		public const string HeyzapUnityAdsIOS = "iOS: Heyzap UnityAds";
    }

    /// <summary>
    /// Built once by the static initializer through collection-initializer Add calls, so two
    /// entries with the same key string would throw when the class is first used. The order inside
    /// a key's array is the order its copies are listed, and one key may mix files and directories;
    /// for example, Android.AdMobAds has a directory, a dll file and two more directories. Several
    /// entries share a destination, such as the six iOS Heyzap adapters writing into one mediation
    /// folder and both AdMobAds entries writing the same dll. The field is public and not readonly,
    /// so other code can add or replace entries at runtime.
    /// </summary>
    public static Dictionary<string, Feature[]> features = new Dictionary<string, Feature[]>()
    {
        {Android.AndroidManifest, new[] { new Feature("/Engine/.Features/AndroidMain/AndroidManifest.xml", "/Plugins/Android/AndroidManifest.xml") }},
        {Android.CommonPlugins, new[] { new Feature("/Engine/.Features/Common/Plugins/Android", "/Plugins/Android/Common") }},
        {Android.Notifications, new[] { new Feature("/Engine/.Features/Notifications", "/Plugins/Android/Notifications", true) }},
		{Android.PlayServicesLibs, new[] { new Feature("/Engine/.Features/GoogleLibs", "/Plugins/Android", true) }},
		{Android.Facebook, new[] { new Feature("/Engine/.Features/Facebook/Plugins/Android", "/Plugins/Android/Facebook") }},
		{Android.FacebookCardview, new[] {new Feature("/Engine/.Features/Facebook/Plugins/AARFiles/cardview-v7-24.0.0.aar", "/Plugins/Android/cardview-v7-24.0.0.aar")}},
		{Android.FacebookAndroidSDK, new[] {new Feature("/Engine/.Features/Facebook/Plugins/AARFiles/facebook-android-sdk-4.9.0.aar", "/Plugins/Android/facebook-android-sdk-4.9.0.aar")}},
		{Android.FacebookAndoridWrapper, new[] {new Feature("/Engine/.Features/Facebook/Plugins/AARFiles/facebook-android-wrapper-7.4.0.aar", "/Plugins/Android/facebook-android-wrapper-7.4.0.aar")}},
		{Android.GoogleMobileAdsPlugin, new[] { new Feature("/Engine/.Features/GoogleMobileAdsPlugin", "/Plugins/Android/GoogleMobileAdsPlugin") }},
		{Android.AdmobFyberAdapter, new[] { new Feature("/Engine/.Features/AdMob_Fyber_Adapter", "/Plugins/Android/AdMob_Fyber_Adapter") }},
        {Android.Vungle, new[] { new Feature("/Engine/.Features/Vungle/Vungle_lib", "/Plugins/Android/Vungle_lib") }},
        {Android.AdMobAds, new[] { new Feature("/Engine/.Features/AdMobAds/Android", "/Plugins/Android/", true),
                                   new Feature("/Engine/.Features/AdMobAds/Base/Plugins/NP_AdmobAd_WP.dll", "/Plugins/NP_AdmobAd_WP.dll"),
                                   new Feature("/Engine/.Features/AdMobAds/Base/StandardAssets/", "/AdMediation/NeatPlug/Ads/", true),
                                   new Feature("/Engine/.Features/AdMobAds/Editor/", "/AdMediation/AdMobAds/", true) }},
        {Android.UnityAds, new[] { new Feature("/Engine/.Features/unityads/Android", "/Plugins/Android/unityads", true),
                                   new Feature("/Engine/.Features/UnityAdsLibs", "/AdMediation/UnityAdsLibs", true)}},
        {Android.FbAudienceNetwork, new[] { new Feature("/Engine/.Features/FbAudienceNetwork/Plugins/Android/libs/ads-release.aar", "/Plugins/Android/ads-release.aar")}},
        {Android.Adjust, new[] { new Feature("/Engine/.Features/Adjust", "/Plugins/Android/Adjust", true)}},
        {Android.AdMobAdapters, new[] { new Feature("/Engine/.Features/AdMobAdapters", "/Plugins/Android/GoogleMobileAdsPlugin", true)}},
		{Android.AdMobOptionalAdapters, new[] { new Feature("/Engine/.Features/AdMobOptionalAdapters", "/Plugins/Android/GoogleMobileAdsPlugin/libs", true)}},
		{Android.ApplovinSdk, new[] { new Feature("/Engine/.Features/ApplovinSdk", "/Plugins/Android/ApplovinSdk", true)}},
        {Android.Ixty, new[] {new Feature("/Engine/.Features/Ixty/", "/Plugins/Android/", true)}},
        {Android.FirebasePlugin, new[] { new Feature("/Engine/.Features/Firebase", "/Plugins/Android", true) }},
        {Android.GooglePlayGames, new [] { new Feature("/Engine/.Features/GooglePlayGames/", "/Plugins/Android/", true) }},
        {Android.HeyzapSdk, new [] {
			new Feature("/Engine/.Features/Heyzap/Android/Heyzap", "/Plugins/Android/Heyzap", true),
			new Feature("/Engine/.Features/Heyzap/Android/fyber-sdk-bridge.jar", "/Plugins/Android/fyber-sdk-bridge.jar"),
			new Feature("/Engine/.Features/Heyzap/Base", "/AdMediation/Heyzap", true)}},
		{Android.HeyzapAdColony, new [] {
			new Feature("/Engine/.Features/HeyzapAdColony/Android", "/Plugins/Android/AdColony", true)}},
		{Android.HeyzapAdMob, new [] {
			new Feature("/Engine/.Features/HeyzapAdMob/Android", "/Plugins/Android/AdMob", true)}},
		{Android.HeyzapAppLovin, new [] {
			new Feature("/Engine/.Features/HeyzapAppLovin/Android", "/Plugins/Android/AppLovin", true)}},
		{Android.HeyzapChartboost, new [] {
			new Feature("/Engine/.Features/HeyzapChartboost/Android", "/Plugins/Android/Chartboost", true)}},
		{Android.HeyzapFacebookFyber, new [] {
			new Feature("/Engine/.Features/HeyzapFacebook-Fyber/Android", "/Plugins/Android/Facebook-Fyber", true)}},
		{Android.HeyzapUnityAds, new [] {
			new Feature("/Engine/.Features/HeyzapUnityAds/Android", "/Plugins/Android/UnityAds", true)}},

//		# iOS
        {iOS.Bolts, new[] { new Feature("/Engine/.Features/Bolts.framework", "/Plugins/iOS/Bolts.framework") }},
        {iOS.FacebookSDKCoreKit, new[] { new Feature("/Engine/.Features/FBSDKCoreKit.framework", "/Plugins/iOS/FBSDKCoreKit.framework") }},
        {iOS.FacebookSDKLoginKit, new[] { new Feature("/Engine/.Features/FBSDKLoginKit.framework", "/Plugins/iOS/FBSDKLoginKit.framework") }},
        {iOS.FacebookSDKShareKit, new[] { new Feature("/Engine/.Features/FBSDKShareKit.framework", "/Plugins/iOS/FBSDKShareKit.framework") }},
        {iOS.UnityAdsFramework, new[] { new Feature("/Engine/.Features/UnityAds.framework", "/Plugins/iOS/UnityAds.framework"),
			new Feature("/Engine/.Features/UnityAdsLibs", "/AdMediation/UnityAdsLibs", true),
                                        new Feature("/Engine/.Features/unityads/iOS/UnityAdsUnityWrapper.mm", "/Plugins/iOS/UnityAdsUnityWrapper.mm") } },
        {iOS.FbAudienceNetwork, new[] { new Feature("/Engine/.Features/FbAudienceNetwork/Plugins/iOS/libs/FBAudienceNetwork.framework", "/Plugins/iOS/FBAudienceNetwork.framework")}},
        {iOS.AdMobAds, new[] { new Feature("/Engine/.Features/AdMobAds/iOS", "/Plugins/iOS/AdMob"),
			                    new Feature("/Engine/.Features/AdMobAds/Base/Plugins/NP_AdmobAd_WP.dll", "/Plugins/NP_AdmobAd_WP.dll"),
                                new Feature("/Engine/.Features/AdMobAds/Base/StandardAssets/", "/AdMediation/NeatPlug/Ads/", true)} },
		{iOS.HeyzapSdkIOS,	new[] {
			new Feature("/Engine/.Features/Heyzap/IOs/fyber-unity-bridge", "/Plugins/iOS/fyber-unity-bridge", true),
			new Feature("/Engine/.Features/Heyzap/IOs/Heyzap", "/Plugins/iOS/Heyzap", true),
			new Feature("/Engine/.Features/Heyzap/IOs/Fyber.projmods", "/Plugins/iOS/Fyber.projmods"),
			new Feature("/Engine/.Features/Heyzap/Base", "/AdMediation/Heyzap", true)}},
		{iOS.HeyzapAdColonyIOS, new[] { new Feature("/Engine/.Features/HeyzapAdColony/iOS",
				"/AdMediation/Heyzap/Fyber/iOS/mediation", true)}},
		{iOS.HeyzapAdMobIOS, new[] { new Feature("/Engine/.Features/HeyzapAdMob/iOS",
				"/AdMediation/Heyzap/Fyber/iOS/mediation", true)}},
		{iOS.HeyzapAppLovinIOS, new[] { new Feature("/Engine/.Features/HeyzapAppLovin/iOS",
				"/AdMediation/Heyzap/Fyber/iOS/mediation", true)}},
		{iOS.HeyzapChartboostIOS, new[] { new Feature("/Engine/.Features/HeyzapChartboost/iOS",
				"/AdMediation/Heyzap/Fyber/iOS/mediation", true)}},
		{iOS.HeyzapFacebookFyberIOS, new[] { new Feature("/Engine/.Features/HeyzapFacebook-Fyber/iOS",
				"/AdMediation/Heyzap/Fyber/iOS/mediation", true)}},
		{iOS.HeyzapUnityAdsIOS, new[] { new Feature("/Engine/.Features/HeyzapUnityAds/iOS",
				"/AdMediation/Heyzap/Fyber/iOS/mediation", true)}},
    };

    /// <summary>
    /// Returns the array stored in the dictionary, not a copy, so changing its elements changes the
    /// table for later callers.
    /// </summary>
    public static Feature[] GetFeature(string name)
    {
        Feature[] val;
        // TryGetValue avoids the KeyNotFoundException the indexer would throw. Matching is exact
        // and case-sensitive because the dictionary uses the default string comparer.
        if (features.TryGetValue(name, out val))
            return val;
        // Callers get null, not an empty array, for an unknown name, so they must check the result
        // before iterating.
        Debug.LogError("Feature not found: " + name);
        return null;
    }
}

/// <summary>
/// Describes one copy step. Paths are stored exactly as given, with or without a trailing slash,
/// and are not checked or normalized here.
/// </summary>
public class Feature
{
    public string orig;
    public string dest;
    /// <summary>
    /// Defaults to false when the constructor's third argument is omitted, as for the .aar, .dll,
    /// .jar and .mm entries.
    /// </summary>
    public bool isDirectory;
    /// <summary>
    /// Not set by the constructor and not changed by any entry here, so every Feature in the table
    /// keeps true.
    /// </summary>
    public bool physicalCopy = true;

    /// <summary>
    /// isDirectory is optional. orig and dest are stored without checks, so null paths are
    /// accepted.
    /// </summary>
    public Feature(string orig, string dest, bool isDirectory = false)
    {
        this.orig = orig;
        this.dest = dest;
        this.isDirectory = isDirectory;
    }
}
