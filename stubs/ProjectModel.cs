// Stand-in for the IDE's project model (projects, tests, data sources, code files): the IDE can't
// be had. It holds what the plug-in reads and writes; nothing is saved to disk.
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArtOfTest.Common.Design.CodeGeneration;
using ArtOfTest.Common.Design.Data;
using ArtOfTest.Common.Design.Extensibility;
using UnitTestType = ArtOfTest.Common.Design.ProjectModel.UnitTestType;

namespace ArtOfTest.Common.Design.Data
{
	public enum TestDataType
	{
		None,
		BuiltInGrid,
		Excel,
		Csv,
		Xml,
		Database,
	}
}

namespace ArtOfTest.Common.Design.CodeGeneration
{
	public enum CodeGenerationLanguage
	{
		CSharp,
		VisualBasic,
	}
}

namespace ArtOfTest.Common.Design.ProjectModel
{
	public enum UnitTestType
	{
		NotSelected,
		MsTest,
		NUnit,
		XUnit,
	}
}

namespace ArtOfTest.WebAii.Design.ProjectModel
{
	public class DataSource
	{
		public DataSource(string name, TestDataType dataType)
		{
			Name = name;
			DataType = dataType;
		}

		public string Name { get; }

		public TestDataType DataType { get; }
	}

	/// <summary>
	/// What a test's data comes from: nothing, its built-in grid, or a project data source.
	/// </summary>
	public class TestDataInfo
	{
		public TestDataType DataType { get; private set; }

		public string DataSourceName { get; private set; }

		public void Bind(DataSource source)
		{
			DataType = source.DataType;
			DataSourceName = source.Name;
		}

		public void BindToBuiltInGrid()
		{
			DataType = TestDataType.BuiltInGrid;
			DataSourceName = null;
		}

		public void Clear()
		{
			DataType = TestDataType.None;
			DataSourceName = null;
		}
	}

	public class ProjectUserSettings
	{
		public bool RecordWpfWindowStateChanged { get; set; }
	}

	public class CodeFile
	{
		internal CodeFile(Project project, string filePath)
		{
			Project = project;
			FilePath = filePath;
		}

		public Project Project { get; }

		public string FilePath { get; }

		/// <summary>
		/// Makes this file the project's active document.
		/// </summary>
		public void Activate()
		{
			Project.ActiveDocument = this;
		}
	}

	public class FolderNode
	{
		public FolderNode(Project project, string filePath)
		{
			Project = project;
			FilePath = filePath;
		}

		public Project Project { get; }

		public string FilePath { get; }
	}

	public class TestNode
	{
		public TestNode(Test test)
		{
			Test = test;
			EditWhenPrepared = true;
		}

		public Test Test { get; }

		public bool EditWhenPrepared { get; set; }
	}

	public class Project
	{
		public Project(string projectFileFullPath, CodeGenerationLanguage language)
		{
			ProjectFileFullPath = projectFileFullPath;
			ProjectLanguage = language;
			RootNode = new FolderNode(this, Path.GetDirectoryName(projectFileFullPath));
		}

		public string ProjectFileFullPath { get; }

		public CodeGenerationLanguage ProjectLanguage { get; }

		public FolderNode RootNode { get; }

		public ProjectUserSettings UserSettings { get; } = new ProjectUserSettings();

		public List<Test> Tests { get; } = new List<Test>();

		public List<DataSource> DataSources { get; } = new List<DataSource>();

		public List<string> References { get; } = new List<string>();

		public CodeFile ActiveDocument { get; internal set; }

		public Test AddTest(string filePath, TestType testType)
		{
			Test test = new Test(this, filePath, testType);
			Tests.Add(test);
			return test;
		}
	}

	public class Test
	{
		internal Test(Project project, string filePath, TestType testType)
		{
			Project = project;
			FilePath = filePath;
			TestType = testType;
		}

		public Project Project { get; }

		public string FilePath { get; }

		public string Name { get { return Path.GetFileNameWithoutExtension(FilePath); } }

		public TestType TestType { get; }

		/// <summary>
		/// The descriptions of the test's steps, in order.
		/// </summary>
		public List<string> Steps { get; } = new List<string>();

		public string WpfAppPath { get; set; }

		public string ExpandedWpfAppPath
		{
			get { return Environment.ExpandEnvironmentVariables(WpfAppPath ?? string.Empty); }
		}

		public bool UseDefaultWpfAppPath { get; set; }

		public TestDataInfo DataInfo { get; } = new TestDataInfo();

		public TestDataType DataType { get { return DataInfo.DataType; } }

		public bool IsDataDriven { get { return DataInfo.DataType != TestDataType.None; } }

		public CodeFile CodeBehind { get; private set; }

		public bool HasCodeBehind { get { return CodeBehind != null; } }

		public CodeFile CreateCodeBehind()
		{
			if (CodeBehind == null)
			{
				string extension = Project.ProjectLanguage == CodeGenerationLanguage.VisualBasic ? ".vb" : ".cs";
				CodeBehind = new CodeFile(Project, FilePath + extension);
			}
			return CodeBehind;
		}

		/// <summary>
		/// Turns the steps into one unit test method for the given framework, and names in
		/// referencesToAdd the assemblies that method needs.
		/// </summary>
		public CodeMemberMethod GenerateOneWayCode(CodeGenerationLanguage language, bool asCodedStep,
			UnitTestType unitTestType, string dataFileName, out List<string> referencesToAdd, bool addTestAttribute)
		{
			referencesToAdd = new List<string>();
			if (unitTestType == UnitTestType.NotSelected)
				return null;

			CodeMemberMethod method = new CodeMemberMethod
			{
				Name = new string(Name.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray()),
				Attributes = MemberAttributes.Public | MemberAttributes.Final,
			};
			if (addTestAttribute)
			{
				string attribute;
				switch (unitTestType)
				{
					case UnitTestType.MsTest:
						attribute = "TestMethod";
						referencesToAdd.Add("Microsoft.VisualStudio.QualityTools.UnitTestFramework");
						break;
					case UnitTestType.NUnit:
						attribute = "Test";
						referencesToAdd.Add("nunit.framework");
						break;
					default:
						attribute = "Fact";
						referencesToAdd.Add("xunit.core");
						break;
				}
				method.CustomAttributes.Add(new CodeAttributeDeclaration(attribute));
			}
			if (!string.IsNullOrEmpty(dataFileName))
				method.Comments.Add(new CodeCommentStatement("Data: " + dataFileName));
			foreach (string step in Steps)
				method.Statements.Add(new CodeCommentStatement(step));
			referencesToAdd.Add("ArtOfTest.WebAii");
			return method;
		}
	}

	public interface IWebAiiTest
	{
		Test TestCase { get; }

		bool IsDataDriven { get; }

		string DataSource { get; }

		CodeFile TestCode { get; }

		void CreateCodeBehind();
	}

	/// <summary>
	/// The editor's view of one test.
	/// </summary>
	public class WebAiiTest : IWebAiiTest
	{
		public WebAiiTest(Test test)
		{
			TestCase = test;
		}

		public Test TestCase { get; }

		public bool IsDataDriven { get { return TestCase.IsDataDriven; } }

		public string DataSource { get { return TestCase.DataInfo.DataSourceName; } }

		public CodeFile TestCode { get { return TestCase.CodeBehind; } }

		public void CreateCodeBehind()
		{
			TestCase.CreateCodeBehind();
		}
	}

	public class WpfAppNode
	{
		public WpfAppNode(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public string ExecutablePath { get; set; }
	}

	public class WpfWindowNode
	{
		public WpfWindowNode(string caption)
		{
			Caption = caption;
		}

		public string Caption { get; }
	}
}
