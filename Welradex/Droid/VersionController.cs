using System;
using Parse;

namespace Welradex.Droid
{
    public class VersionController
    {
        /// <summary>
        /// The app's own version, the versionName of Properties/AndroidManifest.xml.
        /// </summary>
        public const double currentVersion = 1.0;

        VersionsCoreData VCD = new VersionsCoreData();

        /// <summary>
        /// Stores the backend's latest version and tells whether it is newer than this app. No
        /// Versions row, or an error, gives false.
        /// </summary>
        public bool checkUpdates()
        {
            try
            {
                ParseObject latest = ParseObject.GetQuery("Versions").FirstAsync().Result;
                if (latest == null)
                {
                    return false;
                }
                Versions version = new Versions();
                version.currentVersion = currentVersion;
                version.latestVersion = latest.Get<double>("latestVersion");
                version.versionURL = latest.Get<string>("versionURL");
                version.mustUpdate = latest.Get<bool>("mustUpdate");
                version.reminderDate = DateTime.Now;
                VCD.insertCoreVersion(version);
                return version.latestVersion > version.currentVersion;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
