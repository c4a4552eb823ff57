// Part of the stand-in phone: its platform layer for the essentials kit's static APIs. On a phone
// the kit's platform build answers AppInfo, Preferences and DeviceDisplay; the kit's portable
// build that the app gets here throws instead. The phone answers the calls the app makes (its
// own and VersionTracking's) by patching the kit's private platform methods when it starts:
// app info from the constants below, preferences in the phone's preferences file (the store the
// app's IPreferences uses; a named store's keys carry "<name>/" in front), the display from the
// phone's screen.
using System.Reflection;
using HarmonyLib;
using Xamarin.Essentials;
using Xamarin.Essentials.Implementation;
using Xamarin.Forms;

namespace ConsoleDevice
{
    static class EssentialsPlatform
    {
        /// <summary>The installed app's package name.</summary>
        public const string PackageName = "com.example.customerapp";

        public const string AppName = "Customer App";

        public const string VersionString = "1.0";

        public const string Build = "1";

        const BindingFlags PrivateStatic = BindingFlags.NonPublic | BindingFlags.Static;

        static readonly PreferencesImplementation Store = new PreferencesImplementation();

        /// <summary>Patches the kit's platform methods; once per process.</summary>
        public static void Install()
        {
            var harmony = new Harmony("ConsoleDevice.EssentialsPlatform");
            Patch(harmony, typeof(AppInfo).GetMethod("PlatformGetPackageName", PrivateStatic), nameof(GetPackageName));
            Patch(harmony, typeof(AppInfo).GetMethod("PlatformGetName", PrivateStatic), nameof(GetName));
            Patch(harmony, typeof(AppInfo).GetMethod("PlatformGetVersionString", PrivateStatic), nameof(GetVersionString));
            Patch(harmony, typeof(AppInfo).GetMethod("PlatformGetBuild", PrivateStatic), nameof(GetBuild));
            Patch(harmony, typeof(Preferences).GetMethod("PlatformContainsKey", PrivateStatic), nameof(ContainsKey));
            Patch(harmony, typeof(Preferences).GetMethod("PlatformRemove", PrivateStatic), nameof(Remove));
            Patch(harmony, typeof(Preferences).GetMethod("PlatformClear", PrivateStatic), nameof(Clear));
            // VersionTracking keeps strings only; every reference type shares this patched code.
            Patch(harmony, typeof(Preferences).GetMethod("PlatformGet", PrivateStatic).MakeGenericMethod(typeof(string)), nameof(GetString));
            Patch(harmony, typeof(Preferences).GetMethod("PlatformSet", PrivateStatic).MakeGenericMethod(typeof(string)), nameof(SetString));
            Patch(harmony, typeof(DeviceDisplay).GetMethod("GetMainDisplayInfo", PrivateStatic), nameof(GetMainDisplayInfo));
        }

        static void Patch(Harmony harmony, MethodInfo original, string prefix)
        {
            harmony.Patch(original, prefix: new HarmonyMethod(typeof(EssentialsPlatform).GetMethod(prefix, PrivateStatic)));
        }

        // Each prefix sets the result and returns false, so the kit's own body never runs.

        static bool GetPackageName(ref string __result)
        {
            __result = PackageName;
            return false;
        }

        static bool GetName(ref string __result)
        {
            __result = AppName;
            return false;
        }

        static bool GetVersionString(ref string __result)
        {
            __result = VersionString;
            return false;
        }

        static bool GetBuild(ref string __result)
        {
            __result = Build;
            return false;
        }

        static bool ContainsKey(string __0, string __1, ref bool __result)
        {
            __result = Store.Get(Key(__0, __1), null) != null;
            return false;
        }

        static bool Remove(string __0, string __1)
        {
            Store.Remove(Key(__0, __1));
            return false;
        }

        /// <summary>
        /// Empties the preferences file. The file has no list of its keys, so a named store is
        /// emptied with the rest (the app clears only the default store, at log-out).
        /// </summary>
        static bool Clear(string __0)
        {
            Store.Clear();
            return false;
        }

        static bool GetString(string __0, string __1, string __2, ref string __result)
        {
            __result = Store.Get(Key(__0, __2), __1);
            return false;
        }

        static bool SetString(string __0, string __1, string __2)
        {
            Store.Set(Key(__0, __2), __1);
            return false;
        }

        /// <summary>The phone's portrait screen, in pixels.</summary>
        static bool GetMainDisplayInfo(ref DisplayInfo __result)
        {
            var info = Device.Info;
            __result = new DisplayInfo(info.PixelScreenSize.Width, info.PixelScreenSize.Height, info.ScalingFactor, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
            return false;
        }

        static string Key(string key, string sharedName)
        {
            return string.IsNullOrEmpty(sharedName) ? key : sharedName + "/" + key;
        }
    }
}
