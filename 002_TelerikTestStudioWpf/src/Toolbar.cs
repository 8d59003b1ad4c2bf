/*
 * A Windows Forms toolbar that edits one WPF test. Register stores the editor control and the
 * test, and subscribes to the project's TestClosed event so the form closes when that test closes.
 * The constructor subscribes to the UIMonitor singleton, and OnClosing removes both handlers. The
 * buttons create code-behind, convert steps to code, bind or unbind data sources, configure the
 * WPF application, and start or attach a recorder. InitData refreshes the data-bind label from the
 * test's data state and runs again after each binding change. Register must run before InitData or
 * any click handler, since they all read _editingTest and _testEditorControl.
 */
using ArtOfTest.WebAii.Design;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtOfTest.WebAii.Design.UI;
using System.Windows.Forms;
using ArtOfTest.Common;
using ArtOfTest.Common.Design;
using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.UI;
using ArtOfTest.WebAii.Core;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.Common.TraceServer;
using Telerik.TestStudio.Wpf.Properties;
using System.Diagnostics;
using ArtOfTest.WebAii.Design.OptionsPages;
using ArtOfTest.Common.Configuration;
using ArtOfTest.WebAii.Wpf;
 

namespace Telerik.TestStudio.Wpf
{
    /// <summary>
    /// Summary description for Toolbar.
    /// </summary>
    public partial class Toolbar : System.Windows.Forms.Form, ArtOfTest.WebAii.Design.UI.IDevToolbar
    {

	    #region IDevToolbar Members
 

	    /// <summary>
	    /// Null until Register assigns it, and every handler below reads it without a null check.
	    /// </summary>
	    private ArtOfTest.WebAii.Design.ProjectModel.IWebAiiTest _editingTest;
	    private ArtOfTest.WebAii.Design.UI.ITestEditorControl _testEditorControl;
	    /// <summary>
	    /// The delegate is kept in a field so that OnClosing can unsubscribe the same instance;
	    /// writing the lambda again there would create a different delegate and remove nothing.
	    /// </summary>
	    private EventHandler<ArtOfTest.WebAii.Design.EventArguments.TestEventArg> _testClosed;
	    private ArtOfTest.WebAii.Design.UI.VsToolStrip vsToolStrip1;
	    private System.Windows.Forms.ToolStripButton addCodeBehind;
	    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
	    private System.Windows.Forms.ToolStripButton oneWayCodeGen;
	    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
	    private System.Windows.Forms.ToolStripSplitButton dataBindButton;
	    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
	    private System.Windows.Forms.ToolStripSplitButton recordBtn;
	    private System.Windows.Forms.ToolStripMenuItem addNewToolStripMenuItem;
	    private System.Windows.Forms.ToolStripMenuItem excelToolStripMenuItem;
	    private System.Windows.Forms.ToolStripMenuItem cSVToolStripMenuItem;
	    private System.Windows.Forms.ToolStripMenuItem xMLToolStripMenuItem;
	    private System.Windows.Forms.ToolStripMenuItem dataBaseToolStripMenuItem;
	    private System.Windows.Forms.ToolStripMenuItem unbindbutton;
	    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
	    private System.Windows.Forms.ToolStripButton toolStripButton1;
	    private ArtOfTest.WebAii.Design.UI.StepsFilterToolStripHost testFilterToolStripHost1;

	    void IDevToolbar.Register(ITestEditorControl testEditorControl, IWebAiiTest webAiiTest) {
		    _testEditorControl = testEditorControl;
		    _editingTest = webAiiTest;

		    // Both sides are cast to object so the comparison is by reference: only the exact
		    // TestCase instance this toolbar edits triggers Close, not an equal copy.
		    _testClosed = (snd, args) => {
			    if ((object)args.Test == (object)_editingTest.TestCase)
				    this.Close();
		    };
		    testEditorControl.IUIProject.TestClosed += _testClosed;
	    }

	    /// <summary>
	    /// UIMonitor is a static singleton and the project outlives the toolbar, so their delegates
	    /// keep this form reachable and called until the handlers are removed here.
	    /// </summary>
	    protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
		    UIMonitor.Instance.UIStateChanged -= OnUIStateChanged;
		    // If Register never ran, both _testClosed and _testEditorControl are null, so this
		    // check also prevents a null dereference on _testEditorControl.
		    if (_testClosed != null)
			    _testEditorControl.IUIProject.TestClosed -= _testClosed;
		    base.OnClosing(e);
	    }

	    VsToolStrip IDevToolbar.VsToolStrip { get { return this.vsToolStrip1; } }

	    #endregion

	    public Toolbar() {
		    InitializeComponent(); 
		    UIMonitor.Instance.UIStateChanged += OnUIStateChanged;
	    }
 

	    /// <summary>
	    /// Has three outcomes. A data-driven test using the built-in grid shows "BuiltInGrid" and
	    /// leaves the UnBind item's enabled state as it was. Any other data-driven test shows its
	    /// data source name and enables UnBind. A test that is not data-driven shows "(none)" and
	    /// disables UnBind.
	    /// </summary>
	    public void InitData() {
		    if (_editingTest.IsDataDriven) {
               

			    if (_editingTest.TestCase.DataType == ArtOfTest.Common.Design.Data.TestDataType.BuiltInGrid){        
				    this.dataBindButton.Text = "BuiltInGrid";
			    }
              	        
                else
			    {
				    this.dataBindButton.Text = _editingTest.DataSource;
				    this.unbindbutton.Enabled = true;
			    }
            }
            else{
                this.dataBindButton.Text = "(none)";
			    this.unbindbutton.Enabled = false;
            }
	    }

	    private void OnUIStateChanged(UIState state) {
		    // The singleton can still raise the event after this form is disposed if the form was
		    // disposed without being closed, so the control is left alone in that case. The filter
		    // is enabled only in the Steps state.
		    if (!IsDisposed){
			    testFilterToolStripHost1.Enabled = (state == UIState.Steps);
		    }
	    }

	    /// <summary>
	    /// After the code-behind is created and opened, a data-driven test also gets a System.Data
	    /// reference in the project found from the test's project file path.
	    /// </summary>
	    private void addCodeBehind_Click(object sender, EventArgs e) {
		    _editingTest.CreateCodeBehind();
            _editingTest.TestCode.Activate();

            if (_editingTest.TestCase.IsDataDriven) {
			    _testEditorControl.AddReference(_testEditorControl.GetProject(_editingTest.TestCase.Project.ProjectFileFullPath), "System.Data");
            }
	    }

        private void recordBtn_ButtonClick(object sender, EventArgs e)
        {
	    // The test's own expanded path is used unless UseDefaultWpfAppPath is set, in which case
	    // the path comes from the active settings. If the result is empty or null, the
	    // configuration dialog opens instead of a recorder starting.
	    string appPath = _editingTest.TestCase.ExpandedWpfAppPath;
	    if (_editingTest.TestCase.UseDefaultWpfAppPath) {
		    appPath = Orchestrator.Current.ActiveSettings.ExpandedDefaultWpfAppPath;
	    }

	    if (string.IsNullOrEmpty(appPath))
	    {
		    recordBtn.DropDown.Close(); // close current dropdown menu to avoid reentrancy
		    ConfigureApplication configApp = new ConfigureApplication(_editingTest.TestCase);
		    ModalWindow.Show(configApp);
		    return;
	    }

	    // ApplicationLaunched is passed as the callback, so a failed launch is logged and a
	    // successful one gets window focus.
	    Orchestrator.Current.Recorders[TestType.Wpf].EnsureActiveRecorder(ApplicationLaunched, appPath, true);
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ConfigureApplication configApp = new ConfigureApplication(_editingTest.TestCase);
            ModalWindow.Show(configApp);
        }

        /// <summary>
        /// The steps run in order: capture the language, choose the unit test type, generate the
        /// method, check for null, warn about coded steps, add references, then hand the method to
        /// the editor. Because generation comes before the warning, answering No discards an
        /// already generated method and adds no references.
        /// </summary>
        private void oneWayCodeGen_Click(object sender, EventArgs e)
        {
            // Store the current language
            //
            ArtOfTest.Common.Design.CodeGeneration.CodeGenerationLanguage language = _editingTest.TestCase.Project.ProjectLanguage;

            // First check if Unit testing has been selected, if then show user a dialog first
            UnitTestSelector utSelector = new UnitTestSelector();
            // The selector is shown with this form as its owner. SelectedType is read afterward,
            // and NotSelected means the user cancelled.
            utSelector.Show(_editingTest.TestCase, this);
            ArtOfTest.Common.Design.ProjectModel.UnitTestType selectedUnitTestType = utSelector.SelectedType;

            // Get whether they have cancelled conversion
            //
            if (selectedUnitTestType == ArtOfTest.Common.Design.ProjectModel.UnitTestType.NotSelected)
                return;

            // Get all references to add after conversion
            List<string> referencesToAdd;

            // Convert steps now 
            //
            System.CodeDom.CodeMemberMethod codeMethod = _editingTest.TestCase.GenerateOneWayCode(language,
                false, selectedUnitTestType, utSelector.DataFileName, out referencesToAdd, true);

            // Check if codeMethod is null, then conversion has failed badly
            if (codeMethod == null)
                return;

            // Handle the warning for codeBehind
            //
            if (_editingTest.TestCase.HasCodeBehind)
            {
                DialogResult dr = MessageBoxes.ShowDialog("This test contains coded steps.  Generating a Unit Test from this test may cause " +
                    "some code to not compile properly, please check your code for errors after generation.  Would you like to continue?",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (dr == System.Windows.Forms.DialogResult.No)
                    return;
            }

            // Iterate all references and add them to project (if any)
            foreach (string reference in referencesToAdd)
            {
                // referencesToAdd is filled by the out parameter of GenerateOneWayCode. Each
                // reference is added to the project that is looked up again from the project file
                // path.
                _testEditorControl.AddReference(_testEditorControl.GetProject(_editingTest.TestCase.Project.ProjectFileFullPath), reference);
            }

            // Handle special case for conversion of test being DD
            //
            if (_editingTest.TestCase.IsDataDriven)
            {
                _testEditorControl.AddReference(_testEditorControl.GetProject(_editingTest.TestCase.Project.ProjectFileFullPath), "System.Data");
            }
            
            _testEditorControl.OneWayCodeGen(language, selectedUnitTestType, codeMethod);
        }

        /// <summary>
        /// The four Add New items differ only in the TestDataType they pass to CreateNewDataSource.
        /// </summary>
        private void excelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewDataSource(ArtOfTest.Common.Design.Data.TestDataType.Excel);
        }

        private void cSVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewDataSource(ArtOfTest.Common.Design.Data.TestDataType.Csv);
        }

        private void xMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewDataSource(ArtOfTest.Common.Design.Data.TestDataType.Xml);
        }

        private void dataBaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewDataSource(ArtOfTest.Common.Design.Data.TestDataType.Database);
        }

        private void unbindbutton_Click(object sender, EventArgs e)
        {
            // Clearing DataInfo removes the binding. InitData then rereads the test's data state
            // so the label and the UnBind item match it.
            _editingTest.TestCase.DataInfo.Clear();
            InitData();
        }

	    /// <summary>
	    /// Callback for launching or attaching a recorder. A null host means failure, and the error
	    /// text goes to the recording trace; otherwise the host's window gets focus.
	    /// </summary>
	    private void ApplicationLaunched(IAutomationHost host, string error)
	    {
		    if (host == null)
		    {
			    TraceInfo.Recording.WriteLine("Error launching the recorder. Error: " + error);
		    }
		    else
		    {
			    host.SetWindowFocus();
		    }
	    }

	    /// <summary>
	    /// Unlike recordBtn_ButtonClick, this checks the test's raw WpfAppPath and does not
	    /// consider UseDefaultWpfAppPath.
	    /// </summary>
	    private void recordBtn_DropDownOpening(object sender, EventArgs e)
	    {
		    if (string.IsNullOrEmpty(_editingTest.TestCase.WpfAppPath))
		    {
			    recordBtn.DropDown.Close(); // close current dropdown menu to avoid reentrancy
			    ConfigureApplication configApp = new ConfigureApplication(_editingTest.TestCase);
			    ModalWindow.Show(configApp);
			    return;
		    }

		    // update context menu with latest data
		    recordBtn.DropDown.Items.Clear();

		    // Keys are process entries; a true value marks an instance that is already a recording
		    // application, and those entries get the record image and different tooltips.
		    var appinfo = (Dictionary<object, bool>)Orchestrator.Current.Recorders[TestType.Wpf].GetRunningApplicationInstances(_editingTest.TestCase.ExpandedWpfAppPath);
		    foreach (var pair in appinfo)
		    {
			    Image devImg = new Bitmap(1, 1); // just a dummy image so that menu item doesn't trim the text when there is no image

			    var proc = (pair.Key as ProcessViewModel);
			    // The foreach variable is fresh on each iteration, so each lambda captures its own
			    // proc and attaches to that process ID when clicked.
			    var item = recordBtn.DropDown.Items.Add(proc.DisplayText,
				    devImg,
				    (o, args) => { Orchestrator.Current.Recorders[TestType.Wpf].AttachRecorderToApplication(proc.ProcessID, ApplicationLaunched); }
				    );
			    item.ToolTipText = "Connect to this application instance to record your test actions and verifications.";

			    if (pair.Value == true)
			    {
				    item.Image = recordBtn.Image;
				    item.ToolTipText = "Activate this Recording Application instance.";

				    // Bold marks the one instance whose PID equals the active application of the
				    // WPF recorder's manager, and only while the recorder is active.
				    if (Orchestrator.Current.Recorder.IsActive &&
					    Orchestrator.Current.Recorders[TestType.Wpf].Manager.ActiveApplication.Pid == proc.ProcessID)
				    {
					    item.Font = new System.Drawing.Font(item.Font, System.Drawing.FontStyle.Bold);
					    item.ToolTipText = "Currently active Recording Application instance.";
				    }
			    }
		    }

		    // The launch item appears only when the active test is a Test. Its lambda captures
		    // that test and reads its path when clicked.
		    Test activeTest = Orchestrator.Current.ActiveTest as Test;
		    if (activeTest != null)
		    {
			    recordBtn.DropDown.Items.Add("Launch new Recording Application", recordBtn.Image, (obj, args) =>
			    {
				    Orchestrator.Current.Recorders[TestType.Wpf].LaunchNewRecorder(ApplicationLaunched, RecordingSurface.FloatingUIMode.OptimizedForSimpleDom, BrowserType.None, activeTest.ExpandedWpfAppPath);
			    });
		    }

		    recordBtn.DropDown.Items.Add("Open Trace Log", Resources.DebugRecord, (obj, args) =>
		    {
			    TraceInfo.OpenTraceLog();
		    });
	    }

	    /// <summary>
	    /// BindTest runs first, then InitData rereads the result so the label reflects whatever
	    /// binding the helper left.
	    /// </summary>
	    private void dataBindButton_ButtonClick(object sender, EventArgs e)
	    {
		    ArtOfTest.WebAii.Design.DataHelper.BindTest(_editingTest.TestCase, _testEditorControl.IUIProject);
            InitData();
	    }

	    /// <summary>
	    /// The user is asked to bind only when CreateData returns true. Answering No leaves the new
	    /// data source in the project with the test still unbound.
	    /// </summary>
	    private void CreateNewDataSource(ArtOfTest.Common.Design.Data.TestDataType type)
	    {
		    if (ArtOfTest.WebAii.Design.DataHelper.CreateData(type,_testEditorControl.IUIProject))
		    {
			    if (MessageBoxes.ShowDialog("Would you like to now bind this test?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
			    {
				    ArtOfTest.WebAii.Design.DataHelper.BindTest(_editingTest.TestCase, _testEditorControl.IUIProject);
				    InitData();
			    }
		    }
	    }

    }
}
