/*
 * Lets the user pick the executable for a WPF test in one of three ways: from a list of running
 * WPF processes, from a file browser, or by dropping a file or shortcut. Each route writes into
 * the _appPath box, and its TextChanged handler expands environment variables, checks that the
 * file exists and keeps _pathInError and the valid/error icons in step. The host dialog calls
 * OnPrePrompt before closing, which can turn back an OK on an invalid path, and then OnPostPrompt,
 * which writes the settings back to the Test on OK. Executables built for the 2.0 runtime can be
 * copied to a "_WPF40Copy" file whose config prefers runtime v4.0.30319.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using ArtOfTest.Common;
using ArtOfTest.Common.Design;
using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.UI;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Recording.Common;
using ArtOfTest.WebAii.Wpf;

namespace Telerik.TestStudio.Wpf
{
    public partial class ConfigureApplication : UserControl, IModalUIContent
    {
    	#region Fields

    	/// <summary>
    	/// The test whose WPF settings are read in the constructor and written back in OnPostPrompt
    	/// when the result is OK.
    	/// </summary>
    	private Test _test;
    	/// <summary>
    	/// True when the expanded path is empty or names no existing file; PathInError exposes it
    	/// and OnPrePrompt checks it.
    	/// </summary>
    	private bool _pathInError;

    	#endregion // Fields

        #region Constructors

        public ConfigureApplication(Test test)
        {
            InitializeComponent();
            _test = test;
            RefreshList();
           	// Setting Text raises TextChanged, which sets the initial validity icon and
           	// _pathInError; an empty path changes no text, so the handler is called here too.
           	_appPath.Text = _test.WpfAppPath;
           	_appPath_TextChanged(null, null);
           	useDefaultWPFAppPathCheckBox.IsChecked = _test.UseDefaultWpfAppPath;
			_recordWinState.IsChecked = test.Project.UserSettings.RecordWpfWindowStateChanged;
			// Shown for reference only; OnPostPrompt never writes this value back.
			defaultPath.Text = Orchestrator.Current.ActiveSettings.DefaultWPFApplication;
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Resolves a .lnk shortcut through the late-bound Shell.Application COM object: NameSpace
        /// opens the link's folder, the item is found by file name, and GetLink yields the target
        /// Path. Errors are not caught here; they reach the drop handler's catch.
        /// </summary>
        private static string ExtractTargetFromLink(string linkFilePath)
        {
			//Support "dragging" for shortcuts to WPF apps
			Type t = Type.GetTypeFromProgID("Shell.Application");
			object o = Activator.CreateInstance(t);
			Shell32.Folder f = (Shell32.Folder)t.InvokeMember("NameSpace",
									System.Reflection.BindingFlags.InvokeMethod,
									null, 
									o, 
									new object[]{Path.GetDirectoryName(linkFilePath)});
			Shell32.FolderItem fi = f.Items().Item(Path.GetFileName(linkFilePath));
			Shell32.ShellLinkObject link = fi.GetLink as Shell32.ShellLinkObject;
			return link.Path;
        }

        /// <summary>
        /// Clearing the selection first keeps the Select button disabled until the user picks from
        /// the new list.
        /// </summary>
        private void RefreshList()
        {
            listBox1.SelectedItem = null;
            // The LINQ query is deferred, so it runs when the ListBox enumerates it; processes
            // whose display text begins with "Telerik.TestStudio" are hidden.
            listBox1.ItemsSource =
				Orchestrator.Current.Recorders[TestType.Wpf].GetRunningApplicationInstances(null)
				.Select(kvp => kvp.Key as ArtOfTest.WebAii.Wpf.ProcessViewModel)
				.Where(process => !process.DisplayText.StartsWith("Telerik.TestStudio"));
            _btnSelectApp.IsEnabled = false;
        }

		void RecordingOptions_Drag(object sender, DragEventArgs e)
		{
			// Advertising a Link effect is what lets the control accept the drop.
			e.Effects = DragDropEffects.Link;
			e.Handled = true;
		}

		void RecordingOptions_Drop(object sender, DragEventArgs e)
		{
			try
			{
				if (!e.Data.GetDataPresent(DataFormats.FileDrop))
					return;

		        //We need to check the link file extension first
		        string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
		        // Only the first dropped file is used; any others are ignored.
		        string filePath = files[0]; //get the first one

		        if(Path.GetExtension(filePath).Equals(".lnk", StringComparison.OrdinalIgnoreCase))
		        {
					filePath = ExtractTargetFromLink(filePath);
		        }
		        // Assigning Text raises TextChanged, which validates the new path.
		        this._appPath.Text = filePath;

				e.Handled = true;

			}
			catch(Exception ex)
			{
				// A failure before the assignment above leaves the path box unchanged.
				TraceInfo.TestStudio.ReportException(ex, "Drag & Drop of WPF Application Link was unsuccessful.");
			}
		}

		private void Refresh_Click(object sender, RoutedEventArgs e)
		{
			RefreshList();
		}

		/// <summary>
		/// Also reached by a double-click on a list item, with null arguments.
		/// </summary>
		private void SelectApp_Click(object sender, RoutedEventArgs e)
		{
			ArtOfTest.WebAii.Wpf.ProcessViewModel pvm = listBox1.SelectedItem as ArtOfTest.WebAii.Wpf.ProcessViewModel;
			if (pvm != null)
			{
				try
				{
					string fullpath = pvm.FullPath;
					// Reflection-only loading reads the metadata without running the program; an
					// unmanaged executable throws and is reported below.
					System.Reflection.Assembly assemblyToCheck = System.Reflection.Assembly.ReflectionOnlyLoadFrom(pvm.FullPath);
					// Any image whose runtime version begins with "v2.0" is offered a 4.0 copy,
					// and the path of that copy replaces the original.
					if (assemblyToCheck != null
					&& assemblyToCheck.ImageRuntimeVersion.StartsWith("v2.0"))
					{
						fullpath = GetValidApplicationPath(pvm.FullPath);
					}
					_appPath.Text = fullpath;
				}
				catch(Exception ex)
				{
					// A file that cannot be loaded or copied leaves the path unchanged.
					TraceInfo.TestStudio.ReportException(ex, "Selecting the WPF application was unsuccessful.");
				}
			}
		}

	    /// <summary>
	    /// On Yes, C:\Apps\Foo.exe is copied to C:\Apps\Foo_WPF40Copy.exe, overwriting any earlier
	    /// copy, and Foo.exe.config goes to Foo_WPF40Copy.exe.config if it exists. The copy's
	    /// config is then patched. On No the original path is returned. Copy errors propagate to
	    /// the caller.
	    /// </summary>
	    private string GetValidApplicationPath(string file)
	    {
		    System.Windows.Forms.DialogResult dlgResult = MessageBoxes.ShowErrorDialog(
				                                    string.Format(
					                                    "Automating WPF " +
					                                    "2.x/3.x application is not supported. Test Studio can create a copy of" +
					                                    " {0} running WPF 4.0 and automate that." +
					                                    " Do you want to continue?", Path.GetFileName(file)),
				                                    System.Windows.Forms.MessageBoxButtons.YesNo);

		    if (System.Windows.Forms.DialogResult.Yes == dlgResult)
		    {
			    // Make a copy.
			    string newPath = Path.Combine(Path.GetDirectoryName(file),
			                                  Path.GetFileNameWithoutExtension(file) + "_WPF40Copy" +
			                                  Path.GetExtension(file));
			    File.Copy(file, newPath, true);

			    // Also app.config.
			    string sourceConfig = file + ".config";
			    if (File.Exists(sourceConfig))
			    {
				    string destConfig = newPath + ".config";
				    File.Copy(sourceConfig, destConfig, true);
			    }
			    UpdateAppConfigurationFile(newPath);
			    return newPath;
		    }
		    else
		    {
			    return file;
		    }
	    }

		private void listBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Without a selection, SelectApp_Click would have nothing to read.
			_btnSelectApp.IsEnabled = listBox1.SelectedItem != null;
		}

		private void browseBtn_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

			// Set filter for file extension and default file extension
			dlg.DefaultExt = ".exe";
			dlg.Filter = "WPF Applications (.exe)|*.exe";

			// Display OpenFileDialog by calling ShowDialog method 
			Nullable<bool> result = dlg.ShowDialog();

			// Get the selected file name and display in a TextBox 
			if (result == true)
			{
				//check if the application is valid WPF app
				bool notWpfApp = true;
				System.Reflection.Assembly assemblyToCheck = null;
				try
				{
					assemblyToCheck = System.Reflection.Assembly.ReflectionOnlyLoadFrom(dlg.FileName);
				}
				catch { }

				if (null != assemblyToCheck)									// it is an EXE
				{
					foreach (System.Reflection.AssemblyName assemblyName in assemblyToCheck.GetReferencedAssemblies())
					{
						if (assemblyName.FullName.Contains("PresentationFramework"))	// and it is a WPF app
						{
							notWpfApp = false;
							break;
						}
					}
				}

				string fileName = dlg.FileName;
				// After the warning, the file name is still put into the path box at the end.
				if (notWpfApp) MessageBoxes.ShowWarningDialog("It is not a valid Wpf Application!");
				else if (assemblyToCheck.ImageRuntimeVersion == "v2.0.50727")
				{
					try
					{
						fileName = GetValidApplicationPath(fileName);
					}
					catch(Exception ex)
					{
						// A copy that fails leaves the path unchanged.
						TraceInfo.TestStudio.ReportException(ex, "Copying the WPF application was unsuccessful.");
						return;
					}
				}

				_appPath.Text = fileName;
			}
		}

		/// <summary>
		/// Makes sure the config's startup section has supportedRuntime v4.0.30319 as its first
		/// child node, creating the file or the section when missing.
		/// </summary>
		private void UpdateAppConfigurationFile(string file)
		{
			string configFile = file + ".config";
			if (File.Exists(configFile))
			{
				ConfigXmlDocument doc = new ConfigXmlDocument();
				// With no resolver, no external resources are fetched while the file loads.
				doc.XmlResolver = null;
				doc.Load(configFile);

				// Selects the root element named configuration.
				var configuration = doc.SelectSingleNode("configuration");
				var startup = configuration.SelectSingleNode("startup");
				if (startup == null)
				{
					startup = doc.CreateElement("startup");
					configuration.AppendChild(startup);
				}

				var supportedRuntime = startup.SelectSingleNode("supportedRuntime[@version='v4.0.30319']");
				//if supported runtime record exists with the highest priority, nothing should be done
				if (supportedRuntime == null || supportedRuntime != startup.FirstChild)
				{
					var runtimeElement = doc.CreateElement("supportedRuntime");
					var versionNode = doc.CreateAttribute("version");
					versionNode.Value = "v4.0.30319";
					runtimeElement.Attributes.Append(versionNode);
					
					// The first child may be a comment or whitespace node; the new element still
					// goes before it.
					if (startup.ChildNodes.Count > 0)
						startup.InsertBefore(runtimeElement, startup.FirstChild);	// make it first
					else
						startup.AppendChild(runtimeElement);

					// The file is saved only when an element was added.
					doc.Save(configFile);
				}
			}
			else
			{
				// With no config at all, a minimal configuration/startup/supportedRuntime document
				// is written.
				ConfigXmlDocument doc = new ConfigXmlDocument();

				var configuration = doc.CreateElement("configuration");
				var startup = doc.CreateElement("startup");
				var runtimeElement = doc.CreateElement("supportedRuntime");
				var versionNode = doc.CreateAttribute("version");
				versionNode.Value = "v4.0.30319";
				runtimeElement.Attributes.Append(versionNode);

				startup.AppendChild(runtimeElement);
				configuration.AppendChild(startup);
				doc.AppendChild(configuration);

				doc.Save(configFile);
			}
		} 

		private void ListBoxItem_DoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			// Double-click reuses the Select button logic.
			this.SelectApp_Click(null, null);
		}

		#endregion // Methods

		/// <summary>
		/// For example, "%ProgramFiles%\App\App.exe" is expanded, shown in ExpandedPath and checked
		/// with File.Exists. Empty text skips the expansion, so ExpandedPath keeps its previous
		/// text while the error icon shows.
		/// </summary>
		private void _appPath_TextChanged(object sender, TextChangedEventArgs e)
		{
			if(!string.IsNullOrEmpty(_appPath.Text))
			{
				ExpandedPath.Text = System.Environment.ExpandEnvironmentVariables(_appPath.Text);
				if (System.IO.File.Exists(ExpandedPath.Text))
				{
					PathValid.Visibility = System.Windows.Visibility.Visible;
					PathError.Visibility = System.Windows.Visibility.Collapsed;
					_pathInError = false;
					return;
				}   
			}

			_pathInError = true;
			PathError.Visibility = System.Windows.Visibility.Visible;
			PathValid.Visibility = System.Windows.Visibility.Collapsed;
		}

		#region IModalUIContent Implementation

	    public bool CanResize { get { return false; } }

        public bool PathInError
        {
            get { return _pathInError; }
        }

		/// <summary>
		/// Null buttons, an empty override text and an empty InitializeButtonStates leave the
		/// host's buttons as they are; this class never raises ButtonStateChanged.
		/// </summary>
		public System.Windows.Forms.DialogResult[] GetButtons()
		{
			return null;
		}

		public string OverrideButtonText (System.Windows.Forms.DialogResult button)
		{
			return string.Empty;
		}

		public event ButtonStateChangedEventHandler ButtonStateChanged;

		public void InitializeButtonStates()
		{}

		/// <summary>
		/// Returns true only when the result is OK, the path is invalid, the default-path box is
		/// not checked and the user answers No to the warning. Every other case returns false.
		/// </summary>
		public bool OnPrePrompt(System.Windows.Forms.DialogResult prompt)
		{
            if (useDefaultWPFAppPathCheckBox.IsChecked == true)
                return false;

			// check for valid target process
            if (_pathInError && prompt == System.Windows.Forms.DialogResult.OK)
			{
				// The message shows the path currently in the box, expanded.
				string path = System.Environment.ExpandEnvironmentVariables(_appPath.Text);

				// For example, this gives "Path is not valid (C:\x.exe). Are you sure you want to
				// continue?"; the parentheses are dropped for an empty path.
				string extra = string.IsNullOrEmpty(path) ? string.Empty : " ("+path+")";
				string message = string.Format("Path is not valid{0}. Are you sure you want to continue?", extra);
                if (MessageBoxes.ShowErrorDialog(message, System.Windows.Forms.MessageBoxButtons.YesNo) ==
                    System.Windows.Forms.DialogResult.Yes)
                {
                    return false;
                }
                else
                {
                    return true;
                }
			}
            return false;
		}

		public void OnPostPrompt(System.Windows.Forms.DialogResult prompt, bool closeCancelled)
		{
            // A checked default-path box clears the error flag, whatever the path text holds.
            if (useDefaultWPFAppPathCheckBox.IsChecked == true)
                _pathInError = false;

			if (prompt == System.Windows.Forms.DialogResult.OK)
			{
				// The raw, unexpanded text is stored, even when the default path is chosen.
				_test.WpfAppPath = _appPath.Text;
				// A null (indeterminate) check state leaves UseDefaultWpfAppPath as it was.
				if (useDefaultWPFAppPathCheckBox.IsChecked != null)
				{
                    if (useDefaultWPFAppPathCheckBox.IsChecked == true)
						_pathInError = false;
					_test.UseDefaultWpfAppPath = useDefaultWPFAppPathCheckBox.IsChecked.Value;
				}
				_test.Project.UserSettings.RecordWpfWindowStateChanged = _recordWinState.IsChecked == true;
				// The elements explorer is refreshed for every SKU except ELEMsOnly.
				if (Orchestrator.Current.SKU != DesignSKU.ELEMsOnly)
					Orchestrator.Current.UIProject.ElementsExplorer.RefreshElementsAndSelect();
			}
		}

		public string Title
		{
			get
			{
				return "Configure WPF Application Path";
			}
		}
        #endregion // IModalUIContent Implementation

	}
}
