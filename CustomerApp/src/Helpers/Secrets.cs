/*
 * Holds app configuration as compile-time string constants: the API address and environment name,
 * Google Maps and Places keys, blob container and storage address, App Center secrets per
 * platform, web site addresses and the package name.
 */
namespace CustomerApp.Helpers
{
	/// <summary>
	/// Because these are const, each use has the value built in at compile time, so any edit needs
	/// a rebuild.
	/// </summary>
	internal static class Secrets
	{
		internal const string APIURL = "https://api.homeportal.example";
		internal const string ENVIRONMENTNAME = "PROD";
		internal const string GOOGLEMAPSAPIKEY = "YOUR_GOOGLE_MAPS_API_KEY";
		internal const string IOSGOOGLEMAPSAPIKEY = "YOUR_IOS_GOOGLE_MAPS_API_KEY";
		internal const string GOOGLEPLACESAPIKEY = "YOUR_GOOGLE_PLACES_API_KEY";
		internal const string BLOBCONTAINERNAME = "homeportal-blobs";
		internal const string BLOBSTORAGEURL = "https://storage.homeportal.example";
		internal const string APPCENTERSECRETANDROID = "YOUR_APPCENTER_ANDROID_SECRET";
		internal const string APPCENTERSECRETIOS = "YOUR_APPCENTER_IOS_SECRET";
		internal const string MARKETINGURL = "https://www.homeportal.example";
		internal const string BUYSITEURL = "https://buy.homeportal.example";
		internal const string SELLSITEURL = "https://sell.homeportal.example";
		internal const string CUSTOMERSITEURL = "https://portal.homeportal.example";
		internal const string PORTALSITEURL = "https://portal.homeportal.example";
		internal const string DEVICON = "";
		internal const string PACKAGENAME = "com.homeportal.mobile";
	}
}
