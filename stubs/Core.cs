// Stand-in for the automation framework's core (settings, Manager, browsers, test templates): the
// framework can't be had. It keeps the plain state the callers read; no browser, process or network
// is started.
using System;
using ArtOfTest.WebAii.ObjectModel;
using ArtOfTest.WebAii.Wpf;

namespace ArtOfTest.WebAii.Core
{
	public enum BrowserType
	{
		None,
		InternetExplorer,
		FireFox,
		Chrome,
		Safari,
	}

	public class WebSettings
	{
		public BrowserType DefaultBrowser { get; set; } = BrowserType.InternetExplorer;
	}

	public class Settings
	{
		public WebSettings Web { get; } = new WebSettings();

		/// <summary>
		/// The application the designer launches for a WPF test that uses the default path.
		/// </summary>
		public string DefaultWPFApplication { get; set; }

		public string ExpandedDefaultWpfAppPath
		{
			get { return Environment.ExpandEnvironmentVariables(DefaultWPFApplication ?? string.Empty); }
		}
	}

	public class Manager : IDisposable
	{
		public Manager(Settings settings)
		{
			Settings = settings;
		}

		public Settings Settings { get; }

		public bool IsStarted { get; private set; }

		public Browser ActiveBrowser { get; private set; }

		public WpfApplication ActiveApplication { get; private set; }

		public void Start()
		{
			IsStarted = true;
		}

		/// <summary>
		/// Opens a browser of the type the settings name; the settings are read at this call.
		/// </summary>
		public Browser LaunchNewBrowser()
		{
			EnsureStarted();
			ActiveBrowser = new Browser(Settings.Web.DefaultBrowser);
			return ActiveBrowser;
		}

		public WpfApplication LaunchNewApplication(string applicationPath)
		{
			EnsureStarted();
			ActiveApplication = new WpfApplication(applicationPath);
			return ActiveApplication;
		}

		internal void AttachApplication(WpfApplication application)
		{
			ActiveApplication = application;
		}

		/// <summary>
		/// Closes the browser and lets go of the application this manager started; it must be
		/// started again before it launches another.
		/// </summary>
		public void Dispose()
		{
			ActiveBrowser = null;
			ActiveApplication = null;
			IsStarted = false;
		}

		void EnsureStarted()
		{
			if (!IsStarted)
				throw new InvalidOperationException("Manager.Start() must be called first.");
		}
	}
}

namespace ArtOfTest.WebAii.ObjectModel
{
	using ArtOfTest.WebAii.Core;

	public class Browser
	{
		public Browser(BrowserType browserType)
		{
			BrowserType = browserType;
		}

		public BrowserType BrowserType { get; }

		public string Url { get; private set; }

		public void NavigateTo(string url, bool useDecodedUrl)
		{
			Url = new Uri(url).ToString();
		}
	}
}

namespace ArtOfTest.WebAii.TestTemplates
{
	using ArtOfTest.WebAii.Core;

	public abstract class BaseTest
	{
		Manager _manager;

		/// <summary>
		/// Built from default settings and started on first use.
		/// </summary>
		public Manager Manager
		{
			get
			{
				if (_manager == null)
				{
					_manager = new Manager(new Settings());
					_manager.Start();
				}
				return _manager;
			}
		}
	}

	public abstract class BaseWpfTest : BaseTest
	{
	}
}
