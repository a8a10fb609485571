/*
 * Describes a release by version, date, size and download URL, and compares its version string
 * with a running Version. A null or malformed version string makes both comparisons throw.
 */
using System;
using System.Security.Cryptography;
using Newtonsoft.Json;


namespace RenneVan
{
    public class UpdateInfo
    {
        public string version { get; set; }
        public string date { get; set; }

        public string size { get; set; }

        public bool IsNewerThan(Version _currentVersion)
        {
            if (new Version(this.version) > _currentVersion)
                return true;
            return false;
        }

        //for the validation that in the same major version number. e.g, 2.*.yyyyMMdd.1312
        public bool IsSameMajorAndNewer(Version _currentVersion)
        {
            // Only a release with the same Major number qualifies, so 3.0 against a current 2.9
            // gives false.
            var tempVer = new Version(this.version);
            if (tempVer.Major != _currentVersion.Major)
                return false;

            if (tempVer > _currentVersion)
                return true;
            return false;
        }

        public string DownloadUrl { get; set; }
    }
}
