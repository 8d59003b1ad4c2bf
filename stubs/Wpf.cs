// Stand-in for the automation framework's WPF application layer and the IDE's application
// recorder: neither can be had. The recorder binds to applications that are already running;
// it starts no process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ArtOfTest.Common;
using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.UI.RecordingSurface;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Wpf;
using ArtOfTest.WebAii.Xaml;

namespace ArtOfTest.WebAii.Wpf
{
	public class WpfApplication
	{
		public WpfApplication(string path, int pid = 0)
		{
			Path = path;
			Pid = pid;
		}

		public string Path { get; }

		public int Pid { get; }
	}

	public class ProcessViewModel
	{
		public ProcessViewModel(int processId, string fullPath, string displayText)
		{
			ProcessID = processId;
			FullPath = fullPath;
			DisplayText = displayText;
		}

		public int ProcessID { get; }

		public string FullPath { get; }

		public string DisplayText { get; }
	}

	public abstract class WpfWindow : VisualTreeHost
	{
		protected WpfWindow(IntPtr hwnd)
			: base(hwnd)
		{
		}
	}

	public static class WpfProxy
	{
		/// <summary>
		/// Reads a property list sent as lines of "name=value".
		/// </summary>
		public static Dictionary<string, string> ParsePropertyList(string serializedList)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (string line in (serializedList ?? string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = line.IndexOf('=');
				if (eq > 0)
					result[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
			return result;
		}
	}
}

namespace ArtOfTest.WebAii.Recording.Common
{
	/// <summary>
	/// The IDE's recorder for one test type. It takes its recording manager from the package that
	/// serves that type and binds it to the application's main window.
	/// </summary>
	public class ApplicationRecorder
	{
		readonly Orchestrator _orchestrator;
		readonly TestType _testType;

		public ApplicationRecorder(Orchestrator orchestrator, TestType testType)
		{
			_orchestrator = orchestrator;
			_testType = testType;
			Manager = new Manager(orchestrator.ActiveSettings);
			Manager.Start();
		}

		public Manager Manager { get; }

		public RecordingSurfaceManagerBase RecordingManager { get; private set; }

		public bool IsActive { get { return RecordingManager != null; } }

		/// <summary>
		/// Running applications with a main window, at applicationPath when it is given; true marks
		/// the one this recorder is bound to.
		/// </summary>
		public IDictionary<object, bool> GetRunningApplicationInstances(string applicationPath)
		{
			Dictionary<object, bool> result = new Dictionary<object, bool>();
			foreach (Process p in Process.GetProcesses())
			{
				string path;
				try
				{
					if (p.MainWindowHandle == IntPtr.Zero)
						continue;
					path = p.MainModule.FileName;
				}
				catch (Exception)
				{
					continue;
				}
				if (applicationPath != null && !string.Equals(path, applicationPath, StringComparison.OrdinalIgnoreCase))
					continue;
				bool recording = IsActive && Manager.ActiveApplication.Pid == p.Id;
				result.Add(new ProcessViewModel(p.Id, path, p.ProcessName + " - " + p.MainWindowTitle), recording);
			}
			return result;
		}

		public void EnsureActiveRecorder(Action<IAutomationHost, string> callback, string applicationPath, bool bringToFront)
		{
			if (IsActive && string.Equals(Manager.ActiveApplication.Path, applicationPath, StringComparison.OrdinalIgnoreCase))
			{
				IAutomationHost host = RecordingManager.RecordingSurface.RecordingTarget;
				if (bringToFront)
					host.SetWindowFocus();
				callback(host, null);
				return;
			}
			LaunchNewRecorder(callback, RecordingSurface.FloatingUIMode.OptimizedForSimpleDom, BrowserType.None, applicationPath);
		}

		public void LaunchNewRecorder(Action<IAutomationHost, string> callback, RecordingSurface.FloatingUIMode mode, BrowserType browserType, string applicationPath)
		{
			ProcessViewModel running = GetRunningApplicationInstances(applicationPath).Keys.Cast<ProcessViewModel>().FirstOrDefault();
			if (running == null)
			{
				callback(null, "No running instance of " + applicationPath + ".");
				return;
			}
			AttachRecorderToApplication(running.ProcessID, callback);
		}

		public void AttachRecorderToApplication(int processId, Action<IAutomationHost, string> callback)
		{
			IPackage package = _orchestrator.GetPackage(_testType);
			if (package == null)
			{
				callback(null, "No package records " + _testType + " tests.");
				return;
			}
			Process process;
			try
			{
				process = Process.GetProcessById(processId);
			}
			catch (ArgumentException ex)
			{
				callback(null, ex.Message);
				return;
			}
			if (RecordingManager != null)
				RecordingManager.UnBind();
			RecordingManager = package.CreateRecordingManager(new RecorderHost(_orchestrator), _orchestrator.UserSettings);
			RecordingManager.Bind(process.MainWindowHandle, null, processId);
			Manager.AttachApplication(new WpfApplication(process.MainModule.FileName, processId));
			callback(RecordingManager.RecordingSurface.RecordingTarget, null);
		}
	}
}
