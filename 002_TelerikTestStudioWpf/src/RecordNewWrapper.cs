/*
 * Supplies a button loaded from a XAML control template. On click it creates a new C# project,
 * adds a coded test to the project root, makes that test the current one and launches the
 * recorder. The package's InRecordATestCommand flag is raised for the whole click handler.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using Telerik.Windows.Controls;

using ArtOfTest.Common.Design;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Design.UI;
using ArtOfTest.WebAii.Design.EventArguments;

using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.CodeGeneration;

namespace Telerik.TestStudio.Wpf
{
    class RecordNewWrapper
    {
        private RadButton _recordNewButton;
        private StandaloneHost _host;
        private WpfPkg _wpfPkg;

        public RecordNewWrapper(IRecordView recordView, WpfPkg wpfPkg)
        {
            // Precondition: the record view's host must be a StandaloneHost, otherwise this 'as'
            // cast leaves _host null.
            _host = recordView.Host as StandaloneHost;
            _wpfPkg = wpfPkg;

            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri("pack://application:,,,/Telerik.TestStudio.Wpf;component/QA/XamlControlTemplates.xaml");
            // The template's root must be a RadButton. LoadContent builds a fresh instance each
            // time, so each wrapper owns its own button.
            _recordNewButton = (dictionary["RecordNew"] as ControlTemplate).LoadContent() as RadButton;
            _recordNewButton.Click += new System.Windows.RoutedEventHandler(_recordNewButton_Click);
        }

        public RadButton RecordNewButton
        {
            get { return _recordNewButton; }
        }

        private void _recordNewButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Cleared at the end of the handler. If any step in between throws, the flag stays
            // true.
            _wpfPkg.InRecordATestCommand = true;

            string projectFile = _host.GetDefaultNewProjectName();
            _host.CreateNewProject(projectFile, CodeGenerationLanguage.CSharp);
            _host.SetHostStatus("Project Created at : " + projectFile);

            // The test file goes in the project root folder, named by GetNewTestName plus the
            // .tstest extension.
            string filePath = Path.Combine(_host.SelectedProject.RootNode.FilePath, TestTypeSelector.GetNewTestName(_host.SelectedProject.RootNode, _wpfPkg)) + ".tstest";
            TestNode testNode = _host.CreateNewTest(_host.SelectedProject.RootNode, filePath, true, ArtOfTest.Common.Design.Extensibility.TestType.Coded);
            testNode.EditWhenPrepared = false;

            _host.UIInteraction.SetTestContext(testNode.Test);

            // Runs in this order: set the test context, announce the test as selected, then launch
            // the recorder.
            _host.FireTestSelected(new TestEventArg(testNode.Test));
            _host.UIInteraction.LaunchRecorder(true);

            _wpfPkg.InRecordATestCommand = false;
        }
    }
}
