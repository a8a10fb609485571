using RenneVan;
using System;
using System.Management;
using System.Windows;

namespace LorlaTia.Service_Classes
{
    public class LicenseInfo
    {
        public string LicensePath { get { return DirectoryHelper.GetDataDirectory(TextDecoder.__ds("yLqPgw30M+psq0kNF1umZvUtjEEIhDeT")) + TextDecoder.__ds("yLqPgw30M+psq0kNF1umZoMJM0z15Qt7"); } }
        public string ProductKey = "";
        public string LicenseOwner = "";
        public string ProductName = "";

        public LicenseInfo()
        {
            try
            {
                ProductKey = "";
                if (System.IO.File.Exists(LicensePath))
                {
                    string fileContent = "";
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(LicensePath))
                        fileContent = sr.ReadToEnd();
                    // Step 1. Remove base 64
                    fileContent = NavigationHelper.Base64Decode(fileContent);
                    if (fileContent.Length > 128)
                    {
                        string docs = NavigationHelper.Base64Encode(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                        string os = NavigationHelper.Base64Encode(Environment.OSVersion.VersionString);
                        string cpus = NavigationHelper.Base64Encode(Environment.ProcessorCount.ToString());
                        string kp = NavigationHelper.Base64Encode(TextDecoder.__ds("SjdudfKazG4="))
                            + docs
                            + cpus
                            + os
                            + GetSystemUuid();


                        if (fileContent.Substring(fileContent.Length - kp.Length, kp.Length) == kp)
                        {
                            fileContent = fileContent.Substring(0, fileContent.Length - kp.Length);
                            fileContent.Substring(fileContent.Length - 32, 32);
                            fileContent = fileContent.Substring(0, fileContent.Length - 32);
                            string[] tp = fileContent.Split(':');
                            ProductName = tp[0];
                            ProductKey = NavigationHelper.Base64Decode(tp[1]);
                            LicenseOwner = tp[2];
                        }
                    }

                }
            }
            catch (Exception)
            {
            }

        }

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
                int hp = 90 - NavigationHelper.CharToInt(hch) * 5;
                int tp = hp + NavigationHelper.CharToInt(tch) * 4;
                char hc = cd[hp];
                char tc = cd[tp];
                if (hc != tc)
                {
                    return (cd.Length * 2) - 7;
                }
                return cd.Length;
            }
        }

        public static string GetHardwareInfo()
        {
            return string.Concat(
                    TextDecoder.__ds("CDrLODbemsc="),
                    Identifier(TextDecoder.__ds("/QuHGelBaAdCbKplPjK7jw=="), TextDecoder.__ds("mprHcHgkFFQ="))
            ,
                    TextDecoder.__ds("Afr8SXzv2L0="),
                    Identifier(TextDecoder.__ds("XO2CchNIidoutnqlY0NrRA=="), TextDecoder.__ds("lpwunyyedqnAbly+W0G6Dw=="))
            ,
                    TextDecoder.__ds("myz4k3BKG3M="),
                    Identifier(TextDecoder.__ds("GjCwHhYihPdb0QXioKxTwFdthvGDiF4c"), TextDecoder.__ds("ZKKusfY57dTY0WxkgccYew==")));
        }

        private static string Identifier(string requestString, string dataString)
        {
            string identifier = "";
            ManagementObjectSearcher query = new ManagementObjectSearcher(TextDecoder.__ds("I6cbXP86R3s1tcDr/T24Nw==") + requestString);
            foreach (ManagementObject share in query.Get())
            {
                try
                {
                    identifier = identifier + share[dataString].ToString() + TextDecoder.__ds("jSwhR0iryow=");
                }
                catch
                {
                }
            }
            return identifier;
        }

        public static string GetSystemUuid()
        {
            ManagementObjectSearcher query = new ManagementObjectSearcher(TextDecoder.__ds("I6cbXP86R3tjJ9I1FwF3UjH8G6AdEq6AhpE86pjN0YQ="));
            foreach (ManagementObject share in query.Get())
            {
                try
                {
                    return share[TextDecoder.__ds("mprHcHgkFFQ=")].ToString();
                }
                catch
                {
                }
               
            }
            return TextDecoder.__ds("2x0fqsnITPo=");
        }

        public string EncryptedOwner
        {
            get
            {
                if (HasOwner)
                {
                    return NavigationHelper.Base64Encode(LicenseOwner);
                }
                else
                {
                    return NavigationHelper.Base64Encode(TextDecoder.__ds("xR2qg2h7nTopC3FVUiUrSQ=="));
                }
            }
        }

        public bool HasOwner
        {
            get { return "" != LicenseOwner.Trim(); }
        }
    }

}
