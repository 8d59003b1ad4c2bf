// Plays the IDE's part: it loads the plug-in's package, opens a project holding one WPF test,
// shows the toolbar that the package hands back for that test's editor, and leaves the IDE's WPF
// recorder to take its recording manager from the package.
using System;
using System.IO;
using System.Windows.Forms;
using ArtOfTest.Common.Design.CodeGeneration;
using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Design.UI;
using Telerik.TestStudio.Wpf;

namespace Example
{
	static class Program
	{
		/// <summary>
		/// The first argument, when given, is the path of the WPF application the test records.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			IPackage package = new WpfPkg();
			Orchestrator.Current.LoadPackage(package);

			Project project = new Project(Path.Combine(Environment.CurrentDirectory, "Sample", "Sample.tsproj"), CodeGenerationLanguage.CSharp);
			Test test = project.AddTest(Path.Combine(project.RootNode.FilePath, "WpfTest1.tstest"), TestType.Wpf);
			if (args.Length > 0)
				test.WpfAppPath = args[0];

			UIProject uiProject = new UIProject(project);
			Orchestrator.Current.UIProject = uiProject;
			Orchestrator.Current.ActiveTest = test;

			Application.Run((Form)package.CreateToolbar(new TestEditorControl(uiProject), new WebAiiTest(test)));
		}
	}
}
