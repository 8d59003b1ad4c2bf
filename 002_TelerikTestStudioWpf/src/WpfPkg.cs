using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.UI.RecordingSurface;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Design.UI;

namespace Telerik.TestStudio.Wpf
{
	/// <summary>
	/// The package the IDE loads for WPF tests. It hands the IDE this assembly's parts: the test
	/// editor toolbar, the recording manager and the Record New button.
	/// </summary>
	public class WpfPkg : IPackage
	{
		public TestType TestType
		{
			get { return TestType.Wpf; }
		}

		/// <summary>
		/// True while the Record New button creates the project and the test it records into.
		/// </summary>
		public bool InRecordATestCommand { get; set; }

		/// <summary>
		/// The toolbar is registered before InitData, which reads the test it was given.
		/// </summary>
		public IDevToolbar CreateToolbar(ITestEditorControl testEditorControl, IWebAiiTest test)
		{
			Toolbar toolbar = new Toolbar();
			((IDevToolbar)toolbar).Register(testEditorControl, test);
			toolbar.InitData();
			return toolbar;
		}

		public RecordingSurfaceManagerBase CreateRecordingManager(IRecorderHost host, UserSettings settings)
		{
			return new WpfRecordingSurfaceManager(RecordingSurfaceType.XamlApplication, host, settings);
		}

		public object CreateRecordNewButton(IRecordView recordView)
		{
			return new RecordNewWrapper(recordView, this).RecordNewButton;
		}
	}
}
