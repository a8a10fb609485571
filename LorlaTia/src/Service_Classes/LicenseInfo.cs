/*
 * Reads a local licence file and ties it to the current machine. The constructor base64-decodes
 * the file and checks that it ends with the current GetMachinePart string. It then removes that
 * suffix and 32 more characters and splits the rest on ':' into product name, base64-encoded key
 * and owner. GetMachinePart combines the Documents path, the OS version, the processor count and a
 * WMI UUID. Any exception in the constructor is swallowed, leaving the remaining fields empty.
 */
using RenneVan;
using System;
using System.Management;
using System.Windows;

namespace LorlaTia.Service_Classes
{
    public class LicenseInfo
    {
        /// <summary>
        /// Rebuilt from decrypted parts on every access.
        /// </summary>
        public string LicensePath { get { return FileSystemHelper.GetAppDataPath(StringDecryptor.Decrypt("yLqPgw30M+psq0kNF1umZvUtjEEIhDeT")) + StringDecryptor.Decrypt("yLqPgw30M+psq0kNF1umZoMJM0z15Qt7"); } }
        public string ProductKey = "";
        public string LicenseOwner = "";
        public string ProductName = "";

        public LicenseInfo()
        {
            try
            {
                // Starts empty so that any failed check leaves the key blank.
                ProductKey = "";
                if (System.IO.File.Exists(LicensePath))
                {
                    string fileContent = "";
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(LicensePath))
                        fileContent = sr.ReadToEnd();
                    // Step 1. Remove base 64
                    fileContent = ConversionHelper.Base64Decode(fileContent);
                    // Decoded content of 128 characters or fewer is ignored.
                    if (fileContent.Length > 128)
                    {
                        string kp = GetMachinePart();


                        // A file written where the Documents path, OS version, CPU count or UUID
                        // differ won't match, so nothing is read. A machine part longer than the
                        // content makes Substring throw, and the catch handles it.
                        if (fileContent.Substring(fileContent.Length - kp.Length, kp.Length) == kp)
                        {
                            // With decoded "Name:K:Owner" + 32 characters + machine part, these
                            // steps leave "Name:K:Owner", where K is the base64 key.
                            fileContent = fileContent.Substring(0, fileContent.Length - kp.Length);
                            fileContent.Substring(fileContent.Length - 32, 32);
                            fileContent = fileContent.Substring(0, fileContent.Length - 32);
                            // With fewer than three parts, indexing throws. Fields assigned before
                            // the throw keep their values.
                            string[] tp = fileContent.Split(':');
                            ProductName = tp[0];
                            ProductKey = ConversionHelper.Base64Decode(tp[1]);
                            LicenseOwner = tp[2];
                        }
                    }

                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The machine part that ends the licence file, so a file copied to another machine is not
        /// read back.
        /// </summary>
        public static string GetMachinePart()
        {
            string docs = ConversionHelper.Base64Encode(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            string os = ConversionHelper.Base64Encode(Environment.OSVersion.VersionString);
            string cpus = ConversionHelper.Base64Encode(Environment.ProcessorCount.ToString());
            // The parts are joined in a fixed order: decrypted prefix, Documents path, CPU count,
            // OS version, UUID. Changing that order changes the suffix, so existing files would no
            // longer match.
            return ConversionHelper.Base64Encode(StringDecryptor.Decrypt("SjdudfKazG4="))
                + docs
                + cpus
                + os
                + GetSystemUuid();
        }

        /// <summary>
        /// Returns 160 when the key passes, 159 for a wrong length and 313 when the two compared
        /// characters differ. If HexCharToInt gives 0 to 15, hp lies in 15..90 and tp in 15..150.
        /// Example: cd[12]='F' and cd[7]='F' give hp=15 and tp=75.
        /// </summary>
        public int CheckKeyChecksum(string cd)
        {
            if (160 != cd.Length)
            {
                return 159;
            }
            else
            {
                char hch = cd[12];
                char tch = cd[7];
                int hp = 90 - ConversionHelper.HexCharToInt(hch) * 5;
                int tp = hp + ConversionHelper.HexCharToInt(tch) * 4;
                char hc = cd[hp];
                char tc = cd[tp];
                if (hc != tc)
                {
                    return (cd.Length * 2) - 7;
                }
                return cd.Length;
            }
        }

        /// <summary>
        /// Joins three WMI results, each preceded by its own decrypted label.
        /// </summary>
        public static string GetHardwareInfo()
        {
            return string.Concat(
                    StringDecryptor.Decrypt("CDrLODbemsc="),
                    Identifier(StringDecryptor.Decrypt("/QuHGelBaAdCbKplPjK7jw=="), StringDecryptor.Decrypt("mprHcHgkFFQ="))
            ,
                    StringDecryptor.Decrypt("Afr8SXzv2L0="),
                    Identifier(StringDecryptor.Decrypt("XO2CchNIidoutnqlY0NrRA=="), StringDecryptor.Decrypt("lpwunyyedqnAbly+W0G6Dw=="))
            ,
                    StringDecryptor.Decrypt("myz4k3BKG3M="),
                    Identifier(StringDecryptor.Decrypt("GjCwHhYihPdb0QXioKxTwFdthvGDiF4c"), StringDecryptor.Decrypt("ZKKusfY57dTY0WxkgccYew==")));
        }

        /// <summary>
        /// Appends the named property of each returned object plus a separator string. Objects
        /// whose property can't be read are skipped, and no results give "".
        /// </summary>
        private static string Identifier(string requestString, string dataString)
        {
            string identifier = "";
            ManagementObjectSearcher query = new ManagementObjectSearcher(StringDecryptor.Decrypt("I6cbXP86R3s1tcDr/T24Nw==") + requestString);
            foreach (ManagementObject share in query.Get())
            {
                try
                {
                    identifier = identifier + share[dataString].ToString() + StringDecryptor.Decrypt("jSwhR0iryow=");
                }
                catch
                {
                }
            }
            return identifier;
        }

        public static string GetSystemUuid()
        {
            // Returns the property from the first object where it can be read. If none can, it
            // returns a fixed decrypted fallback.
            ManagementObjectSearcher query = new ManagementObjectSearcher(StringDecryptor.Decrypt("I6cbXP86R3tjJ9I1FwF3UjH8G6AdEq6AhpE86pjN0YQ="));
            foreach (ManagementObject share in query.Get())
            {
                try
                {
                    return share[StringDecryptor.Decrypt("mprHcHgkFFQ=")].ToString();
                }
                catch
                {
                }
               
            }
            return StringDecryptor.Decrypt("2x0fqsnITPo=");
        }

        public string EncryptedOwner
        {
            get
            {
                // Gives the base64 of the owner, or of a fixed decrypted default when there is no
                // owner.
                if (HasOwner)
                {
                    return ConversionHelper.Base64Encode(LicenseOwner);
                }
                else
                {
                    return ConversionHelper.Base64Encode(StringDecryptor.Decrypt("xR2qg2h7nTopC3FVUiUrSQ=="));
                }
            }
        }

        public bool HasOwner
        {
            // An owner of only whitespace counts as no owner.
            get { return "" != LicenseOwner.Trim(); }
        }
    }

}
