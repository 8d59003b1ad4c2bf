/*
 * Checks the ribbon commands that the Commands class exposes: reading a property twice must give
 * the same instance, and each command must carry the expected name, text, image, view, gestures
 * and title. A command with no gesture keeps its text as its title.
 */
using System.Windows.Input;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using ArtOfTest.Common.Design.UI;

namespace Telerik.TestStudio.Wpf.Tests
{
	[TestClass]
	public class CommandsTests
	{
		[TestMethod]
		public void EachCommandIsBuiltOnceAsCommandsSetsIt()
		{
			RibbonUICommand record = Commands.RecordingLaunchRecorder;

			// AreSame, not AreEqual: the second read must return the very same object, so a
			// property that built a new command on each read would fail here.
			Assert.AreSame(record, Commands.RecordingLaunchRecorder);
			Assert.AreEqual("RecordingLaunchRecorder", record.Name);
			Assert.AreEqual("Record", record.Text);
			Assert.AreEqual("/Resources/Record/32/RecordingLaunchRecorder.png", record.ImageSource);
			StringAssert.StartsWith(record.Description, "Launches the recorder.");
			Assert.AreEqual(UIWindowsContext.TestExplorer, record.View);
			Assert.AreEqual(Key.R, record.InputGestures[0].Key);
			Assert.AreEqual(ModifierKeys.Control, record.InputGestures[0].Modifiers);
			// The stub's RibbonCommands.AddKeyGesture builds the title from the text, a space and
			// the gesture's display string, so "Record" and "(Ctrl+R)" give this title.
			Assert.AreEqual("Record (Ctrl+R)", record.Title);
		}

		[TestMethod]
		public void CommandsWithoutAGestureTakeTheirTextAsTitle()
		{
			// ViewSteps has no gesture, so its title must equal its text unchanged.
			Assert.AreEqual("Steps", Commands.ViewSteps.Title);
			Assert.AreEqual(0, Commands.ViewSteps.InputGestures.Count);
			Assert.AreEqual("if...else", Commands.AddIfThenElse.Title);
			Assert.AreEqual("Run (F5)", Commands.QuickExecutionExecute.Title);
			Assert.AreEqual(ModifierKeys.None, Commands.QuickExecutionExecute.InputGestures[0].Modifiers);
		}

		[TestMethod]
		public void CommandsWithoutACaseGetOnlyTheDefaultView()
		{
			RibbonUICommand verification = Commands.EditStepVerification;

			// Nothing was set on this command, so its text and image stay null and View keeps
			// default(UIWindowsContext), which is TestExplorer, the enum's first value.
			Assert.IsNull(verification.Text);
			Assert.IsNull(verification.ImageSource);
			Assert.AreEqual(UIWindowsContext.TestExplorer, verification.View);
			Assert.AreEqual(string.Empty, Commands.SimpleView.Description);
		}
	}
}
