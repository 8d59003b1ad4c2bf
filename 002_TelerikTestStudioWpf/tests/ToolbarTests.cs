/*
 * Builds a toolbar through WpfPkg for one WPF test in a fresh project, clicks its strip items by
 * name and checks what changes on the test, the project and the editor. The IDE's dialogs are the
 * stubs' static answer properties, so SetUp resets them before each test; otherwise an answer set
 * in one test would carry into the next. CreateToolbar reads the test through InitData when the
 * toolbar is built, which is why ShowsTheTestsDataBinding reopens the toolbar after each change of
 * binding.
 */
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using ArtOfTest.Common.Design.CodeGeneration;
using ArtOfTest.Common.Design.Data;
using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.UI;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Design.UI;
using UnitTestType = ArtOfTest.Common.Design.ProjectModel.UnitTestType;

namespace Telerik.TestStudio.Wpf.Tests
{
	/// <summary>
	/// Drives the toolbar as the IDE and a user do: WpfPkg builds it for a test's editor, and its
	/// strip items are clicked.
	/// </summary>
	[TestClass]
	public class ToolbarTests
	{
		Project _project;
		UIProject _uiProject;
		TestEditorControl _editor;
		Test _test;
		IDevToolbar _toolbar;

		[TestInitialize]
		public void SetUp()
		{
			// A null message box answer gives No to YesNo boxes, NotSelected makes Convert to Code
			// do nothing, and null source names make creating or binding a source do nothing.
			MessageBoxes.Answer = null;
			UnitTestSelector.Answer = UnitTestType.NotSelected;
			DataHelper.NewDataSourceName = null;
			DataHelper.SelectedDataSourceName = null;

			_project = new Project("/projects/Sample/Sample.tsproj", CodeGenerationLanguage.CSharp);
			// One Excel source named Customers exists from the start. Tests bind to
			// DataSources[0], and AddNewThatIsCancelledAsksNothing checks that the count stays at
			// 1.
			_project.DataSources.Add(new DataSource("Customers", TestDataType.Excel));
			_uiProject = new UIProject(_project);
			_editor = new TestEditorControl(_uiProject);
			_test = _project.AddTest("/projects/Sample/Login.tstest", TestType.Wpf);
			// This step's text is what ConvertToCodeSendsTheMethodAndItsReferences looks for in
			// the generated code.
			_test.Steps.Add("Click 'Login'");
		}

		[TestCleanup]
		public void TearDown()
		{
			// _toolbar is set only by tests that call OpenToolbar. The result is used as a Form
			// here, as Program.cs does with it.
			if (_toolbar != null)
				((Form)_toolbar).Dispose();
		}

		void OpenToolbar()
		{
			// Each call builds a new toolbar and replaces the previous reference, so TearDown
			// disposes only the last one.
			_toolbar = new WpfPkg().CreateToolbar(_editor, new WebAiiTest(_test));
		}

		ToolStripItem Item(string name)
		{
			// Items are looked up by their Name. An unknown name gives null, and the caller's cast
			// or click then fails.
			return _toolbar.VsToolStrip.Items[name];
		}

		ToolStripSplitButton DataBindButton
		{
			get { return (ToolStripSplitButton)Item("dataBindButton"); }
		}

		ToolStripItem UnBind
		{
			get { return DataBindButton.DropDownItems["unbindbutton"]; }
		}

		ToolStripItem AddNew(string name)
		{
			// The Add New submenu sits in the data bind split button's drop-down and has one item
			// per data type.
			return ((ToolStripMenuItem)DataBindButton.DropDownItems["addNewToolStripMenuItem"]).DropDownItems[name];
		}

		[TestMethod]
		public void ShowsTheTestsDataBinding()
		{
			OpenToolbar();
			// An unbound test shows "(none)" and cannot be unbound. After Customers is bound and
			// the toolbar is reopened, the button shows that source's name.
			Assert.AreEqual("(none)", DataBindButton.Text);
			Assert.IsFalse(UnBind.Enabled);

			_test.DataInfo.Bind(_project.DataSources[0]);
			OpenToolbar();
			Assert.AreEqual("Customers", DataBindButton.Text);
			Assert.IsTrue(UnBind.Enabled);

			_test.DataInfo.BindToBuiltInGrid();
			OpenToolbar();
			Assert.AreEqual("BuiltInGrid", DataBindButton.Text);
		}

		[TestMethod]
		public void BindButtonBindsTheTestAndUnBindClearsIt()
		{
			OpenToolbar();
			// The stub's BindTest picks the source with this name. The click must also refresh the
			// button text and UnBind without the toolbar being reopened.
			DataHelper.SelectedDataSourceName = "Customers";
			DataBindButton.PerformButtonClick();

			Assert.AreEqual("Customers", _test.DataInfo.DataSourceName);
			Assert.AreEqual("Customers", DataBindButton.Text);
			Assert.IsTrue(UnBind.Enabled);

			UnBind.PerformClick();
			Assert.IsFalse(_test.IsDataDriven);
			Assert.AreEqual("(none)", DataBindButton.Text);
			Assert.IsFalse(UnBind.Enabled);
		}

		[TestMethod]
		public void AddNewCreatesTheSourceAndBindsOnYes()
		{
			OpenToolbar();
			// CreateData adds "Orders" as Csv, and after Yes is answered to the prompt, BindTest
			// finds that source by the selected name.
			DataHelper.NewDataSourceName = DataHelper.SelectedDataSourceName = "Orders";
			MessageBoxes.Answer = DialogResult.Yes;
			AddNew("cSVToolStripMenuItem").PerformClick();

			Assert.AreEqual(TestDataType.Csv, _project.DataSources.Find(d => d.Name == "Orders").DataType);
			Assert.AreEqual(TestDataType.Csv, _test.DataType);
			Assert.AreEqual("Orders", DataBindButton.Text);
		}

		[TestMethod]
		public void AddNewGivesEachItemItsOwnTypeAndLeavesTheTestUnboundOnNo()
		{
			OpenToolbar();
			string[] items = { "excelToolStripMenuItem", "cSVToolStripMenuItem", "xMLToolStripMenuItem", "dataBaseToolStripMenuItem" };
			TestDataType[] types = { TestDataType.Excel, TestDataType.Csv, TestDataType.Xml, TestDataType.Database };
			for (int i = 0; i < items.Length; i++)
			{
				// Each item's name is also the new source's name, so every created source can be
				// found by it. MessageBoxes.Answer stays null, which answers No, so the test never
				// gets bound.
				DataHelper.NewDataSourceName = DataHelper.SelectedDataSourceName = items[i];
				AddNew(items[i]).PerformClick();
				Assert.AreEqual(types[i], _project.DataSources.Find(d => d.Name == items[i]).DataType, items[i]);
			}

			Assert.IsFalse(_test.IsDataDriven);
			Assert.AreEqual("(none)", DataBindButton.Text);
		}

		[TestMethod]
		public void AddNewThatIsCancelledAsksNothing()
		{
			OpenToolbar();
			// NewDataSourceName stays null, so CreateData returns false. Although Yes and a
			// selected source are ready, nothing is added and the test stays unbound.
			MessageBoxes.Answer = DialogResult.Yes;
			DataHelper.SelectedDataSourceName = "Customers";
			AddNew("xMLToolStripMenuItem").PerformClick();

			Assert.AreEqual(1, _project.DataSources.Count);
			Assert.IsFalse(_test.IsDataDriven);
		}

		[TestMethod]
		public void AddCodeBehindCreatesAndActivatesIt()
		{
			OpenToolbar();
			Item("addCodeBehind").PerformClick();

			Assert.IsTrue(_test.HasCodeBehind);
			Assert.AreSame(_test.CodeBehind, _project.ActiveDocument);
			// The test is not data-driven, so no System.Data reference is added.
			Assert.IsFalse(_project.References.Contains("System.Data"));
		}

		[TestMethod]
		public void AddCodeBehindToADataDrivenTestReferencesSystemData()
		{
			_test.DataInfo.Bind(_project.DataSources[0]);
			OpenToolbar();
			Item("addCodeBehind").PerformClick();

			CollectionAssert.Contains(_project.References, "System.Data");
		}

		[TestMethod]
		public void ConvertToCodeSendsTheMethodAndItsReferences()
		{
			OpenToolbar();
			UnitTestSelector.Answer = UnitTestType.MsTest;
			// With MsTest chosen, the editor's OneWayCodeGen writes the method through CodeDom,
			// named after the test (Login), and the MSTest framework reference is added.
			Item("oneWayCodeGen").PerformClick();

			StringAssert.Contains(_editor.GeneratedCode, "public void Login()");
			StringAssert.Contains(_editor.GeneratedCode, "Click 'Login'");
			CollectionAssert.Contains(_project.References, "Microsoft.VisualStudio.QualityTools.UnitTestFramework");
			Assert.IsFalse(_project.References.Contains("System.Data"));
		}

		[TestMethod]
		public void ConvertToCodeWithNoUnitTestTypeDoesNothing()
		{
			OpenToolbar();
			// UnitTestSelector.Answer is still NotSelected from SetUp, so the click must neither
			// generate code nor add any reference.
			Item("oneWayCodeGen").PerformClick();

			Assert.AreEqual(string.Empty, _editor.GeneratedCode);
			Assert.AreEqual(0, _project.References.Count);
		}

		[TestMethod]
		public void ConvertToCodeOfATestWithCodeBehindAsksFirst()
		{
			_test.CreateCodeBehind();
			OpenToolbar();
			UnitTestSelector.Answer = UnitTestType.NUnit;
			// With code-behind present, the toolbar asks first. The null answer gives No, so no
			// code is written. The second click is answered Yes and goes ahead, and NUnit yields
			// the [Test()] attribute.
			Item("oneWayCodeGen").PerformClick();

			StringAssert.Contains(MessageBoxes.LastText, "coded steps");
			Assert.AreEqual(string.Empty, _editor.GeneratedCode);

			MessageBoxes.Answer = DialogResult.Yes;
			Item("oneWayCodeGen").PerformClick();
			StringAssert.Contains(_editor.GeneratedCode, "[Test()]");
		}

		[TestMethod]
		public void ConvertToCodeOfADataDrivenTestReferencesSystemData()
		{
			_test.DataInfo.Bind(_project.DataSources[0]);
			OpenToolbar();
			UnitTestSelector.Answer = UnitTestType.MsTest;
			Item("oneWayCodeGen").PerformClick();

			CollectionAssert.Contains(_project.References, "System.Data");
			StringAssert.Contains(_editor.GeneratedCode, "public void Login()");
		}

		[TestMethod]
		public void StepsFilterIsEnabledOnlyInTheStepsView()
		{
			OpenToolbar();
			ToolStripItem filter = Item("testFilterToolStripHost1");

			// The filter follows UIMonitor's notified state and is enabled only for Steps.
			UIMonitor.Instance.NotifyUIStateChanged(UIState.Storyboard);
			Assert.IsFalse(filter.Enabled);
			UIMonitor.Instance.NotifyUIStateChanged(UIState.Steps);
			Assert.IsTrue(filter.Enabled);
			UIMonitor.Instance.NotifyUIStateChanged(UIState.Data);
			Assert.IsFalse(filter.Enabled);
		}

		[TestMethod]
		public void ClosedToolbarNoLongerFollowsTheView()
		{
			OpenToolbar();
			ToolStripItem filter = Item("testFilterToolStripHost1");
			((Form)_toolbar).Show();
			((Form)_toolbar).Close();

			// Once the form is closed, the toolbar no longer reacts to UIMonitor, so the filter
			// keeps the enabled state it had when built.
			UIMonitor.Instance.NotifyUIStateChanged(UIState.Data);
			Assert.IsTrue(filter.Enabled);
		}

		[TestMethod]
		public void ClosingItsOwnTestClosesTheToolbar()
		{
			OpenToolbar();
			((Form)_toolbar).Show();

			// Closing another test must leave this toolbar open. Only a TestClosed event for the
			// toolbar's own test disposes it.
			_uiProject.CloseTest(_project.AddTest("/projects/Sample/Other.tstest", TestType.Wpf));
			Assert.IsFalse(((Form)_toolbar).IsDisposed);

			_uiProject.CloseTest(_test);
			Assert.IsTrue(((Form)_toolbar).IsDisposed);
		}
	}
}
