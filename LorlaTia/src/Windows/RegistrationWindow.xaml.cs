namespace LorlaTia.Windows {
	using LorlaTia.DataClasses;
	using LorlaTia.Service_Classes;
	using Newtonsoft.Json;
	using RenneVan;
	using System.Collections.Specialized;
	using System.IO;
	using System.Windows;

	/// <summary>
	/// Sends the owner's email and product key to the registration service and, when the service
	/// confirms them, writes the licence file that LicenseInfo reads.
	/// </summary>
	public partial class RegistrationWindow : Window {
		public AppModel AppInfo { get; set; }

		public RegistrationWindow() {
			InitializeComponent();
		}

		private void RegisterClicked(object sender, RoutedEventArgs e) {
			LicenseInfo license = new LicenseInfo();
			string email = EmailTextBox.Text.Trim();
			string key = ProductKeyTextBox.Text.Trim();

			if(160 != license.CheckKeyChecksum(key)) {
				MessageBox.Show("The product key is not valid.", Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			NameValueCollection parameters = new NameValueCollection();
			parameters["key"] = key;
			parameters["email"] = email;
			parameters["productCode"] = AppInfo.ProductCode;
			parameters["hardware"] = LicenseInfo.GetHardwareInfo();
			string answer = new HttpApiClient("").PostForm(AppInfo.ProductUrl, parameters);

			RegistrationResult result = null;
			try {
				result = JsonConvert.DeserializeObject<RegistrationResult>(answer);
			}
			catch {
			}
			if(result == null || string.IsNullOrEmpty(result.Hash) || string.IsNullOrEmpty(result.Key)) {
				MessageBox.Show("Registration failed. Please check the email and the product key.", Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
				return;
			}

			// Product name, Base64 key and owner, then the hash and the machine part, in the
			// layout the LicenseInfo constructor reads back.
			string content = AppInfo.ProductTitle + ":" + ConversionHelper.Base64Encode(result.Key) + ":" + email
				+ result.Hash
				+ LicenseInfo.GetMachinePart();
			string licensePath = license.LicensePath;
			FileSystemHelper.EnsureDirectory(Path.GetDirectoryName(licensePath));
			File.WriteAllText(licensePath, ConversionHelper.Base64Encode(content));

			MessageBox.Show("Thank you for registering.", Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
			Close();
		}
	}
}
