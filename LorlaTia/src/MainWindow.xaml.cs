/*
 * Main window of a desktop tool that exports SQL Server tables to JSON backup folders, with a
 * configuration list, settings, licensing and feedback around it. A click on Backup Now, or the
 * /backup argument at start, hands a copy of the saved connections to a BackgroundWorker. For each
 * database, WorkerDoWork reads every table into memory and writes one JSON file per table, and may
 * zip the result. It sends ProgressReport objects that WorkerProgressChanged shows on the UI
 * thread, and WorkerCompleted records history and sets the run button's text. The window can hide
 * to a tray icon instead of closing, and only the tray Exit item or the end of an automatic run
 * really closes it.
 */
namespace LorlaTia {
	using Newtonsoft.Json;
	using LorlaTia.DataClasses;
	using LorlaTia.Service_Classes;
	using LorlaTia.Windows;
	using RenneVan;
	using RenneVan.Data_Classes;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Data;
	using System.Data.SqlClient;
	using System.Diagnostics;
	using System.IO;
	using System.IO.Compression;
	using System.Linq;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;

	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window {
		#region Events
		/// <summary>
		/// Start of the current backup run, set in BackupNowButtonClicked; the timer subtracts it
		/// from the clock to show elapsed time.
		/// </summary>
		private DateTime eventStartTime;

		/// <summary>
		/// Ticks once a second while a run is active, driving the elapsed-time label; it is started
		/// and stopped by the backup handlers.
		/// </summary>
		System.Timers.Timer eventTimer;
		#endregion

		#region variable
		/// <summary>
		/// Tells WorkerProgressChanged which progress bar, if any, the report's number is for; Info
		/// and TableRows only add a log line.
		/// </summary>
		public enum ProgressStates { DbDone, Starting, TableCount, TableDone, Idle, TableRows, Info };

		/// <summary>
		/// Payload passed as UserState with each ReportProgress call: the log text plus the server
		/// and database names shown in the header labels.
		/// </summary>
		public class ProgressReport {
			public string comments { get; set; }

			public string server { get; set; }

			public string database { get; set; }

			public ProgressStates state { get; set; }

			public ProgressReport(ProgressStates _state, string comment, string _server, string _database) {
				state = _state;
				comments = comment;
				server = _server;
				database = _database;
			}
		}

		/// <summary>
		/// Set only by the tray Exit item and by the end of an automatic backup, so that
		/// WindowClosingEvent lets the window really close instead of hiding it.
		/// </summary>
		private bool IsExit = false;
		/// <summary>
		/// True when the process was started with /backup; WorkerCompleted then closes the
		/// application after the run.
		/// </summary>
		private bool IsAutoBackup = false;

		/// <summary>
		/// Rebuilt after the registration dialog, so HasOwner, LicenseOwner and ProductKey reflect
		/// the current registration.
		/// </summary>
		private LicenseInfo cyronoMain { get; set; }

		private AppModel appModel = new AppModel();

		private System.Windows.Forms.NotifyIcon notifyIcon = new System.Windows.Forms.NotifyIcon();

		/// <summary>
		/// A single worker serves every run; its IsBusy flag is what stops a second run from
		/// starting while one is active.
		/// </summary>
		private System.ComponentModel.BackgroundWorker bw = new System.ComponentModel.BackgroundWorker();

		/// <summary>
		/// Tag of the chosen feedback category border, sent with the feedback as TagItem;
		/// WindowLoaded sets it to the first option.
		/// </summary>
		public string SelectedTag = "";
		#endregion

		public MainWindow() {
			InitializeComponent();

			//init
			appModel.Initialize();
			cyronoMain = new LicenseInfo();
			// A registered copy hides the register button; an unregistered one keeps it and is
			// limited to three configurations in AddConfiguration.
			if(cyronoMain.HasOwner) {
				RegisterButton.Visibility = Visibility.Collapsed;
			}
			else {
				RegisterButton.Visibility = Visibility.Visible;
			}
		}

		#region Event
		private void WindowLoaded(object sender, RoutedEventArgs e) {
			//event start minimized
			if(appModel.Settings.isStartMinimized) {
				EventMinimizeWindow();
			}

			//view
			viewTab();

			//Timer
			eventTimer = new System.Timers.Timer();
			eventTimer.Interval = 1000;
			eventTimer.Elapsed += EventTimer_Elapsed;

			//init background worker
			bw.DoWork += new System.ComponentModel.DoWorkEventHandler(
				this.WorkerDoWork);
			bw.WorkerReportsProgress = true;
			bw.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(
				this.WorkerProgressChanged);
			bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(
				this.WorkerCompleted);
			bw.WorkerSupportsCancellation = true;

			//event system tray
			System.Windows.Forms.MenuItem systemTrayContextMenu_MenuItem_MainWindow = new System.Windows.Forms.MenuItem("Show Main Window");
			systemTrayContextMenu_MenuItem_MainWindow.Click +=
							new System.EventHandler(this.MainWindowClick);
			notifyIcon.DoubleClick += new System.EventHandler(this.MainWindowClick);

			System.Windows.Forms.MenuItem systemTrayContextMenu_MenuItem_Exit = new System.Windows.Forms.MenuItem("Exit");
			systemTrayContextMenu_MenuItem_Exit.Click += new System.EventHandler(this.ExitApplication);
			System.Windows.Forms.ContextMenu systemTrayMenu = new System.Windows.Forms.ContextMenu();
			systemTrayMenu.MenuItems.Add(systemTrayContextMenu_MenuItem_MainWindow);
			systemTrayMenu.MenuItems.Add(systemTrayContextMenu_MenuItem_Exit);

			//product tag
			SelectedTag = OptionBorderOne.Tag as string;
			OptionBorderOne.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.CornflowerBlue);

			//system tray
			notifyIcon.Icon = Properties.Resources.main_app;
			notifyIcon.Text = "SQLServer Data Backup";
			notifyIcon.ContextMenu = systemTrayMenu;
			notifyIcon.Visible = true;

			//other
			Version version = System.Reflection.AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version;
			this.Title = this.Title + " - v." + version.ToString();
			DataContext = appModel;

			//check Autobackup
			string[] inputArguments = Environment.GetCommandLineArgs();
			// Only the first argument is checked, and it must be exactly "/backup"; any other
			// argument leaves the window idle.
			if(inputArguments.Length > 1) {
				if("/backup" == inputArguments[1]) {
					IsAutoBackup = true;
					BackupNowButtonClicked(null, null);
				}
			}
		}

		/// <summary>
		/// Picks the progress tab for the home view: index 3 when there are no connections, 1 while
		/// a run is in progress, 0 otherwise.
		/// </summary>
		private void viewTab() {
			if(appModel.Connections.Count == 0) {
				ProgressTabs.SelectedIndex = 3;
			}
			else {
				if(bw.IsBusy) {
					ProgressTabs.SelectedIndex = 1;
				}
				else {
					ProgressTabs.SelectedIndex = 0;
				}
			}
			MainTabs.SelectedIndex = 0;
		}

		private void GotoBackupView() {
			MainTabs.SelectedIndex = 1;
		}

		private void GotoConfigView() {
			MainTabs.SelectedIndex = 2;
		}

		private void GotoOptionsView() {
			MainTabs.SelectedIndex = 3;
		}

		private void GotoFeedbackView() {
			MainTabs.SelectedIndex = 4;
		}
		#endregion

		#region bw
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a pool thread, so the label is updated through the
		/// dispatcher. The hh format drops whole days, so a run of 25 hours shows 01:00:00.
		/// </summary>
		private void EventTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			TimeSpan timeSpan = DateTime.Now - eventStartTime;

			App.Current.Dispatcher.Invoke(delegate {
				ElapsedText.Text = timeSpan.ToString(@"hh\:mm\:ss");
			});
		}

		/// <summary>
		/// Sets IsExit before Close so that WindowClosingEvent does not turn the close into a hide.
		/// </summary>
		private void ExitApplication(object sender, EventArgs e) {
			IsExit = true;

			notifyIcon.Visible = false;
			Close();
		}

		private void MainWindowClick(object sender, EventArgs e) {
			Show();
			WindowState = WindowState.Normal;
		}

		/// <summary>
		/// Runs on the UI thread after WorkerDoWork returns, whether it finished, was cancelled or
		/// threw. Setting DataContext to null and back makes the bindings re-read appModel, which
		/// now holds the new history entry.
		/// </summary>
		private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			DatabaseProgressBar.Value = 0;
			TableProgressBar.Value = 0;
			eventTimer.Stop();

			appModel.AddHistoryEntry();

			DataContext = null;
			DataContext = appModel;

			// A failure outside the per-database try ends the run with e.Error set. It is logged,
			// and the button shows how the run ended.
			if(e.Error != null) {
				LogList.Items.Add(new ListBoxItem { Content = "Error: " + e.Error.Message });
				RunButton.Content = "Error";
			}
			else if(e.Cancelled) {
				RunButton.Content = "Cancelled";
			}
			else {
				RunButton.Content = "OK";
			}

			// An automatic run ends the process here, whatever the outcome.
			if(IsAutoBackup) {
				IsExit = true;
				Close();
			}
		}

		/// <summary>
		/// Runs on the UI thread for each ReportProgress call. The ProgressPercentage field carries
		/// an index or count, not a percentage. A DbDone report with value 2 out of 3 connections
		/// moves the database bar to 2, whose Maximum was set to the connection count.
		/// </summary>
		private void WorkerProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
			ProgressReport progressReport = e.UserState as ProgressReport;
			ListBoxItem logItem = new ListBoxItem {
				Content = progressReport.comments
			};
			LogList.Items.Add(logItem);
			LogList.ScrollIntoView(logItem);
			ServerText.Text = progressReport.server;
			DatabaseText.Text = progressReport.database;

			switch(progressReport.state) {
				case ProgressStates.DbDone:
					DatabaseProgressBar.Value = e.ProgressPercentage;
					break;

				case ProgressStates.TableDone:
					TableProgressBar.Value = e.ProgressPercentage;
					break;

				// The table bar's Maximum is reset for each database from its table count, so
				// TableDone values 1, 2, 3 fill a three-table database.
				case ProgressStates.TableCount:
					TableProgressBar.Maximum = e.ProgressPercentage;
					break;
			}
		}

		/// <summary>
		/// Null parts become empty strings. MultipleActiveResultSets is on, so the COUNT and SELECT
		/// commands can share one open connection.
		/// </summary>
		private static string BuildConnectionString(string server, string database, string user, string password) {
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder {
				DataSource = server ?? string.Empty,
				InitialCatalog = database ?? string.Empty,
				PersistSecurityInfo = true,
				UserID = user ?? string.Empty,
				Password = password ?? string.Empty,
				MultipleActiveResultSets = true
			};
			return builder.ConnectionString;
		}

		/// <summary>
		/// Runs on the worker thread and must not touch controls; all display goes through
		/// ReportProgress. Cancellation is checked only at the start of each database, so a cancel
		/// lets the current database finish first.
		/// </summary>
		private void WorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
			ObservableCollection<DbConfig> configurations = e.Argument as ObservableCollection<DbConfig>;
			BackgroundWorker backgroundWorker = sender as BackgroundWorker;
			int databaseIndex = 1;

			foreach(DbConfig configuration in configurations) {
				if(backgroundWorker.CancellationPending) {
					e.Cancel = true;
					return;
				}

				backgroundWorker.ReportProgress(
					0,
					new ProgressReport(
						ProgressStates.Info,
						"DB: " + configuration.db, configuration.server, "Loading..."));

				// The server name is used as a folder name, with backslash, '*' and '?' replaced
				// by '_'. For example HOST\SQLEXPRESS becomes HOST_SQLEXPRESS, giving
				// BackupPath\HOST_SQLEXPRESS\DB\yyyy-MM-dd-HH-mm-ss.
				string backupFolderPath = configuration.server;
				backupFolderPath = backupFolderPath.Replace("\\", "_");
				backupFolderPath = backupFolderPath.Replace("*", "_");
				backupFolderPath = backupFolderPath.Replace("?", "_");
				// The name is appended to BackupPath with no separator in between. This relies on
				// BackupPath ending in '\', which ChangeFolderClicked adds.
				backupFolderPath = appModel.Settings.BackupPath + backupFolderPath;
				// The folders are created before the try, so the timestamp folder exists even when
				// the connection then fails. An exception from these calls is not caught per
				// database and ends the whole run.
				FileSystemHelper.EnsureDirectory(backupFolderPath);
				backupFolderPath = backupFolderPath + @"\" + configuration.db;
				FileSystemHelper.EnsureDirectory(backupFolderPath);
				backupFolderPath = backupFolderPath + @"\" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
				FileSystemHelper.EnsureDirectory(backupFolderPath);

				SqlConnection connection = new SqlConnection(BuildConnectionString(configuration.server, configuration.db, configuration.user, configuration.password));

				try {
					connection.Open();

					List<(string schemaName, string tableName)> tableNames = new List<(string schemaName, string tableName)>();

					// No filter on TABLE_TYPE is applied, so every row the schema collection
					// returns is exported.
					foreach(DataRow row in connection.GetSchema("Tables").Rows) {
						// Columns 1 and 2 of the "Tables" schema collection are TABLE_SCHEMA and
						// TABLE_NAME. The catalog column comes before them.
						var tableName = (string)row[2];
						tableNames.Add(((string)row[1], tableName));
					}

					int tableIndex = 1;

					// The table count is sent as the progress value so that WorkerProgressChanged
					// can use it as the table bar's Maximum.
					backgroundWorker.ReportProgress(tableNames.Count, new ProgressReport(ProgressStates.TableCount, "Tables: " + tableNames.Count, configuration.server, "Loading..."));

					foreach(var (schemaName, tableName) in tableNames) {
						List<Dictionary<string, object>> databaseResults = new List<Dictionary<string, object>>();
						// Each name is wrapped in brackets, and any ']' inside it is doubled, so
						// the whole name stays one identifier. For example, table a]b becomes
						// [a]]b]. The schema part is the table's own schema.
						string tableSource = "[" + configuration.db.Replace("]", "]]") + "].[" + schemaName.Replace("]", "]]") + "].[" + tableName.Replace("]", "]]") + "]";

						SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM " + tableSource, connection);

						object count = command.ExecuteScalar();
						// The row count is only logged; the cast relies on COUNT(*) returning an
						// int.
						backgroundWorker.ReportProgress((int)count, new ProgressReport(ProgressStates.TableRows,
									"Table: " + tableName + "; Rows: " + count, configuration.server, tableName));

						SqlCommand selectCommand = new SqlCommand("SELECT * FROM " + tableSource, connection);
						// The reader is closed by the using block before the file is written and
						// the next table's commands run.
						using(SqlDataReader reader = selectCommand.ExecuteReader()) {
							while(reader.Read()) {
								Dictionary<string, object> row = new Dictionary<string, object>();
								for(int fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++) {
									row.Add(reader.GetName(fieldIndex), reader.GetValue(fieldIndex));
								}
								databaseResults.Add(row);
							}
						}

						// One JSON array per table, with one object per row keyed by column name.
						// The whole table is held in memory before it is written. A table outside
						// dbo has its schema in front of the file name, so that tables of the same
						// name in two schemas write two files.
						string fileName = "dbo" == schemaName ? tableName : schemaName + "." + tableName;
						File.WriteAllText(backupFolderPath + @"\" + fileName + ".json", JsonConvert.SerializeObject(databaseResults));

						// tableIndex counts finished tables from 1, matching the Maximum sent with
						// TableCount.
						backgroundWorker.ReportProgress(
							tableIndex++,
							new ProgressReport(ProgressStates.TableDone, "Table " + tableName + " Finish",
							configuration.server, tableName));
					}
					connection.Close();

					// The timestamp folder is zipped into a sibling file of the same name plus
					// .zip, and then deleted, so only the archive remains.
					if(appModel.Settings.CompressBackup) {
						ZipFile.CreateFromDirectory(backupFolderPath, backupFolderPath + ".zip");

						FileSystemHelper.DeleteDirectory(backupFolderPath);
					}

					// databaseIndex advances whether the database succeeded or failed, so the
					// database bar reaches its Maximum at the end of the run.
					backgroundWorker.ReportProgress(
						databaseIndex++,
						new ProgressReport(ProgressStates.DbDone, "DB " + configuration.db + " OK",
						configuration.server, "-"));
				}
				catch(Exception exception) {
					backgroundWorker.ReportProgress(
						databaseIndex++,
						new ProgressReport(ProgressStates.DbDone, "DB " + configuration.db + " Error: " + exception.Message,
						configuration.server, "-"));
				}
				finally {
					connection.Dispose();
				}
				// A separator line is logged after every database, even one that failed.
				backgroundWorker.ReportProgress(
					0,
					new ProgressReport(ProgressStates.Info, "===", "-", "-"));
			}
		}

		/// <summary>
		/// Every menu button is reset to the normal style, then the one matching the tag gets the
		/// current style. A tag outside 0 to 4 leaves all five buttons in the normal style and the
		/// view unchanged.
		/// </summary>
		private void TabsClicked(object sender, RoutedEventArgs e) {
			Button senderButton = sender as Button;

			if(senderButton == null) {
				return;
			}

			int tagIndex = ConversionHelper.ParseInt((string)senderButton.Tag);

			MenuHomeButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle") as Style;
			MenuBackupButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle") as Style;
			MenuConfigButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle") as Style;
			MenuOptionsButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle") as Style;
			MenuFeedbackButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle") as Style;

			switch(tagIndex) {
				case 0:
					viewTab();
					MenuHomeButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle_Current") as Style;
					break;

				case 1:
					GotoBackupView();
					MenuBackupButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle_Current") as Style;
					break;

				case 2:
					GotoConfigView();
					MenuConfigButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle_Current") as Style;
					break;

				case 3:
					GotoOptionsView();
					MenuOptionsButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle_Current") as Style;
					break;

				case 4:
					GotoFeedbackView();
					MenuFeedbackButton.Style = System.Windows.Application.Current.FindResource("MainMenuButtonStyle_Current") as Style;
					break;
			}
		}
		#endregion

		#region Backup Event
		/// <summary>
		/// While a run is active this button cancels it. The worker sees the request only between
		/// databases, and WorkerCompleted later shows Cancelled.
		/// </summary>
		private void RunButtonClicked(object sender, RoutedEventArgs e) {
			if(bw.IsBusy) {
				bw.CancelAsync();
				ProgressTabs.SelectedIndex = 0;
				eventTimer.Stop();
				return;
			}
			ShowRunningState();
		}

		private void BackupNowButtonClicked(object sender, RoutedEventArgs e) {
			ProgressTabs.SelectedIndex = 1;
			MainTabs.SelectedIndex = 0;
			// A run already in progress is shown and left to finish; the worker takes one run at
			// a time.
			if(bw.IsBusy) {
				return;
			}
			// The database bar counts from 0 to the number of connections. The table bar's Maximum
			// is left for the first TableCount report to set.
			DatabaseProgressBar.Minimum = 0;
			DatabaseProgressBar.Maximum = appModel.Connections.Count;
			DatabaseProgressBar.Value = 0;
			TableProgressBar.Minimum = 0;
			TableProgressBar.Value = 0;
			LogList.Items.Clear();
			RunButton.Content = "Cancel";

			eventStartTime = DateTime.Now;
			eventTimer.Start();

			// The worker enumerates a copy of the configuration collection on another thread, so
			// adding or deleting a configuration during the run does not change it.
			bw.RunWorkerAsync(new ObservableCollection<DbConfig>(appModel.Connections));
		}
		#endregion

		public void ShowRunningState() {
			ProgressTabs.SelectedIndex = 0;
			MainTabs.SelectedIndex = 0;
			RunButton.Content = "Cancel";
		}

		private void CollectionProductConfigurationModelReplaced(object sender, DependencyPropertyChangedEventArgs e) {
			BackupHistoryList.ItemsSource = null;
			BackupHistoryList.ItemsSource = appModel.History.OrderByDescending(x => x.Timestamp);
			// With no history the date label shows "-" and the relative-time label keeps whatever
			// it held before.
			if(appModel.LatestHistoryTime == null) {
				LastBackupLabel.Content = "-";
			}
			else {
				var lastBackupDate = appModel.LatestHistoryTime;
				LastBackupLabel.Content = lastBackupDate.Value.ToLongDateString()
					+ " "
					+ lastBackupDate.Value.ToShortTimeString();
				LastBackupAgoLabel.Content = Utility.GetCompleteRealtime(lastBackupDate.Value);
			}

			// ItemsSource is cleared and set again so the list re-reads the collection, and the
			// first entry is selected so the editor fields get filled.
			ConfigList.ItemsSource = null;
			ConfigList.ItemsSource =
				appModel.Connections;
			if(ConfigList.Items.Count > 0) {
				ConfigList.SelectedIndex = 0;
			}
			BackupPathTextBox.Text = appModel.Settings.BackupPath;
			AutoBackupCheckBox.IsChecked =
				appModel.Settings.StartAutomatically;
			MinimizeToTrayCheckBox.IsChecked = appModel.Settings.MinimizeToTray;
			checkMinimized.IsChecked =
				appModel.Settings.isStartMinimized;
			ZipBackupCheckBox.IsChecked =
				appModel.Settings.CompressBackup;
		}

		private void AddConfiguration(object sender, RoutedEventArgs e) {
			// An unregistered copy may hold at most three configurations; the check runs before
			// the new entry is added.
			if(!cyronoMain.HasOwner
				&& 3 <= appModel.Connections.Count) {
				System.Windows.MessageBox.Show(
					"The program doesn't have restrictions except you can create only 3 configurations in unregistered mode.",
					Properties.Resources.AppName,
					MessageBoxButton.OK,
					MessageBoxImage.Asterisk
				);
				return;
			}
			DbConfig item = new DbConfig {
				db = "DB",
				password = "",
				user = "sa",
				server = "localhost"
			};
			// New entries get placeholder values and are saved at once, before the user edits
			// them.
			appModel.Connections.Add(item);
			appModel.SaveConfig();
			ConfigList.ItemsSource = null;
			ConfigList.ItemsSource =
				appModel.Connections;
		}

		private void DeleteConfiguration(object sender, RoutedEventArgs e) {
			DbConfig database = ConfigList.SelectedItem as DbConfig;
			if(database == null) return;
			MessageBoxResult messageResult = System.Windows.MessageBox.Show(
				"Are you sure you want to delete this configuration?",
				"Delete Configuration",
				MessageBoxButton.YesNo,
				MessageBoxImage.Question
			);
			if(messageResult == MessageBoxResult.Yes) {
				// The selection is kept at the same position after the removal, or moved back one
				// when the last item was removed. With three items and the third deleted, the
				// index goes from 2 to 1.
				int backupSelectedIndex = ConfigList.SelectedIndex;
				appModel.Connections.Remove(database);
				ConfigList.ItemsSource = null;
				ConfigList.ItemsSource =
					appModel.Connections;

				appModel.SaveConfig();

				if(ConfigList.Items.Count > 0) {
					if(ConfigList.Items.Count > backupSelectedIndex) {
						ConfigList.SelectedIndex = backupSelectedIndex;
						return;
					}
					else {
						ConfigList.SelectedIndex = backupSelectedIndex - 1;
					}
				}
			}
		}

		/// <summary>
		/// The connection is built from the editor fields, not from the saved item, so unsaved
		/// edits can be tested. A selected item is still required.
		/// </summary>
		private void TestConnectionClicked(object sender, RoutedEventArgs e) {
			DbConfig db = ConfigList.SelectedItem as DbConfig;
			if(db == null) return;

			string connectionString = BuildConnectionString(
				ServerTextBox.Text,
				DatabaseTextBox.Text,
				UserTextBox.Text,
				PasswordBox.Password);

			SqlConnection connection = new SqlConnection(connectionString);
			try {
				connection.Open();
				connection.Close();
				System.Windows.MessageBox.Show("Test connection succeeded!", "Test Connection", MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
			catch(Exception exception) {
				System.Windows.MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}

		/// <summary>
		/// Copies the editor fields into the selected item and saves. Resetting ItemsSource drops
		/// the selection, so the old index is set again afterwards.
		/// </summary>
		private void SaveConfigurationClicked(object sender, RoutedEventArgs e) {
			DbConfig database = ConfigList.SelectedItem as DbConfig;
			if(database == null) return;
			int selectedIndex = ConfigList.SelectedIndex;

			database.server = ServerTextBox.Text;
			database.user = UserTextBox.Text;
			database.password = PasswordBox.Password;
			database.db = DatabaseTextBox.Text;

			ConfigList.ItemsSource = null;
			ConfigList.ItemsSource = appModel.Connections;
			appModel.SaveConfig();
			ConfigList.SelectedIndex = selectedIndex;
		}

		private void ConfigList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
			DbConfig databaseConfiguration = ConfigList.SelectedItem as DbConfig;
			// Clearing ItemsSource raises this event with no selection; the early return keeps the
			// editor fields as they are.
			if(databaseConfiguration == null)
				return;

			ServerTextBox.Text = databaseConfiguration.server;
			UserTextBox.Text = databaseConfiguration.user;
			PasswordBox.Password = databaseConfiguration.password;
			DatabaseTextBox.Text = databaseConfiguration.db;
		}

		private void GotoRecentlyBackupViewClicked(object sender, RoutedEventArgs e) {
			ProgressTabs.SelectedIndex = 2;
		}

		private void WindowKeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
			if(e.Key == System.Windows.Input.Key.F1) {
				var window = new AboutWindow() {
					Owner = this,
					License = this.cyronoMain
				};

				window.ShowDialog();
			}
		}

		/// <summary>
		/// The dialog runs modally, and LicenseInfo is then rebuilt so a completed registration
		/// shows without a restart.
		/// </summary>
		private void LicenseActivationClicked(object sender, RoutedEventArgs e) {
			RegistrationWindow licenseForm = new RegistrationWindow() {
				Owner = this,
				AppInfo = appModel
			};
			licenseForm.ShowDialog();

			cyronoMain = new LicenseInfo();

			if(cyronoMain.HasOwner) {
				RegisterButton.Visibility = Visibility.Collapsed;
			}
			else {
				RegisterButton.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// All four check boxes are read whenever any one of them changes, so one handler keeps
		/// every setting in step with the screen.
		/// </summary>
		private void startWindowCheckBoxChanged(object sender, RoutedEventArgs e) {
			appModel.Settings.StartAutomatically = AutoBackupCheckBox.IsChecked.Value;
			appModel.Settings.CompressBackup = ZipBackupCheckBox.IsChecked.Value;
			appModel.Settings.isStartMinimized = checkMinimized.IsChecked.Value;
			appModel.Settings.MinimizeToTray = MinimizeToTrayCheckBox.IsChecked.Value;
			try {
				// Start-up is handled by a value named after the app under the current user's Run
				// key, holding only the executable path with no /backup argument. Any registry
				// failure is swallowed, and the settings are still saved.
				if(appModel.Settings.StartAutomatically) {
					string executablePath = Assembly.GetExecutingAssembly().Location;
					string startupRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
					using(Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(startupRegistryPath, true)) {
						key.SetValue(Properties.Resources.AppName, executablePath);
					}
				}
				else {
					string startupRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
					using(Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(startupRegistryPath, true)) {
						key.DeleteValue(Properties.Resources.AppName);
					}
				}
			}
			catch {
			}
			appModel.SaveSettings();
		}

		/// <summary>
		/// Minimizing hides the window, leaving only the tray icon, when MinimizeToTray is on.
		/// </summary>
		private void WindowStateChanged(object sender, EventArgs e) {
			if(WindowState == WindowState.Minimized) {
				if(appModel.Settings.MinimizeToTray == true) {
					EventMinimizeWindow();
				}
			}
		}

		private void EventMinimizeWindow() {
			this.Hide();
		}

		/// <summary>
		/// Opens the backup folder through the shell; a failure to start the process is ignored.
		/// </summary>
		private void OpenBackupFolderClicked(object sender, RoutedEventArgs e) {
			try {
				Process.Start(appModel.Settings.BackupPath);
			}
			catch {
			}
		}

		private void ChangeFolderClicked(object sender, RoutedEventArgs e) {
			using(var dialog = new System.Windows.Forms.FolderBrowserDialog()) {
				dialog.Description = "Select Folder";
				dialog.SelectedPath = appModel.Settings.BackupPath;
				dialog.ShowNewFolderButton = true;
				if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					// A trailing '\' is appended so that BackupPath always ends in a separator.
					string dataFolder = dialog.SelectedPath + "\\";
					// Nothing moves when the chosen folder is the current one or does not exist.
					if(Directory.Exists(dataFolder)
						&& dataFolder != appModel.Settings.BackupPath) {

						// Every existing backup subfolder is moved into the new folder before
						// BackupPath is switched. The old backups then stay listed.
						foreach(string directory in Directory.EnumerateDirectories(appModel.Settings.BackupPath)) {
							// Each top-level folder keeps its name under the new path. With the
							// path changing from C:\A\ to D:\B\, C:\A\HOST is moved to D:\B\HOST.
							Directory.Move(directory, dataFolder + Path.GetFileName(directory));
						}
						appModel.Settings.BackupPath = dataFolder;
					}
					appModel.SaveSettings();
					DataContext = null;
					DataContext = appModel;
				}
			}
		}

		/// <summary>
		/// With MinimizeToTray on, closing only hides the window unless IsExit was set. Otherwise
		/// the tray icon is hidden so it does not stay in the tray after exit.
		/// </summary>
		private void WindowClosingEvent(object sender, System.ComponentModel.CancelEventArgs e) {
			if(appModel.Settings.MinimizeToTray && !IsExit) {
				EventMinimizeWindow();
				e.Cancel = true;
				return;
			}
			notifyIcon.Visible = false;
		}

		/// <summary>
		/// The four option borders act as one radio group: all are cleared and the clicked one is
		/// highlighted, and its tag becomes SelectedTag.
		/// </summary>
		private void ProductRadioButtonClicked(object sender, System.Windows.Input.MouseButtonEventArgs e) {
			System.Windows.Controls.Border button = sender as System.Windows.Controls.Border;
			if(button == null) {
				return;
			}
			SelectedTag = button.Tag as string;
			OptionBorderOne.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
			OptionBorderTwo.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
			OptionBorderThree.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
			OptionBorderFour.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
			button.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.CornflowerBlue);
		}

		private void SendFeedbackClicked(object sender, RoutedEventArgs e) {
			// Only the title is required; an empty description is sent as it is.
			if(string.IsNullOrEmpty(FeedbackTitleTextBox.Text)) {
				System.Windows.MessageBox.Show(
					"The Title field is required.",
					Properties.Resources.AppName,
					MessageBoxButton.OK,
					MessageBoxImage.Asterisk
					);
				return;
			}

			SendFeedbackButton.Content = "Sending...";
			Feedback feedback = new Feedback();
			// The license owner is sent as the contact address, together with the product code,
			// the chosen tag and the assembly version.
			feedback.Email = cyronoMain.LicenseOwner;
			feedback.version = System.Reflection.AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version.ToString();
			feedback.CreatedDate = DateTime.Now;
			feedback.Description = FeedbackDescriptionTextBox.Text;
			feedback.Title = FeedbackTitleTextBox.Text;
			feedback.ProductCode = appModel.ProductCode;
			feedback.TagItem = SelectedTag;

			// The send is a direct call on the UI thread, and the thank-you message follows as
			// soon as it returns.
			FeedbackHelper.feedbackReportSend(
				feedback,
				appModel.ProductCode,
				cyronoMain.ProductKey);

			SendFeedbackButton.Content = "Send";
			System.Windows.MessageBox.Show("Thank you for your feedback.\r\nWe will use your feedback for future improvement. Do let us know if there is anything else we need to know to improve SQLServerDataBackup.", Properties.Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}
	}
}
