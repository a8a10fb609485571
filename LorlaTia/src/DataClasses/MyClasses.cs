/*
 * Plain data types for JSON files. DbConfig entries make up config.txt, BackupRecord entries make
 * up history.txt, and one BackupSettings makes up settings.txt. BackupSettings uses JsonProperty
 * to map its properties to short JSON keys, so the file keys differ from the property names.
 */
using Newtonsoft.Json;
using RenneVan;
using System;

namespace LorlaTia.DataClasses
{
    /// <summary>
    /// No attributes, so its JSON keys match the property names exactly.
    /// </summary>
    public class UserAccount
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public int Status { get; set; }
        public DateTime RegisteredAt { get; set; }
        public string Address { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>
    /// Class to convert config.txt json
    /// </summary>
    public class DbConfig
    {
        /// <summary>
        /// Without JsonProperty, these lower-case names are the keys written to config.txt.
        /// </summary>
        public string server { get; set; }
        public string user { get; set; }
        public string password { get; set; }
        public string db { get; set; }
    }

    /// <summary>
    /// Class to convert history.txt json
    /// </summary>
    public class BackupRecord
    {
        /// <summary>
        /// The only stored field; AppModel sorts history by it.
        /// </summary>
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// Class to convert settings.txt json
    /// </summary>
    public class BackupSettings
    {
        /// <summary>
        /// Newtonsoft.Json constructs the object first and then sets only the keys it finds, so a
        /// file without "path" keeps this Documents-based default.
        /// </summary>
        [JsonProperty("path")]
        public string BackupPath { get; set; } = FileSystemHelper.GetDocumentsPath("SQLServerBackups");

        [JsonProperty("password")]
        public string password { get; set; }

        [JsonProperty("zip")]
        public bool CompressBackup { get; set; }

        [JsonProperty("autoStart")]
        public bool StartAutomatically { get; set; }

        [JsonProperty("autoBackup")]
        public bool BackupAutomatically { get; set; }

        /// <summary>
        /// An int, so it reads as 0 when the key is absent.
        /// </summary>
        [JsonProperty("autoBackupHrs")]
        public int BackupIntervalHours { get; set; }

        [JsonProperty("minimizeToTray")]
        public bool MinimizeToTray { get; set; }

        [JsonProperty("confirmExit")]
        public bool ConfirmExit { get; set; }

        [JsonProperty("startMinimized")]
        public bool isStartMinimized { get; set; }

        /// <summary>
        /// AppModel.Initialize calls this after loading settings.
        /// </summary>
        public void EnsureBackupFolder()
        {
            FileSystemHelper.EnsureDirectory(this.BackupPath);
        }
    }
}
