/*
 * Builds the ribbon commands of the WPF test studio UI on first use and returns the same instance
 * on every later request. Each public property names one CommandId and calls EnsureCommand.
 * EnsureCommand looks the id up in a shared, locked dictionary. On a miss it asks GetUICommand to
 * create the command, fill in its text, image, description and any key gesture, and tag it with
 * the Test Explorer view, then caches it. No command exists until its property is first read, so
 * the order in which properties are read does not matter.
 */
using System.Collections.Generic;
using System.Windows.Input;

using ArtOfTest.Common.Design;
using ArtOfTest.Common.Design.UI;

namespace Telerik.TestStudio.Wpf
{
    /// <summary>
    /// All state lives in the private static InternalCommands dictionary. It starts empty and gains
    /// one entry per id the first time that id's property is read.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Keys of the command cache. Each member has an explicit value from 100 to 140, and no two
        /// members share a value. GetUICommand uses the member name, through ToString, as the
        /// command's name, so renaming a member also renames its command. Blank lines split the ids
        /// into recording, view, execution, edit, add-step and help groups, while the switch in
        /// GetUICommand groups them differently through its regions.
        /// </summary>
        internal enum CommandId 
        {
            RecordingLaunchRecorder = 100,
            RecordingLaunchNewRecorder = 101,
            RecordingConnectRecorder = 102,
            ConfigureApplication = 103,

            ViewStoryboard = 104,
            ViewSteps = 105,
            ViewData = 106,

            QuickExecutionExecute = 107,
            QuickExecutionExecuteNoDebugger = 108,
            QuickExecutionAbort = 109,
            ShowDebuggerOptions = 110,

            RecaptureStoryboard = 111,

            EditClearAllDropDown = 112,
            EditClearAllSteps = 113,
            EditClearAllRemoveCodeBehind = 114,
            /// <summary>
            /// EditStepVerification and EditStepDataBindings have no case in GetUICommand. Their
            /// commands carry only the enum name, the Test Explorer view and a Title copied from
            /// whatever Text the constructor left.
            /// </summary>
            EditStepVerification = 115,
            EditStepDataBindings = 116,
            ElementStepListSwitch = 117,

            /// <summary>
            /// Ids for inserting steps. AddDialog and AddLogicalDescriptors get images from the 32
            /// folders and a description. The dialog and loop variants beneath them get images from
            /// 16 folders.
            /// </summary>
            AddTestAsStep = 118,
            AddCodedStep = 119,
            AddStep = 120,
            AddWindowCapture = 121,
            AddDesktopCapture = 122,
            AddChangeWindowState= 123,
            AddExecutionDelay = 124,
            AddCustomAnnotation = 125,
            AddInspectionPoint = 126,
            AddComment = 127,
            AddManualStep = 128,
            AddDialog = 129,
            AddDialogGeneric = 130,
            AddDialogSaveFile = 131,
            AddDialogOpenFile = 132,
            AddLogicalDescriptors = 133,
            AddIfThenElse = 134,
            AddWhileLoop = 135,
            AddLoop= 136,
            TrackAllPopups = 137,

            HelpDebugRecord = 138,

            SimpleView = 139,
            AdvancedView = 140
        }

        /// <summary>
        /// Cache shared by all callers, and also the object EnsureCommand locks on. Nothing in the
        /// class removes entries. A command's settings are therefore fixed when it is first
        /// created, and any later change to that object is seen by every holder of it.
        /// </summary>
        static readonly Dictionary<CommandId, RibbonUICommand> InternalCommands = new Dictionary<CommandId, RibbonUICommand>();

        /// <summary>
        /// Returns the cached command for the id, creating it on the first request. The lookup, the
        /// creation and the Add all happen under one lock. Two threads asking for the same id at
        /// once therefore get the same instance, and Dictionary.Add never sees a duplicate key,
        /// which would throw. Because GetUICommand runs inside the lock, building one command
        /// blocks lookups of every other id until it finishes.
        /// </summary>
        internal static RibbonUICommand EnsureCommand(CommandId commandId)
        {
            lock (InternalCommands)
            {
                RibbonUICommand requestedCommand;
                // Example: the first read of Commands.AddComment misses here, builds the 'Comment'
                // command and stores it. Every later read hits and returns that stored object.
                if (!InternalCommands.TryGetValue(commandId , out requestedCommand))
                {
                    // If GetUICommand throws, the exception leaves before Add and the lock is
                    // released. Nothing is cached, so the next request for that id tries to build
                    // it again.
                    requestedCommand = GetUICommand(commandId);
                    InternalCommands.Add(commandId, requestedCommand);
                }
                return requestedCommand;
            }
        }

        /// <summary>
        /// Creates a new, uncached command. Its name is the enum member's name and its owner type
        /// is Telerik's WindowCommands. The switch then fills in the display settings for that id,
        /// and ids with no case keep the constructor's defaults. Callers should go through
        /// EnsureCommand, since calling this directly yields a second, separate instance that the
        /// cache never sees.
        /// </summary>
        static RibbonUICommand GetUICommand(CommandId commandId)
        {
            RibbonUICommand eCommand = new RibbonUICommand(
                commandId.ToString(),
                typeof(Telerik.Windows.Controls.WindowCommands));

            // Each case sets only some of Text, ImageSource, Description and Title, and leaves the
            // rest at their defaults. For example, RecordingLaunchNewRecorder,
            // RecordingConnectRecorder and ConfigureApplication get a description but no text or
            // image.
            switch (commandId)
            {
                    
                    #region View/General
                // Sets text only, with no image or description. The id is declared among the
                // add-step ids but configured under this region.
                case CommandId.TrackAllPopups:
                    eCommand.Text = "Track All Popups";
                    break;
                #endregion View/General

                #region Recording
                case CommandId.RecordingLaunchRecorder:
                    eCommand.Text = "Record";
                    eCommand.ImageSource = "/Resources/Record/32/RecordingLaunchRecorder.png";
                    eCommand.Description = "Launches the recorder. You can use the recorder to record your test actions and verifications.";
                    // Registers Ctrl+R together with the label shown beside it. The Title copy
                    // after the switch runs only while InputGestures is empty, so what this call
                    // adds to InputGestures decides whether Record gets that copy.
                    RibbonCommands.AddKeyGesture(eCommand, Key.R, ModifierKeys.Control, "(Ctrl+R)");
                    break;
                case CommandId.RecordingLaunchNewRecorder:
                    eCommand.Description = "Launches a new application instance to record your test actions and verifications.";
                    break;
                case CommandId.RecordingConnectRecorder:
                    eCommand.Description = "Connect to this application instance to record your test actions and verifications.";
                    break;
                case CommandId.ConfigureApplication:
                    eCommand.Description = "Configure application recording and execution options.";
                    break;
                case CommandId.RecaptureStoryboard:
                    eCommand.Text = "Recapture Storyboard";
                    eCommand.ImageSource = "/Resources/Record/32/RecaptureStoryboard.png";
                    eCommand.Description = "Runs the testcase while recapturing the images for each step in the storyboard.";
                    break;
                // ViewData, ViewSteps and ViewStoryboard sit inside the Recording region of the
                // switch, although the enum places them in their own group.
                case CommandId.ViewData:
                    eCommand.Text = "Local Data";
                    eCommand.ImageSource = "/Resources/Record/32/ViewData.png";
                    eCommand.Description = "View the local data source associated only with this test case. Use this data source to quickly setup your test to be data driven.";
                    break;
                case CommandId.ViewSteps:
                    eCommand.Text = "Steps";
                    eCommand.ImageSource = "/Resources/Record/32/ViewSteps.png";
                    eCommand.Description = "View the steps lists of this test.";
                    break;
                case CommandId.ViewStoryboard:
                    eCommand.Text = "Storyboard";
                    eCommand.ImageSource = "/Resources/Record/32/ViewStoryboard.png";
                    // The description refers to the user-facing text of RecaptureStoryboard. If
                    // that command's Text changes, this string should change with it.
                    eCommand.Description = "View the visual images of each steps as captured during recording. You can refresh these image by clicking on 'Recapture Storyboard'";
                    break;
                case CommandId.SimpleView:
                    eCommand.Text = "Simple";
                    // Absolute pack URI naming a resource in the ArtOfTest.WebAii.Design assembly.
                    // The relative '/Resources/...' paths used elsewhere carry no assembly name.
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/viewSimple_32.png";
                    eCommand.Description = "";
                    break;
                case CommandId.AdvancedView:
                    eCommand.Text = "Advanced";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/viewAdvanced_32.png";
                    eCommand.Description = "";
                    break;

                #endregion Recording

                #region Execute
                case CommandId.QuickExecutionExecute:
                    eCommand.Text = "Run";
                    eCommand.ImageSource = "/Resources/Record/32/QuickExecutionExecute.png";
                    // F5 with no modifier. The label '(F5)' is passed separately from the key, so
                    // changing the shortcut means changing both arguments.
                    RibbonCommands.AddKeyGesture(eCommand, Key.F5, ModifierKeys.None, "(F5)");
                    eCommand.Description = "Run the currently loaded test in the browser currently selected in the 'Quick Execution' section";
                    break;
                case CommandId.QuickExecutionExecuteNoDebugger:
                    eCommand.Text = "Run Without Debugging";
                    // Gets only text and an image from a 16 folder, with no gesture or
                    // description. Run and Abort use images from 32 folders.
                    eCommand.ImageSource = "/Resources/Record/16/QuickExecutionExecuteNoDebugger.png";
                    break;
                case CommandId.QuickExecutionAbort:
                    eCommand.Text = "Abort";
                    eCommand.ImageSource = "/Resources/Record/32/QuickExecutionAbort.png";
                    // Ctrl+B, with its label passed as a separate string, as with the other
                    // gestures.
                    RibbonCommands.AddKeyGesture(eCommand, Key.B, ModifierKeys.Control, "(Ctrl+B)");
                    eCommand.Description = "Abort the execution of currently running test";
                    break;
                case CommandId.ShowDebuggerOptions:
                    eCommand.Text = "Show Debugger Options";
                    eCommand.Description = "Show the Debugger Options";
                    break;

                    #endregion Execute

                    #region Edit
                // Clear is the entry with the description. EditClearAllSteps and
                // EditClearAllRemoveCodeBehind below it carry only text and an image from a 16
                // folder.
                case CommandId.EditClearAllDropDown:
                    eCommand.Text = "Clear";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/Base/delete_32.png";
                    eCommand.Description = "Select to clear all the steps or the script file of this test";
                    break;
                case CommandId.EditClearAllSteps:
                    eCommand.Text = "All Steps";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/Base/delete_16.png";
                    break;
                case CommandId.EditClearAllRemoveCodeBehind:
                    eCommand.Text = "Remove Script File";
                    eCommand.ImageSource = "/Resources/Record/16/EditClearAllRemoveCodeBehind.png";
                    break;
                    #endregion Edit

                // From here to the end of the switch, cases sit outside any region.
                // ElementStepListSwitch uses an image from the TestLists resources rather than
                // Record.
                case CommandId.ElementStepListSwitch:
                    eCommand.Text = "Step Suggestions";
                    eCommand.ImageSource = "/Resources/TestLists/32/StepBuilder.png";
                    eCommand.Description = "Another way of adding a step using the available elements";
                    break;
                // Text 'More...' with a description that points to the other capture and step
                // types configured below.
                case CommandId.AddStep:
                    eCommand.Text = "More...";
                    eCommand.ImageSource = "/Resources/Record/32/AddStep.png";
                    eCommand.Description = "Add other step types like a browser or desktop capture...etc.";
                    break;
                case CommandId.AddTestAsStep:
                    eCommand.Text = "Test as Step";
                    eCommand.ImageSource = "/Resources/Record/32/AddTestAsStep.png";
                    eCommand.Description = "Add a step that runs another test within this test. This can help you re-use common automated test in your project";
                    break;
                case CommandId.AddCodedStep:
                    eCommand.Text = "Script Step";
                    eCommand.ImageSource = "/Resources/Record/32/AddCodedStep.png";
                    eCommand.Description = "Add a script step that uses C# or VB.NET to extend and customize the execution of this test";
                    break;
                case CommandId.AddWindowCapture:
                    eCommand.Text = "Window Capture";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddBrowserCapture.png";
                    break;
                case CommandId.AddDesktopCapture:
                    eCommand.Text = "Desktop Capture";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddDesktopCapture.png";
                    break;
                case CommandId.AddChangeWindowState:
                    eCommand.Text = "Change Window State";
                    eCommand.ImageSource = "/Resources/Record/16/windowstate.png";
                    break;
                case CommandId.AddExecutionDelay:
                    eCommand.Text = "Execution Delay";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddExecutionDelay.png";
                    break;
                case CommandId.AddCustomAnnotation:
                    eCommand.Text = "Custom Annotation";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddCustomAnnotation.png";
                    break;
                case CommandId.AddInspectionPoint:
                    eCommand.Text = "Inspection Point";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddInspectionPoint.png";
                    break;
                case CommandId.AddComment:
                    eCommand.Text = "Comment";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddComment.png";
                    eCommand.Description = "Add a comment step to help following the test case sequence.";
                    break;
                case CommandId.AddManualStep:
                    eCommand.Text = "Manual Step";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddManualStep.png";
                    break;
                // Dialogs gets an image from a 32 folder and a description. Generic, Save File and
                // Open File below it get pack URIs into the WebAii.Design resources. Only the file
                // dialogs carry a description.
                case CommandId.AddDialog:
                    eCommand.Text = "Dialogs";
                    eCommand.ImageSource = "/Resources/Record/32/AddDialog.png";
                    eCommand.Description = "Add a dialog handler for the browser common windows popups like alerts or logon dialogs. The recorder automatically records these dialogs when they appear during recording";
                    break;
                case CommandId.AddDialogGeneric:
                    eCommand.Text = "Generic";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddDialogGeneric.png";
                    break;
                case CommandId.AddDialogSaveFile:
                    eCommand.Text = "Save File";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddDialogDownload.png";
                    eCommand.Description = "Add a dialog handler for a Save File dialog.";
                    break;
                case CommandId.AddDialogOpenFile:
                    eCommand.Text = "Open File";
                    eCommand.ImageSource = "pack://application:,,,/ArtOfTest.WebAii.Design;component/Resources/TestExplorer/16/AddDialogUpload.png";
                    eCommand.Description = "Add a dialog handler for an Open File dialog.";
                    break;

                // Logical gets an image from a 32 folder and a description. The three loop and
                // branch ids below it set Title directly.
                case CommandId.AddLogicalDescriptors:
                    eCommand.Text = "Logical";
                    eCommand.ImageSource = "/Resources/Record/32/logicaldescriptor32.png";
                    eCommand.Description = "Add steps which provide execution branching based on conditional logic";
                    break;
                case CommandId.AddIfThenElse:
                    eCommand.Text = "if...else";
                    eCommand.ImageSource = "/Resources/Record/16/LogicalStep.png";
                    // Title is set to Text here. Because no gesture is registered for this id, the
                    // check after the switch assigns the same value again.
                    eCommand.Title = eCommand.Text;
                    break;
                case CommandId.AddWhileLoop:
                    eCommand.Text = "while...loop";
                    eCommand.ImageSource = "/Resources/Record/16/whileloop.png";
                    eCommand.Title = eCommand.Text;
                    break;
                case CommandId.AddLoop:
                    eCommand.Text = "loop";
                    eCommand.ImageSource = "/Resources/Record/16/forloop.png";
                    eCommand.Title = eCommand.Text;
                    break;
                // Shares the Text 'Record' with RecordingLaunchRecorder. The two stay distinct
                // because both the cache and the command name are keyed by enum id, not by Text.
                case CommandId.HelpDebugRecord:
                    eCommand.Text = "Record";
                    eCommand.Description = "Launch a Recording Browser with verbose logging enabled";
                    eCommand.ImageSource = "/Resources/Help/32/HelpDebugRecord.png";
                    break;
            }

            // Set default view context
            eCommand.View = UIWindowsContext.TestExplorer;
            // Every command, whatever its id, is tagged for the Test Explorer view just above.
            // Title falls back to Text only when InputGestures is empty. A command with any
            // gesture in that collection keeps its existing Title.
            if (eCommand.InputGestures.Count == 0)
            {
                eCommand.Title = eCommand.Text;
            }

            // Returned without caching, and EnsureCommand stores it.
            return eCommand;
        }

        /// <summary>
        /// Each public property below reads through EnsureCommand, so the first read builds and
        /// caches the command and later reads return the same object. None of the properties has a
        /// setter.
        /// </summary>
        public static RibbonUICommand RecordingLaunchRecorder
        {
            get { return Commands.EnsureCommand(Commands.CommandId.RecordingLaunchRecorder); }
        }

        public static RibbonUICommand RecordingLaunchNewRecorder
        {
            get { return Commands.EnsureCommand(Commands.CommandId.RecordingLaunchNewRecorder); }
        }

        public static RibbonUICommand RecordingConnectRecorder
        {
            get { return Commands.EnsureCommand(Commands.CommandId.RecordingConnectRecorder); }
        }

        public static RibbonUICommand ConfigureApplication
        {
            get { return Commands.EnsureCommand(Commands.CommandId.ConfigureApplication); }
        }

        public static RibbonUICommand RecaptureStoryboard
        {
            get { return Commands.EnsureCommand(Commands.CommandId.RecaptureStoryboard); }
        }

        public static RibbonUICommand ViewData
        {
            get { return Commands.EnsureCommand(Commands.CommandId.ViewData); }
        }

        public static RibbonUICommand ViewSteps
        {
            get { return Commands.EnsureCommand(Commands.CommandId.ViewSteps); }
        }

        public static RibbonUICommand ViewStoryboard
        {
            get { return Commands.EnsureCommand(Commands.CommandId.ViewStoryboard); }
        }

        /// <summary>
        /// SimpleView and AdvancedView take their images from pack URIs into
        /// ArtOfTest.WebAii.Design rather than relative paths.
        /// </summary>
        public static RibbonUICommand SimpleView
        {
            get { return Commands.EnsureCommand(Commands.CommandId.SimpleView); }
        }

        public static RibbonUICommand AdvancedView
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AdvancedView); }
        }

        /// <summary>
        /// Run: the command built here is the one holding the F5 gesture, so every binding that
        /// reads this property shares that gesture.
        /// </summary>
        public static RibbonUICommand QuickExecutionExecute
        {
            get { return Commands.EnsureCommand(Commands.CommandId.QuickExecutionExecute); }
        }

        public static RibbonUICommand QuickExecutionExecuteNoDebugger
        {
            get { return Commands.EnsureCommand(Commands.CommandId.QuickExecutionExecuteNoDebugger); }
        }
        
        public static RibbonUICommand QuickExecutionAbort
        {
            get { return Commands.EnsureCommand(Commands.CommandId.QuickExecutionAbort); }
        }

        public static RibbonUICommand ShowDebuggerOptions
        {
            get { return Commands.EnsureCommand(Commands.CommandId.ShowDebuggerOptions); }
        }

        /// <summary>
        /// Clear, All Steps and Remove Script File follow. Each is its own cached command, keyed by
        /// its own id.
        /// </summary>
        public static RibbonUICommand EditClearAllDropDown
        {
            get { return Commands.EnsureCommand(Commands.CommandId.EditClearAllDropDown); }
        }

        public static RibbonUICommand EditClearAllSteps
        {
            get { return Commands.EnsureCommand(Commands.CommandId.EditClearAllSteps); }
        }

        public static RibbonUICommand EditClearAllRemoveCodeBehind
        {
            get { return Commands.EnsureCommand(Commands.CommandId.EditClearAllRemoveCodeBehind); }
        }

        /// <summary>
        /// EditStepDataBindings and EditStepVerification return commands built with no case in
        /// GetUICommand, which carry only the name, view and Title fallback.
        /// </summary>
        public static RibbonUICommand EditStepDataBindings
        {
            get { return Commands.EnsureCommand(Commands.CommandId.EditStepDataBindings); }
        }

        public static RibbonUICommand EditStepVerification
        {
            get { return Commands.EnsureCommand(Commands.CommandId.EditStepVerification); }
        }

        public static RibbonUICommand ElementStepListSwitch
        {
            get { return Commands.EnsureCommand(Commands.CommandId.ElementStepListSwitch); }
        }

        /// <summary>
        /// The add-step properties below each map one-to-one to an enum member of the same name.
        /// </summary>
        public static RibbonUICommand AddStep
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddStep); }
        }

        public static RibbonUICommand AddTestAsStep
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddTestAsStep); }
        }

        public static RibbonUICommand AddCodedStep
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddCodedStep); }
        }

        public static RibbonUICommand AddWindowCapture
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddWindowCapture); }
        }

        public static RibbonUICommand AddDesktopCapture
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddDesktopCapture); }
        }

        public static RibbonUICommand AddChangeWindowState
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddChangeWindowState); }
        }
        
        public static RibbonUICommand AddExecutionDelay
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddExecutionDelay); }
        }
        
        public static RibbonUICommand AddCustomAnnotation
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddCustomAnnotation); }
        }

        public static RibbonUICommand AddInspectionPoint
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddInspectionPoint); }
        }

        public static RibbonUICommand AddComment
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddComment); }
        }

        public static RibbonUICommand AddManualStep
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddManualStep); }
        }

        /// <summary>
        /// The Dialogs property and its three variants return separate commands. Nothing here links
        /// the variants to their parent.
        /// </summary>
        public static RibbonUICommand AddDialog
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddDialog); }
        }

        public static RibbonUICommand AddDialogGeneric
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddDialogGeneric); }
        }

        public static RibbonUICommand AddDialogSaveFile
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddDialogSaveFile); }
        }

        public static RibbonUICommand AddDialogOpenFile
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddDialogOpenFile); }
        }

        /// <summary>
        /// Returns the text-only command configured under the View/General region.
        /// </summary>
        public static RibbonUICommand TrackAllPopups
        {
            get { return Commands.EnsureCommand(Commands.CommandId.TrackAllPopups); }
        }

        /// <summary>
        /// Logical, followed by the if...else, while...loop and loop commands that set their own
        /// Title.
        /// </summary>
        public static RibbonUICommand AddLogicalDescriptors
        {
            get { return Commands.EnsureCommand(Commands.CommandId.AddLogicalDescriptors); }
        }

        public static RibbonUICommand AddIfThenElse
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddIfThenElse); }
        }

        public static RibbonUICommand AddWhileLoop
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddWhileLoop); }
        }

        public static RibbonUICommand AddLoop
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.AddLoop); }
        }
        
        /// <summary>
        /// HelpDebugRecord follows the same lazy path. Adding a command means adding an enum
        /// member, a case in GetUICommand if it needs display settings, and a property like these.
        /// </summary>
        public static RibbonUICommand HelpDebugRecord
        {
	        get { return Commands.EnsureCommand(Commands.CommandId.HelpDebugRecord); }
        }
    }
}
