/*
 * Static wrappers over folders, files, drive space and hashing that turn errors into fallback
 * values instead of exceptions. Folder helpers build paths under the user's special folders and
 * create them on demand. File helpers return 0, false, -1 or an empty string when an operation
 * fails.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace RenneVan
{
    public class FileSystemHelper
    {

        #region -----------------	Directories	-----------------

        public static String GetAppDataPath(String folder_name)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + folder_name + StringDecryptor.Decrypt("UOoPubI8xNE=");
        }

        public static String GetDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public static String GetDocumentsPath(String folder_name)
        {
            // The path ends in a backslash so callers can append a file name directly; an empty
            // string means the folder could not be created, since EnsureDirectory swallows its
            // errors.
            String s = GetDocumentsPath() + @"\" + folder_name + @"\";
            EnsureDirectory(s);
            if (Directory.Exists(s)) return s;
            return "";
        }

        public static String GetHomePath(String folder_name)
        {
            String s = GetHomePath() + @"\" + folder_name + @"\";
            EnsureDirectory(s);
            if (Directory.Exists(s)) return s;
            return "";
        }

        public static String GetHomePath()
        {
            // The value comes from an environment variable whose name is decrypted at runtime; no
            // trailing separator is added.
            return Environment.GetEnvironmentVariable(StringDecryptor.Decrypt("35TyQjhfXgU="));
        }

        public static void DeleteDirectory(String path)
        {
            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception) { }
        }

        public static void EnsureDirectory(String path)
        {
            if (Directory.Exists(path)) return;
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception) { }
        }

        #endregion

        #region -----------------	Files	-----------------

        /// <summary>
        /// Returns 0 both for a missing or unreadable file and for an empty file, so callers cannot
        /// tell these cases apart.
        /// </summary>
        public static long GetFileSize(String file_path) {
            long file_length = 0;
            try {
                if (File.Exists(file_path))  {
                    using (FileStream fs = File.Open(file_path, FileMode.Open)) {
                        file_length = fs.Length;
                    }
                }
            }
            catch (Exception) { }
            return file_length;
        }

        public static bool MoveFile(String source_path, String destination_path)
        {
            try
            {
                if (File.Exists(source_path))
                {
                    // File.Move fails if the destination already exists, so that file is removed
                    // first; the destination folder is then created so that a move into a new
                    // subfolder succeeds.
                    DeleteFile(destination_path);
                    EnsureDirectory(Path.GetDirectoryName(destination_path));
                    File.Move(source_path, destination_path);
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        public static void DeleteFile(String path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reports the bytes available to the current user, which can be below the drive's total
        /// free space when quotas apply; -1 means the native call failed.
        /// </summary>
        public static long GetDriveFreeBytes(String path){
            long free, total, totalFree;
            if (GetDriveSpaceInfo(path, out free, out total, out totalFree))
                return free;
            return -1;
        }

        [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceEx", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool GetDriveSpaceInfo(string drive, out long freeBytesAvailable, out long totalBytes, out long totalFreeBytes);

        public static string md5OfFile(string path) {
            try {
                using (var stream = File.OpenRead(path))
                {
                    return GetHash<MD5>(stream);
                }
            }
            catch (Exception) { }
            return "";
        }

        /// <summary>
        /// T must expose a public static parameterless Create method, found by reflection (for
        /// example MD5.Create). Each hash byte becomes two lowercase hex digits, so an MD5 result
        /// is 32 characters.
        /// </summary>
        public static String GetHash<T>(Stream stream) where T : HashAlgorithm {
            StringBuilder sb = new StringBuilder();
            T algorithm = (T)typeof(T).GetMethod("Create", new Type[]{}).Invoke(null, null);
            try {
                byte[] hash = algorithm.ComputeHash(stream);
                foreach (byte b in hash) sb.Append(b.ToString("x2"));
            } finally {
                if (algorithm != null) {
                    algorithm.Dispose();
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
