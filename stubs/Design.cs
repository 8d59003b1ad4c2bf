// Stand-in for the IDE that loads the plug-in: its orchestrator, host, test editor, dialogs,
// ribbon commands and package contract. The IDE can't be had. Its dialogs open nothing: each
// answers what a test set on it, and without that No, Cancel or not selected.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using ArtOfTest.Common.Design;
using ArtOfTest.Common.Design.CodeGeneration;
using ArtOfTest.Common.Design.Data;
using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.UI;
using ArtOfTest.Common.Design.UI.RecordingSurface;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Design.EventArguments;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Design.UI;
using ArtOfTest.WebAii.Recording.Common;
using UnitTestType = ArtOfTest.Common.Design.ProjectModel.UnitTestType;

namespace ArtOfTest.Common.Design
{
	public enum DesignSKU
	{
		Full,
		ELEMsOnly,
	}
}

namespace ArtOfTest.Common.Design.Extensibility
{
	public enum TestType
	{
		Web,
		Wpf,
		Coded,
	}

	/// <summary>
	/// A plug-in package as the IDE loads it: the IDE asks it for the parts that serve its test
	/// type.
	/// </summary>
	public interface IPackage
	{
		TestType TestType { get; }

		/// <summary>
		/// True while the package runs its own record-a-test command.
		/// </summary>
		bool InRecordATestCommand { get; set; }

		IDevToolbar CreateToolbar(ITestEditorControl testEditorControl, IWebAiiTest test);

		RecordingSurfaceManagerBase CreateRecordingManager(IRecorderHost host, ArtOfTest.WebAii.Design.UserSettings settings);

		/// <summary>
		/// The button the record view shows to record a new test.
		/// </summary>
		object CreateRecordNewButton(IRecordView recordView);
	}
}

namespace ArtOfTest.Common.Design.UI
{
	public enum UIWindowsContext
	{
		TestExplorer,
		ProjectExplorer,
	}

	public class RibbonKeyGesture
	{
		public RibbonKeyGesture(Key key, ModifierKeys modifiers, string displayString)
		{
			Key = key;
			Modifiers = modifiers;
			DisplayString = displayString;
		}

		public Key Key { get; }
		public ModifierKeys Modifiers { get; }
		public string DisplayString { get; }
	}

	public class RibbonUICommand
	{
		public RibbonUICommand(string name, Type ownerType)
		{
			Name = name;
			OwnerType = ownerType;
		}

		public string Name { get; }
		public Type OwnerType { get; }
		public string Text { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string ImageSource { get; set; }
		public UIWindowsContext View { get; set; }
		public List<RibbonKeyGesture> InputGestures { get; } = new List<RibbonKeyGesture>();
	}

	public static class RibbonCommands
	{
		/// <summary>
		/// Binds the gesture to the command and shows it after the command's text in its title.
		/// </summary>
		public static void AddKeyGesture(RibbonUICommand command, Key key, ModifierKeys modifiers, string displayString)
		{
			command.InputGestures.Add(new RibbonKeyGesture(key, modifiers, displayString));
			command.Title = command.Text + " " + displayString;
		}
	}

	public static class MessageBoxes
	{
		/// <summary>
		/// What the next message boxes answer; null answers No, Cancel or OK, as the buttons allow.
		/// </summary>
		public static DialogResult? Answer { get; set; }

		/// <summary>
		/// The text of the last message box asked.
		/// </summary>
		public static string LastText { get; private set; }

		public static DialogResult ShowDialog(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			LastText = text;
			if (Answer.HasValue)
				return Answer.Value;
			switch (buttons)
			{
				case MessageBoxButtons.OK:
					return DialogResult.OK;
				case MessageBoxButtons.YesNo:
					return DialogResult.No;
				default:
					return DialogResult.Cancel;
			}
		}

		public static DialogResult ShowErrorDialog(string text, MessageBoxButtons buttons)
		{
			return ShowDialog(text, buttons, MessageBoxIcon.Error);
		}

		public static DialogResult ShowWarningDialog(string text)
		{
			return ShowWarningDialog(text, MessageBoxButtons.OK);
		}

		public static DialogResult ShowWarningDialog(string text, MessageBoxButtons buttons)
		{
			return ShowDialog(text, buttons, MessageBoxIcon.Warning);
		}
	}

	public delegate void ButtonStateChangedEventHandler(DialogResult button, bool enabled);

	/// <summary>
	/// Content that ModalWindow hosts, with the window's OK and Cancel buttons.
	/// </summary>
	public interface IModalUIContent
	{
		string Title { get; }
		bool CanResize { get; }
		DialogResult[] GetButtons();
		string OverrideButtonText(DialogResult button);
		event ButtonStateChangedEventHandler ButtonStateChanged;
		void InitializeButtonStates();
		bool OnPrePrompt(DialogResult prompt);
		void OnPostPrompt(DialogResult prompt, bool closeCancelled);
	}

	public static class ModalWindow
	{
		/// <summary>
		/// The button the next windows are closed with; null closes them with Cancel.
		/// </summary>
		public static DialogResult? Answer { get; set; }

		public static DialogResult Show(IModalUIContent content)
		{
			return Show(content, 0, 0, null, null);
		}

		/// <summary>
		/// Runs the content's prompts for the button pressed, as closing the window does.
		/// </summary>
		public static DialogResult Show(IModalUIContent content, int width, int height, string hostId, object owner)
		{
			content.InitializeButtonStates();
			DialogResult prompt = Answer ?? DialogResult.Cancel;
			bool closeCancelled = content.OnPrePrompt(prompt);
			content.OnPostPrompt(prompt, closeCancelled);
			return prompt;
		}
	}
}

namespace ArtOfTest.WebAii.Design.EventArguments
{
	public class TestEventArg : EventArgs
	{
		public TestEventArg(Test test)
		{
			Test = test;
		}

		public Test Test { get; }
	}
}

namespace ArtOfTest.WebAii.Design.UI
{
	public class VsToolStrip : ToolStrip
	{
	}

	/// <summary>
	/// The box on a test editor's toolbar that filters the steps list.
	/// </summary>
	public class StepsFilterToolStripHost : ToolStripControlHost
	{
		public StepsFilterToolStripHost()
			: base(new Panel())
		{
			Control.Controls.Add(new TextBox { Dock = DockStyle.Fill });
		}
	}

	public interface IDevToolbar
	{
		void Register(ITestEditorControl testEditorControl, IWebAiiTest webAiiTest);

		VsToolStrip VsToolStrip { get; }
	}

	public class ElementsExplorer
	{
		public int RefreshCount { get; private set; }

		public void RefreshElementsAndSelect()
		{
			RefreshCount++;
		}
	}

	public interface IUIProject
	{
		Project Project { get; }

		ElementsExplorer ElementsExplorer { get; }

		event EventHandler<TestEventArg> TestClosed;
	}

	/// <summary>
	/// The project open in the IDE.
	/// </summary>
	public class UIProject : IUIProject
	{
		public UIProject(Project project)
		{
			Project = project;
		}

		public Project Project { get; }

		public ElementsExplorer ElementsExplorer { get; } = new ElementsExplorer();

		public event EventHandler<TestEventArg> TestClosed;

		public void CloseTest(Test test)
		{
			EventHandler<TestEventArg> h = TestClosed;
			if (h != null)
				h(this, new TestEventArg(test));
		}
	}

	public interface ITestEditorControl
	{
		IUIProject IUIProject { get; }

		Project GetProject(string projectFileFullPath);

		void AddReference(Project project, string reference);

		void OneWayCodeGen(CodeGenerationLanguage language, UnitTestType unitTestType, CodeMemberMethod method);
	}

	/// <summary>
	/// The editor of one test, with the code its conversions wrote.
	/// </summary>
	public class TestEditorControl : ITestEditorControl
	{
		public TestEditorControl(IUIProject uiProject)
		{
			IUIProject = uiProject;
		}

		public IUIProject IUIProject { get; }

		public string GeneratedCode { get; private set; } = string.Empty;

		public Project GetProject(string projectFileFullPath)
		{
			Project project = IUIProject.Project;
			return string.Equals(project.ProjectFileFullPath, projectFileFullPath, StringComparison.OrdinalIgnoreCase) ? project : null;
		}

		public void AddReference(Project project, string reference)
		{
			if (!project.References.Contains(reference))
				project.References.Add(reference);
		}

		public void OneWayCodeGen(CodeGenerationLanguage language, UnitTestType unitTestType, CodeMemberMethod method)
		{
			using (CodeDomProvider provider = CodeDomProvider.CreateProvider(language == CodeGenerationLanguage.VisualBasic ? "VisualBasic" : "CSharp"))
			using (StringWriter writer = new StringWriter())
			{
				provider.GenerateCodeFromMember(method, writer, new CodeGeneratorOptions());
				GeneratedCode += writer.ToString();
			}
		}
	}

	public class UnitTestSelector
	{
		/// <summary>
		/// The type the next selectors are answered with.
		/// </summary>
		public static UnitTestType Answer { get; set; }

		public UnitTestType SelectedType { get; private set; }

		public string DataFileName { get; private set; }

		public void Show(Test test, IWin32Window owner)
		{
			SelectedType = Answer;
			DataFileName = test.IsDataDriven ? test.DataInfo.DataSourceName : null;
		}
	}

	public interface IRecordView
	{
		object Host { get; }
	}

	public class RecordView : IRecordView
	{
		public RecordView(object host)
		{
			Host = host;
		}

		public object Host { get; }
	}
}

namespace ArtOfTest.WebAii.Design
{
	public static class RecordingSurface
	{
		public enum FloatingUIMode
		{
			OptimizedForSimpleDom,
			OptimizedForComplexDom,
		}
	}

	/// <summary>
	/// The IDE's single instance: settings, recorders, loaded packages and what is active.
	/// </summary>
	public class Orchestrator
	{
		public static Orchestrator Current { get; set; } = new Orchestrator();

		public Orchestrator()
		{
			Recorders = new Dictionary<TestType, ApplicationRecorder>
			{
				{ TestType.Wpf, new ApplicationRecorder(this, TestType.Wpf) },
			};
		}

		public Settings ActiveSettings { get; } = new Settings();

		public UserSettings UserSettings { get; } = new UserSettings();

		public IDictionary<TestType, ApplicationRecorder> Recorders { get; }

		/// <summary>
		/// The recorder that is bound to an application, else the WPF one.
		/// </summary>
		public ApplicationRecorder Recorder
		{
			get { return Recorders.Values.FirstOrDefault(r => r.IsActive) ?? Recorders[TestType.Wpf]; }
		}

		public List<IPackage> Packages { get; } = new List<IPackage>();

		public object ActiveTest { get; set; }

		public DesignSKU SKU { get; set; }

		public IUIProject UIProject { get; set; }

		public void LoadPackage(IPackage package)
		{
			Packages.Add(package);
		}

		public IPackage GetPackage(TestType testType)
		{
			return Packages.FirstOrDefault(p => p.TestType == testType);
		}
	}

	public class UserSettings
	{
		public bool HighlightElements { get; set; } = true;
	}

	/// <summary>
	/// The IDE's steps that create and bind data sources. The create step names the new source
	/// NewDataSourceName and the bind step picks SelectedDataSourceName; null cancels the step.
	/// </summary>
	public static class DataHelper
	{
		public static string NewDataSourceName { get; set; }

		public static string SelectedDataSourceName { get; set; }

		public static bool CreateData(TestDataType type, IUIProject project)
		{
			if (string.IsNullOrEmpty(NewDataSourceName))
				return false;
			project.Project.DataSources.Add(new DataSource(NewDataSourceName, type));
			return true;
		}

		public static void BindTest(Test test, IUIProject project)
		{
			DataSource source = project.Project.DataSources.FirstOrDefault(d => d.Name == SelectedDataSourceName);
			if (source != null)
				test.DataInfo.Bind(source);
		}
	}

	public class UIInteraction
	{
		public Test TestContext { get; private set; }

		public void SetTestContext(Test test)
		{
			TestContext = test;
			Orchestrator.Current.ActiveTest = test;
		}

		public void LaunchRecorder(bool bringToFront)
		{
			Orchestrator.Current.Recorder.EnsureActiveRecorder((host, error) => { }, TestContext.ExpandedWpfAppPath, bringToFront);
		}
	}

	/// <summary>
	/// The IDE's own window host: its projects, tests and status line.
	/// </summary>
	public class StandaloneHost
	{
		public StandaloneHost(string projectsFolder)
		{
			ProjectsFolder = projectsFolder;
		}

		public string ProjectsFolder { get; }

		public Project SelectedProject { get; private set; }

		public string HostStatus { get; private set; }

		public UIInteraction UIInteraction { get; } = new UIInteraction();

		public event EventHandler<TestEventArg> TestSelected;

		public string GetDefaultNewProjectName()
		{
			int n = 1;
			while (Directory.Exists(Path.Combine(ProjectsFolder, "Project" + n)))
				n++;
			return Path.Combine(ProjectsFolder, "Project" + n, "Project" + n + ".tsproj");
		}

		public void CreateNewProject(string projectFile, CodeGenerationLanguage language)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(projectFile));
			SelectedProject = new Project(projectFile, language);
			Orchestrator.Current.UIProject = new UIProject(SelectedProject);
		}

		public void SetHostStatus(string status)
		{
			HostStatus = status;
		}

		public TestNode CreateNewTest(FolderNode folder, string filePath, bool select, TestType testType)
		{
			TestNode node = new TestNode(folder.Project.AddTest(filePath, testType));
			if (select)
				Orchestrator.Current.ActiveTest = node.Test;
			return node;
		}

		public void FireTestSelected(TestEventArg e)
		{
			EventHandler<TestEventArg> h = TestSelected;
			if (h != null)
				h(this, e);
		}
	}

	public static class TestTypeSelector
	{
		/// <summary>
		/// The first name of the package's kind that no test in the folder's project has yet.
		/// </summary>
		public static string GetNewTestName(FolderNode folder, IPackage package)
		{
			string prefix = (package.InRecordATestCommand ? "Recorded" : package.TestType.ToString()) + "Test";
			int n = 1;
			while (folder.Project.Tests.Any(t => t.Name == prefix + n))
				n++;
			return prefix + n;
		}
	}
}
