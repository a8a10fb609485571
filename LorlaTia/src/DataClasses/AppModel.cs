/*
 * Holds the application's saved state (database connections, backup history and backup settings)
 * and keeps each in a JSON text file under a per-user data folder. Initialize sets the product
 * strings, creates the folder, then loads config, history and settings in turn, and finally
 * creates the backup folder named by the loaded settings. Each Load method replaces its member
 * with the parsed file and falls back to an empty default when reading or parsing fails. When the
 * file is missing, it writes an empty default file and leaves the member as it was. Each Save
 * method overwrites its file with the whole member. History is kept newest first, and
 * LatestHistoryTime follows its newest timestamp.
 */
using Newtonsoft.Json;
using RenneVan;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
namespace LorlaTia.DataClasses
{
    public class AppModel
	{
        /// <summary>
        /// File paths are built by appending names such as "config.txt" directly to this string,
        /// with no separator added.
        /// </summary>
        public string DataFolder = FileSystemHelper.GetAppDataPath("SQLServerDataBackup");
        public ObservableCollection<DbConfig> Connections = new ObservableCollection<DbConfig>();
        public ObservableCollection<BackupRecord> History = new ObservableCollection<BackupRecord>();
        public BackupSettings Settings = new BackupSettings();
        /// <summary>
        /// Stays null until history with at least one record is loaded or an entry is added.
        /// </summary>
        public DateTime? LatestHistoryTime = null;

        /// <summary>
        /// Initialize sets all of these except ReleaseTag; until then they are empty strings.
        /// </summary>
        public string ProductTitle = "";
        public string ProductEdition = "";
        public string ProductUrl = "";
        public string SupportEmail = "";
        public string ProductCode = "";
        public string ReleaseTag = "";

        public void Initialize()
        {
            ProductTitle = StringDecryptor.Decrypt("yLqPgw30M+rtwqh6LZOiOgCL9FF1GNDa");
            ProductEdition = StringDecryptor.Decrypt("m+PX6e56k0cKwNIgRI6zFdjRbGSBxxh7");
            ProductUrl = StringDecryptor.Decrypt("LsdVz0A23hXaQxCQrZMPBBgIP5+6AzTwgZRmWCVjoCzY0WxkgccYew==");
            SupportEmail = StringDecryptor.Decrypt("Jg8nEgGY0vQv2RWHOpBvfDZcvN7eIS1CxoJiuKLwWMjY0WxkgccYew==");
            ProductCode = StringDecryptor.Decrypt("C/FEJmc7DPUzxC5oAUrtyIyAXdN+JtzsjqSPqLmzJ+XY0WxkgccYew==");

            // The folder must exist before the loads, because their missing-file branches write
            // into it.
            FileSystemHelper.EnsureDirectory(DataFolder);
            LoadConfig();
            LoadHistory();
            LoadSettings();
            // Runs after LoadSettings, so it creates the folder from the loaded BackupPath rather
            // than the default one.
            Settings.EnsureBackupFolder();
        }

        public void LoadConfig()
        {
            if (File.Exists(DataFolder + "config.txt"))
            {
                try
                {
                    string jsonConfig = File.ReadAllText(DataFolder + "config.txt");
                    // A file containing JSON null deserializes to null, so the ?? keeps
                    // Connections non-null.
                    Connections = JsonConvert.DeserializeObject<ObservableCollection<DbConfig>>(jsonConfig) ?? new ObservableCollection<DbConfig>();

                }
                catch
                {
                    Connections = new ObservableCollection<DbConfig>();

                }
            }
            else
            {
                // Writes an empty JSON array and leaves the in-memory Connections unchanged.
                File.WriteAllText(DataFolder + "config.txt", JsonConvert.SerializeObject(new ObservableCollection<DbConfig>()));
            }
        }

        public void LoadSettings()
        {
            if (File.Exists(DataFolder + "settings.txt"))
            {
                try
                {
                    string jsonConfig = File.ReadAllText(DataFolder + "settings.txt");
                    Settings = JsonConvert.DeserializeObject<BackupSettings>(jsonConfig) ?? new BackupSettings();
                }
                catch
                {
                    Settings = new BackupSettings();
                }
            }
            else
            {
                File.WriteAllText(DataFolder + "settings.txt"
                    , JsonConvert.SerializeObject(new BackupSettings()));
            }
        }

        public void LoadHistory()
        {
            if (File.Exists(DataFolder + "history.txt"))
            {
                try
                {
                    string jsonHistory = File.ReadAllText(DataFolder + "history.txt");
                    // If the file holds JSON null, history is null and the next line throws; the
                    // catch below then leaves History empty.
                    ObservableCollection<BackupRecord> history = JsonConvert.DeserializeObject<ObservableCollection<BackupRecord>>(jsonHistory);
                    // Sorts newest first: timestamps at 10:00, 12:00 and 11:00 become 12:00,
                    // 11:00, 10:00.
                    this.History = new ObservableCollection<BackupRecord>(history.OrderByDescending(x => { return x.Timestamp; }).ToList());


                    // Takes the newest record; an empty history leaves LatestHistoryTime
                    // unchanged.
                    BackupRecord latest = History.OrderByDescending(x => { return x.Timestamp; }).FirstOrDefault();
                    if (latest != null)
                    {
                        LatestHistoryTime = latest.Timestamp;
                    }
                }
                catch
                {
                    // LatestHistoryTime is not reset here and keeps any earlier value.
                    History = new ObservableCollection<BackupRecord>();

                }
            }
            else
            {
                File.WriteAllText(this.DataFolder + "history.txt", JsonConvert.SerializeObject(new ObservableCollection<BackupRecord>()));
            }
        }

        public void SaveHistory()
        {
            File.WriteAllText(DataFolder + "history.txt", JsonConvert.SerializeObject(this.History));
        }

        public void AddHistoryEntry()
        {
            // Inserting at index 0 keeps the newest-first order that LoadHistory produces.
            this.History.Insert(0, new BackupRecord()
            {
                Timestamp = DateTime.Now
            });
            // If this write throws, the new entry stays in memory but LatestHistoryTime is not
            // updated.
            this.SaveHistory();


            BackupRecord latest = History.OrderByDescending(x => { return x.Timestamp; }).FirstOrDefault();
            if (latest != null)
            {
                LatestHistoryTime = latest.Timestamp;
            }
        }
        
        internal void SaveConfig()
        {
            File.WriteAllText(DataFolder + "config.txt", JsonConvert.SerializeObject(Connections));
        }

        internal void SaveSettings()
        {
            File.WriteAllText(DataFolder + "settings.txt", JsonConvert.SerializeObject(Settings));
        }

        internal Version GetAppVersion()
        {
            // Reads the version from the assembly file on disk at the executing assembly's
            // location.
            return AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version;
        }
    }

}
