/*
 * Asks a server about updates. The constructor sets the shared static server address. The two
 * static methods append a decrypted path, send the product code, the latest flag and keyHash as
 * query values, and deserialize the JSON reply. serverAddress stays null until an instance has
 * been constructed. Any exception during the request or deserialization makes a method return
 * null.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace RenneVan
{
    public class UpdateService
    {
        static private string serverAddress {
            get;
            set;
        }
        public UpdateService()
        {
            serverAddress = StringDecryptor.Decrypt(@"OlrdDxMdBXmYztN98g+VYAWW1z9Irm2TZEJGsl3GmskDz8XXhPywTw==");
        }

        public static UpdateInfo GetLatestUpdate(string authToken, string productCodeName, bool isLatest,string keyHash)
        {
            try
            {
                HttpApiClient client = new HttpApiClient("");
                var nm_value = new NameValueCollection();
                nm_value["productCodeName"] = productCodeName;
                nm_value["isLatest"] = isLatest.ToString();
                nm_value["keyHahs"] = keyHash;

                return JsonConvert.DeserializeObject<UpdateInfo>(client.GetWithQuery(serverAddress + StringDecryptor.Decrypt(@"FSiYyoCgsOa9l/Z/tOAWoA=="), nm_value));
            }
            catch
            {
            }
            return null;
        }

        public static RenneVan.Data_Classes.UpgradeDetails GetUpdateCheckResult(string authToken, System.Version currentVersion, string productCodeName, bool isLatest,string keyHash)
        {
            try
            {
                HttpApiClient client = new HttpApiClient("");
                var nm_value = new NameValueCollection();
                nm_value["productCodeName"] = productCodeName;
                nm_value["isLatest"] = isLatest.ToString();
                nm_value["keyHahs"] = keyHash;

                // Unlike GetLatestUpdate, this also sends the running version, and the reply is
                // read as UpgradeDetails.
                nm_value["currentVersion"] = currentVersion.ToString();

                return JsonConvert.DeserializeObject<RenneVan.Data_Classes.UpgradeDetails>(client.GetWithQuery(serverAddress + StringDecryptor.Decrypt(@"w1HcDqFG0SdOSLp31Ru+Xw=="), nm_value));
            }
            catch
            {

            }
            return null;
        }
    }
}
