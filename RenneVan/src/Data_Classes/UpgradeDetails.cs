/*
 * Holds an upgrade's version, date, size, URLs and message as strings, either all empty or partly
 * copied from an UpdateInfo.
 */
namespace RenneVan.Data_Classes
{
    public class UpgradeDetails
    {

        public string upgradeVersion { get; set; }
        public string upgradeDate { get; set; }
        public string upgradeSize { get; set; }
        public string upgradePackageUrl { get; set; }
        public string upgradeOrderUrl { get; set; }
        public string upgradeMessage { get; set; }

        /// <summary>
        /// Every property starts as an empty string rather than null.
        /// </summary>
        public UpgradeDetails()
        {
            this.upgradeVersion = "";
            this.upgradeDate = "";
            this.upgradeSize = "";
            this.upgradePackageUrl = "";
            this.upgradeOrderUrl = "";
            this.upgradeMessage = "";
        }

        /// <summary>
        /// updateInfo must not be null, since each of its fields is read directly; the order URL
        /// and message are not copied and stay empty.
        /// </summary>
        public UpgradeDetails(UpdateInfo updateInfo)
        {
            this.upgradeVersion = updateInfo.version;
            this.upgradeDate = updateInfo.date;
            this.upgradeSize = updateInfo.size;
            this.upgradePackageUrl = updateInfo.DownloadUrl;
            this.upgradeOrderUrl = "";
            this.upgradeMessage = "";
        }

    }
}
