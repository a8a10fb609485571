/*
 * Fills in the name, version and registration lines when the window loads, so License must be set
 * before the window is shown. The close button only closes the window.
 */
namespace LorlaTia.Windows {
	using LorlaTia.Service_Classes;
	using System.Reflection;
	using System.Windows;

	/// <summary>
	/// Shows the program's name, its version and whom the copy is registered to.
	/// </summary>
	public partial class AboutWindow : Window {
		public LicenseInfo License { get; set; }

		public AboutWindow() {
			InitializeComponent();
		}

		private void WindowLoaded(object sender, RoutedEventArgs e) {
			ProductNameText.Text = Properties.Resources.AppName;
			// The version is read from the metadata of the assembly file on disk at the executing
			// assembly's location.
			VersionText.Text = "Version " + AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version.ToString();
			// A null License is treated like one without an owner, and both show "Unregistered".
			if(License != null && License.HasOwner) {
				RegisteredText.Text = "Registered to " + License.LicenseOwner;
			}
			else {
				RegisteredText.Text = "Unregistered";
			}
		}

		private void CloseClicked(object sender, RoutedEventArgs e) {
			Close();
		}
	}
}
