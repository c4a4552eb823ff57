// Stand-in for the key-value cache package's storage location setting.
using System;
using System.IO;

namespace MonkeyCache
{
    /// <summary>
    /// Where caches keep their files: under the base path, one folder per application id.
    /// </summary>
    public static class BarrelUtils
    {
        private static volatile string _basePath;

        /// <summary>
        /// Sets the folder the caches live under. May be called again (for example with a fresh
        /// temporary folder): later cache operations use the new folder.
        /// </summary>
        public static void SetBaseCachePath(string path)
        {
            _basePath = path;
        }

        /// <summary>
        /// The base path set, or else the user's local application data folder (the temporary
        /// folder when there is none).
        /// </summary>
        internal static string GetBasePath()
        {
            var path = _basePath;
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }

            return string.IsNullOrEmpty(path) ? Path.GetTempPath() : path;
        }
    }
}
