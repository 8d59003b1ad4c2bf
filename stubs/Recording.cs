// Stand-in for the IDE's recording surface: the manager base, the recorder host, the floating
// recorder, overlay, dialog listener, translation and element descriptors. The IDE can't be had;
// these carry a recorded action from the surface through translation into the active test's steps.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ArtOfTest.Common;
using ArtOfTest.Common.Design.EventArguments;
using ArtOfTest.Common.Design.Extensibility;
using ArtOfTest.Common.Design.Extensibility.Descriptors;
using ArtOfTest.Common.Design.Translation;
using ArtOfTest.Common.Design.UI;
using ArtOfTest.Common.Design.UI.RecordingSurface;
using ArtOfTest.Common.Surface;
using ArtOfTest.Common.Win32;
using ArtOfTest.WebAii.Controls.Xaml;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Design.EventArguments;
using ArtOfTest.WebAii.Design.IntrinsicTranslators.Descriptors;
using ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf.Designers;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Design.Translation.Silverlight;
using ArtOfTest.WebAii.Design.UI;
using ArtOfTest.WebAii.Design.UI.MenuApplications;
using ArtOfTest.WebAii.Design.UI.RecordingSurface;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Xaml;
using FrameworkElement = ArtOfTest.WebAii.Silverlight.FrameworkElement;
using Window = ArtOfTest.Common.Win32.Window;

namespace ArtOfTest.Common.Design.Extensibility
{
	public enum TranslatorSupportTypes
	{
		None,
		Verification,
	}

	public interface IActionTranslator
	{
		AutomationDescriptor Translate(CapturedCommand command);
	}

	/// <summary>
	/// Recognizes one kind of control by its XAML tag.
	/// </summary>
	public class Translator
	{
		public Translator(string xamlTag, Type controlType)
		{
			XamlTag = xamlTag;
			ControlType = controlType;
		}

		public string XamlTag { get; }

		public Type ControlType { get; }
	}

	public class TranslatorGroup
	{
		public TranslatorGroup(string name, params Translator[] translators)
		{
			Name = name;
			Translators = translators.ToList();
		}

		public string Name { get; }

		public bool Enabled { get; set; } = true;

		public List<Translator> Translators { get; }
	}
}

namespace ArtOfTest.Common.Design.Extensibility.Descriptors
{
	public class FindExpressionInfo
	{
		public FindExpressionInfo(string friendlyName, string expression)
		{
			FriendlyName = friendlyName;
			Expression = expression;
		}

		public string FriendlyName { get; }

		public string Expression { get; }
	}

	public class ElementDescriptor
	{
		public string ParentId { get; set; }

		public FindExpressionInfo FindExpressionInfo { get; set; }

		public Type ControlType { get; set; }
	}

	public class AutomationDescriptor
	{
		public AutomationDescriptor(string friendlyDescription, ITargetElement target)
		{
			FriendlyDescription = friendlyDescription;
			Target = target;
		}

		public string FriendlyDescription { get; }

		public ITargetElement Target { get; }

		public List<ElementDescriptor> ElementDescriptors { get; set; }
	}
}

namespace ArtOfTest.Common.Design.EventArguments
{
	public class RecordDescriptorsEventArgs : EventArgs
	{
		public RecordDescriptorsEventArgs(List<AutomationDescriptor> descriptors)
		{
			Descriptors = descriptors;
		}

		public List<AutomationDescriptor> Descriptors { get; }
	}
}

namespace ArtOfTest.Common.Design.Translation
{
	public class CapturedCommand
	{
		public CapturedCommand(ITargetElement element, TechnologyType technology, bool requiresConfirmation)
		{
			Element = element;
			Technology = technology;
			RequiresConfirmation = requiresConfirmation;
		}

		public ITargetElement Element { get; }

		public TechnologyType Technology { get; }

		public bool RequiresConfirmation { get; }
	}

	public class TranslatorMatch
	{
		public Translator Translator { get; set; }
		public ITargetElement LocatorElement { get; set; }
		public ITargetElement TargetElement { get; set; }
	}

	/// <summary>
	/// Picks one match out of those the enabled groups offer: the first.
	/// </summary>
	public class MatchTranslatorStrategy
	{
		public TranslatorMatch Select(IEnumerable<TranslatorMatch> matches)
		{
			return matches.FirstOrDefault();
		}
	}

	public class TranslationManager
	{
		readonly Dictionary<TechnologyType, TranslatorGroup> _intrinsic;
		readonly Dictionary<TechnologyType, IActionTranslator> _independent;
		readonly Dictionary<TechnologyType, MatchTranslatorStrategy> _strategies;

		public TranslationManager(Dictionary<TechnologyType, TranslatorGroup> intrinsic,
			Dictionary<TechnologyType, IActionTranslator> independentTranslators,
			Dictionary<TechnologyType, MatchTranslatorStrategy> strategies, bool enableNotifyUpdate)
		{
			_intrinsic = intrinsic;
			_independent = independentTranslators;
			_strategies = strategies;
		}

		public event EventHandler<RecordDescriptorsEventArgs> RecordDescriptors;
		public event EventHandler<EventArgs> GroupEnabled;
		public event EventHandler<EventArgs> GroupDisabled;

		public IEnumerable<TranslatorGroup> Groups { get { return _intrinsic.Values; } }

		public void SetGroupEnabled(string groupName, bool enabled)
		{
			foreach (TranslatorGroup group in _intrinsic.Values.Where(g => g.Name == groupName && g.Enabled != enabled))
			{
				group.Enabled = enabled;
				EventHandler<EventArgs> h = enabled ? GroupEnabled : GroupDisabled;
				if (h != null)
					h(this, EventArgs.Empty);
			}
		}

		public TranslatorMatch MatchTranslator(ITargetElement element, TranslatorSupportTypes supportTypes)
		{
			FrameworkElement xaml = element as FrameworkElement;
			if (xaml == null)
				return null;
			IEnumerable<TranslatorMatch> matches = _intrinsic
				.Where(pair => pair.Value.Enabled)
				.SelectMany(pair => pair.Value.Translators)
				.Where(t => string.Equals(t.XamlTag, xaml.XamlTag, StringComparison.OrdinalIgnoreCase))
				.Select(t => new TranslatorMatch { Translator = t, LocatorElement = element, TargetElement = element });
			return _strategies.Values.First().Select(matches);
		}

		/// <summary>
		/// Turns the command into a step and hands it to RecordDescriptors.
		/// </summary>
		public void Translate(CapturedCommand command)
		{
			TechnologyType technology = _independent.ContainsKey(command.Technology) ? command.Technology : _independent.Keys.First();
			AutomationDescriptor descriptor = _independent[technology].Translate(command);
			EventHandler<RecordDescriptorsEventArgs> h = RecordDescriptors;
			if (descriptor != null && h != null)
				h(this, new RecordDescriptorsEventArgs(new List<AutomationDescriptor> { descriptor }));
		}
	}

	/// <summary>
	/// Keeps the translator match of each element of the host's tree, matched again on request.
	/// </summary>
	public class TranslatorsCache
	{
		readonly TranslationManager _manager;
		readonly List<Type> _groupTypes;
		readonly Dictionary<ITargetElement, TranslatorMatch> _matches = new Dictionary<ITargetElement, TranslatorMatch>();
		IAutomationHost _host;
		bool _stale;

		public TranslatorsCache(TranslationManager manager, List<Type> groupTypes)
		{
			_manager = manager;
			_groupTypes = groupTypes;
		}

		public void Start(IAutomationHost host, bool matchNow)
		{
			_host = host;
			_stale = true;
			if (matchNow)
				ForceMatch();
		}

		public void RequestMatch()
		{
			_stale = true;
		}

		public void ForceMatch()
		{
			_matches.Clear();
			_stale = false;
			if (_host != null)
				_host.EnsureStateIsCurrent();
		}

		public TranslatorMatch GetMatch(ITargetElement element)
		{
			if (_stale)
				ForceMatch();
			TranslatorMatch match;
			if (!_matches.TryGetValue(element, out match))
			{
				match = _manager.MatchTranslator(element, TranslatorSupportTypes.None);
				if (match != null && !_groupTypes.Any(t => _manager.Groups.Any(g => t.IsInstanceOfType(g))))
					match = null;
				_matches[element] = match;
			}
			return match;
		}

		public void Shutdown()
		{
			_host = null;
			_matches.Clear();
		}
	}
}

namespace ArtOfTest.Common.Surface
{
	/// <summary>
	/// How far a highlight's edges move from the element's bounds.
	/// </summary>
	public class DeltaPosition
	{
		public int x0;
		public int y0;
		public int xf;
		public int yf;
	}
}

namespace ArtOfTest.Common.Design.UI.RecordingSurface
{
	public enum RecordingSurfaceType
	{
		Html,
		Silverlight,
		XamlApplication,
	}

	public class HighlightInfo
	{
		public HighlightInfo(ITargetElement element, Rectangle rectangle, object tag)
		{
			Element = element;
			Rectangle = rectangle;
			Tag = tag;
		}

		public ITargetElement Element { get; }
		public Rectangle Rectangle { get; }
		public object Tag { get; }
	}

	public abstract class HighlightStrategy
	{
		protected HighlightStrategy(IRecordingManager manager, TechnologyType technology)
		{
			Manager = manager;
			Technology = technology;
		}

		public IRecordingManager Manager { get; }

		public TechnologyType Technology { get; }

		public abstract int GetElementHashCode(ITargetElement element, object context);

		public abstract Rectangle GetClientRectangle(ITargetElement element);
	}

	public interface IRecordingManager
	{
		IntPtr ParentHandle { get; }
		void Notify(string text);
		void AddIndependentElement(ITargetElement element, Type customType);
		void AddManualStep(string stepName);
		void LoadVerificationBuilder(HighlightInfo info);
		void Translate(CapturedCommand command);
	}

	public interface IRecordingSurface
	{
		IAutomationHost RecordingTarget { get; }
		void Start();
		void Shutdown();
	}

	/// <summary>
	/// Where recorded steps go.
	/// </summary>
	public interface IRecorderHost
	{
		IEnumerable<string> GetDisabledTranslatorGroupNames();
		void Record(string step, bool requiresConfirmation);
		void ConfirmPendingRecord();
		void AbortPendingRecord();
		void AddIndependentElement(ElementDescriptor element);
		void AddManualStep(string stepName);
		void AddDialog(Window dialog);
	}

	/// <summary>
	/// The IDE's recorder host: records into the steps of the active test. A step that needs
	/// confirmation waits until it is confirmed or aborted.
	/// </summary>
	public class RecorderHost : IRecorderHost
	{
		readonly Orchestrator _orchestrator;
		string _pending;

		public RecorderHost(Orchestrator orchestrator)
		{
			_orchestrator = orchestrator;
		}

		public List<string> DisabledTranslatorGroupNames { get; } = new List<string>();

		public List<ElementDescriptor> IndependentElements { get; } = new List<ElementDescriptor>();

		Test ActiveTest { get { return (Test)_orchestrator.ActiveTest; } }

		public IEnumerable<string> GetDisabledTranslatorGroupNames()
		{
			return DisabledTranslatorGroupNames;
		}

		public void Record(string step, bool requiresConfirmation)
		{
			if (requiresConfirmation)
				_pending = step;
			else
				ActiveTest.Steps.Add(step);
		}

		public void ConfirmPendingRecord()
		{
			if (_pending != null)
				ActiveTest.Steps.Add(_pending);
			_pending = null;
		}

		public void AbortPendingRecord()
		{
			_pending = null;
		}

		public void AddIndependentElement(ElementDescriptor element)
		{
			IndependentElements.Add(element);
		}

		public void AddManualStep(string stepName)
		{
			ActiveTest.Steps.Add("Manual: " + stepName);
		}

		public void AddDialog(Window dialog)
		{
			ActiveTest.Steps.Add("Handle dialog '" + dialog.Caption + "'");
		}
	}

	/// <summary>
	/// What every recording manager shares: the host, the floating recorder, translation,
	/// highlighting and the recording state.
	/// </summary>
	public abstract class RecordingSurfaceManagerBase
	{
		protected RecordingSurfaceManagerBase(RecordingSurfaceType type, IRecorderHost host, ArtOfTest.WebAii.Design.UserSettings settings)
		{
			RecordingSurfaceType = type;
			Host = host;
			UserSettings = settings;
			DomExplorer = new DomExplorer(this);
			IsHighlightEnabled = settings.HighlightElements;
		}

		public RecordingSurfaceType RecordingSurfaceType { get; }

		public IRecorderHost Host { get; }

		public ArtOfTest.WebAii.Design.UserSettings UserSettings { get; }

		public DomExplorer DomExplorer { get; }

		public FloatingRecorder FloatingRecorder { get; protected set; }

		public TranslationManager TranslationManager { get; protected set; }

		public TranslatorsCache TranslatorMatchCache { get; protected set; }

		public WpfOverlaySurface OverlayDrawSurface { get; protected set; }

		public bool IsRecording { get; protected set; }

		public bool IsHighlightEnabled { get; set; }

		public abstract IRecordingSurface RecordingSurface { get; }

		public abstract string HostId { get; }

		public abstract Control UIThread { get; }

		public abstract void Bind(IntPtr hwnd, object native, int hostId);

		/// <summary>
		/// Detaches the recorded window and hides the recorder and its highlights.
		/// </summary>
		public virtual void UnBind()
		{
			VisualTreeHost target = RecordingSurface == null ? null : RecordingSurface.RecordingTarget as VisualTreeHost;
			if (target != null)
				target.Detach(false);
			if (FloatingRecorder != null)
				FloatingRecorder.Hide();
			if (OverlayDrawSurface != null)
				OverlayDrawSurface.HighlightElements(new List<HighlightInfo>());
		}

		public abstract void DomExplorerContextMenuOpened();

		public abstract void DomExplorerContextMenuClosed();

		public abstract void HighlightElement(List<ITargetElement> elements, bool contextMenuHighlight);

		public abstract void DoToggleHighlighting(bool turnOn);

		internal abstract void OnToggleFreezeMode(bool freezeModeEnabled);

		internal abstract void FreezeModeMouseMove(int x, int y);

		protected abstract void EnableSurface();

		protected abstract void OnAddToProjectElements(List<ITargetElement> selectedNodes);

		protected abstract void PopulateElementDescriptors(AutomationDescriptor desc, out Rectangle[] locations);

		protected abstract void PerformVerification(CapturedCommand command);

		protected virtual void ToggleRecording(bool recordingState)
		{
			IsRecording = recordingState;
		}

		protected TranslationManager SynchronizeTranslatorGroups(TranslationManager manager, IEnumerable<string> disabledGroupNames)
		{
			foreach (string name in disabledGroupNames)
				manager.SetGroupEnabled(name, false);
			return manager;
		}

		/// <summary>
		/// Fills in each descriptor's elements and records it as a step.
		/// </summary>
		protected void RecordDescriptorsInProject(bool requiresConfirmation, List<AutomationDescriptor> descriptors)
		{
			foreach (AutomationDescriptor desc in descriptors)
			{
				Rectangle[] locations;
				PopulateElementDescriptors(desc, out locations);
				Host.Record(desc.FriendlyDescription, requiresConfirmation);
			}
		}

		protected void PerformTranslation(CapturedCommand command)
		{
			if (command.RequiresConfirmation)
				Host.Record(new XamlIntrinsicTranslatorDescription(command).Text, true);
			else
				TranslationManager.Translate(command);
		}

		protected void HighlightTargetElements(Rectangle rectangle, ITargetElement target, object tag, HighlightStrategy strategy)
		{
			OverlayDrawSurface.HighlightElements(new List<HighlightInfo> { new HighlightInfo(target, strategy.GetClientRectangle(target), tag) });
		}

		/// <summary>
		/// Asks whether to add the element; the name is its find expression's.
		/// </summary>
		protected string PromptForElementNameOnAdd(ITargetElement element, out bool keep)
		{
			FrameworkElement xaml = element as FrameworkElement;
			string name = xaml == null || string.IsNullOrEmpty(xaml.Name) ? (xaml == null ? "Element" : xaml.XamlTag + xaml.Uid) : xaml.Name;
			keep = MessageBoxes.ShowDialog("Add element '" + name + "' to the project?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
			return name;
		}
	}

	/// <summary>
	/// The text a command records as: its type and its element.
	/// </summary>
	class XamlIntrinsicTranslatorDescription
	{
		public XamlIntrinsicTranslatorDescription(CapturedCommand command)
		{
			XamlCapturedCommand xaml = command as XamlCapturedCommand;
			FrameworkElement target = command.Element as FrameworkElement;
			string element = target == null ? "element" : (target.XamlTag + " '" + (string.IsNullOrEmpty(target.Name) ? target.Uid.ToString() : target.Name) + "'");
			Text = (xaml == null ? "Action" : xaml.Type.ToString()) + " on " + element
				+ (xaml != null && xaml.Type == XamlCapturedCommand.CommandType.SetText ? ": " + xaml.Args.TypedText : string.Empty);
		}

		public string Text { get; }
	}
}

namespace ArtOfTest.WebAii.Design.Translation.Silverlight
{
	public class XamlCapturedCommand : CapturedCommand
	{
		public enum CommandType
		{
			KeyDown,
			KeyUp,
			SetText,
			MouseDown,
			MouseClick,
			MouseDoubleClick,
			DragDrop,
		}

		public XamlCapturedCommand(XamlCommandEventArgs args)
			: base(args.Target as ITargetElement, TechnologyType.XamlApplication, args.RequiresConfirmation)
		{
			Args = args;
		}

		public XamlCommandEventArgs Args { get; }

		public CommandType Type { get { return Args.CommandType; } }
	}
}

namespace ArtOfTest.WebAii.Design.IntrinsicTranslators.Silverlight
{
	public class XamlIntrinsicTranslator : IActionTranslator
	{
		public AutomationDescriptor Translate(CapturedCommand command)
		{
			return new AutomationDescriptor(new XamlIntrinsicTranslatorDescription(command).Text, command.Element);
		}
	}
}

namespace ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf
{
	public class WpfIntrinsicTranslatorGroup : TranslatorGroup
	{
		public WpfIntrinsicTranslatorGroup()
			: base("Wpf",
				new Translator("Button", typeof(FrameworkElement)),
				new Translator("TextBox", typeof(FrameworkElement)),
				new Translator("PasswordBox", typeof(FrameworkElement)),
				new Translator("CheckBox", typeof(FrameworkElement)),
				new Translator("ComboBox", typeof(FrameworkElement)),
				new Translator("ListBox", typeof(FrameworkElement)),
				new Translator("TextBlock", typeof(FrameworkElement)))
		{
		}
	}
}

namespace ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf.Descriptors
{
	using ArtOfTest.WebAii.Design.ProjectModel;

	public static class ElementsGenerator
	{
		public static ElementDescriptor CreateElementDescriptor(string parentId, string name, ITargetElement element, WpfAppNode app, Type customType)
		{
			FrameworkElement xaml = element as FrameworkElement;
			return new ElementDescriptor
			{
				ParentId = parentId,
				FindExpressionInfo = new FindExpressionInfo(name, xaml == null ? null : "Uid=" + xaml.Uid),
				ControlType = customType,
			};
		}

		public static List<ElementDescriptor> CreateElementsForDescriptor(WpfAppNode app, AutomationDescriptor desc, out Rectangle[] locations)
		{
			List<ElementDescriptor> result = new List<ElementDescriptor>();
			List<Rectangle> rects = new List<Rectangle>();
			FrameworkElement xaml = desc.Target as FrameworkElement;
			if (xaml != null)
			{
				result.Add(CreateElementDescriptor(app.Name, string.IsNullOrEmpty(xaml.Name) ? xaml.XamlTag + xaml.Uid : xaml.Name, xaml, app, null));
				rects.Add(xaml.GetIntRectangle());
			}
			locations = rects.ToArray();
			return result;
		}
	}
}

namespace ArtOfTest.WebAii.Design.IntrinsicTranslators.Descriptors
{
	public enum OffsetReference
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
	}

	public class DragDropWindowData
	{
		public DragDropWindowData(Rectangle windowRectangle, Point point, OffsetReference reference)
		{
			WindowRectangle = windowRectangle;
			Point = point;
			Reference = reference;
		}

		public Rectangle WindowRectangle { get; }
		public Point Point { get; }
		public OffsetReference Reference { get; }
	}
}

namespace ArtOfTest.WebAii.Design.Extensibility
{
	public interface IInspectWebSettings
	{
		void InspectWebSettings(ArtOfTest.WebAii.Design.UserSettings settings);
	}
}

namespace ArtOfTest.WebAii.Design.EventArguments
{
	using Keys = System.Windows.Forms.Keys;

	public class SilverlightMouseMovedEventArgs : EventArgs
	{
		public SilverlightMouseMovedEventArgs(Rectangle rectangle, int hashCode)
		{
			Rectangle = rectangle;
			HashCode = hashCode;
		}

		public Rectangle Rectangle { get; }
		public int HashCode { get; }
	}

	public class HighlightEventArgs : EventArgs
	{
		public HighlightEventArgs(bool isChecked)
		{
			IsChecked = isChecked;
		}

		public bool IsChecked { get; }
	}

	public class XamlCommandEventArgs : EventArgs
	{
		public XamlCommandEventArgs(XamlCapturedCommand.CommandType type, IFrameworkElement target, Keys key)
		{
			CommandType = type;
			Target = target;
			Key = key;
		}

		public XamlCommandEventArgs(XamlCapturedCommand.CommandType type, IFrameworkElement target, MouseButtons button)
		{
			CommandType = type;
			Target = target;
			Button = button;
		}

		public XamlCommandEventArgs(XamlCapturedCommand.CommandType type, IFrameworkElement target, string currentText, string typedText)
		{
			CommandType = type;
			Target = target;
			CurrentText = currentText;
			TypedText = typedText;
		}

		public XamlCapturedCommand.CommandType CommandType { get; }
		public IFrameworkElement Target { get; }
		public Keys Key { get; }
		public MouseButtons Button { get; }
		public string CurrentText { get; }
		public string TypedText { get; }
		public Keys Keys { get; set; }
		public Point Offset1 { get; set; }
		public Point Offset2 { get; set; }
		public FrameworkElement Target2 { get; set; }
		public bool ValidateMouseInApp { get; set; } = true;
		public Point OriginPoint { get; set; }
		public Point DestinationPoint { get; set; }
		public DragDropWindowData WindowData { get; set; }
		public bool RequiresConfirmation { get; set; }
	}
}

namespace ArtOfTest.WebAii.Design.UI.MenuApplications
{
	/// <summary>
	/// An action offered on the overlay's menu for a highlighted element.
	/// </summary>
	public interface IMenuApplication
	{
		string Text { get; }
	}

	public class MouseActionsMenuApplication : IMenuApplication
	{
		public string Text { get { return "Mouse Actions"; } }
	}

	public class ImageVerificationApp : IMenuApplication
	{
		public string Text { get { return "Verify Image"; } }
	}

	public class ScrollToVisibleApp : IMenuApplication
	{
		public string Text { get { return "Scroll to Visible"; } }
	}
}

namespace ArtOfTest.WebAii.Design.Designers.Web
{
	public class DragDropApp : IMenuApplication
	{
		public string Text { get { return "Drag && Drop"; } }
	}
}

namespace ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf.Designers
{
	using System.Windows.Controls;
	using System.Windows.Media;
	using WpfRectangle = System.Windows.Shapes.Rectangle;

	/// <summary>
	/// A transparent topmost window over the screen that outlines the highlighted elements.
	/// </summary>
	public class WpfOverlaySurface
	{
		readonly DeltaPosition _delta;
		readonly Canvas _canvas = new Canvas();

		public WpfOverlaySurface(IRecordingManager manager, List<IMenuApplication> menuApplications, ArtOfTest.WebAii.Design.UserSettings settings, DeltaPosition delta, bool visible)
		{
			Manager = manager;
			MenuApplications = menuApplications;
			_delta = delta;
			Surface = new System.Windows.Window
			{
				WindowStyle = System.Windows.WindowStyle.None,
				AllowsTransparency = true,
				Background = Brushes.Transparent,
				ShowInTaskbar = false,
				IsHitTestVisible = false,
				Left = System.Windows.SystemParameters.VirtualScreenLeft,
				Top = System.Windows.SystemParameters.VirtualScreenTop,
				Width = System.Windows.SystemParameters.VirtualScreenWidth,
				Height = System.Windows.SystemParameters.VirtualScreenHeight,
				Content = _canvas,
			};
			if (visible)
				Surface.Show();
		}

		public IRecordingManager Manager { get; }

		public List<IMenuApplication> MenuApplications { get; }

		public System.Windows.Window Surface { get; }

		public HighlightInfo Locked { get; private set; }

		public void HighlightElements(List<HighlightInfo> targets)
		{
			Locked = null;
			Draw(targets);
		}

		public void HighlightAndLock(HighlightInfo target)
		{
			Draw(new List<HighlightInfo> { target });
			Locked = target;
		}

		void Draw(List<HighlightInfo> targets)
		{
			_canvas.Children.Clear();
			foreach (HighlightInfo info in targets)
			{
				WpfRectangle outline = new WpfRectangle
				{
					Stroke = Brushes.Red,
					StrokeThickness = 2,
					Width = Math.Max(0, info.Rectangle.Width + _delta.xf),
					Height = Math.Max(0, info.Rectangle.Height + _delta.yf),
				};
				Canvas.SetLeft(outline, info.Rectangle.X + _delta.x0 - Surface.Left);
				Canvas.SetTop(outline, info.Rectangle.Y + _delta.y0 - Surface.Top);
				_canvas.Children.Add(outline);
			}
		}
	}
}

namespace ArtOfTest.WebAii.Design.FormsDesigner
{
	/// <summary>
	/// Remembers which recording manager records each window.
	/// </summary>
	public static class RecorderNativeWindow
	{
		static readonly Dictionary<IntPtr, IRecordingManager> s_managers = new Dictionary<IntPtr, IRecordingManager>();

		public static void AttachTo(Window window, IRecordingManager manager)
		{
			lock (s_managers) s_managers[window.Handle] = manager;
		}

		public static IRecordingManager GetManager(IntPtr hwnd)
		{
			IRecordingManager manager;
			lock (s_managers) s_managers.TryGetValue(hwnd, out manager);
			return manager;
		}
	}
}

namespace ArtOfTest.WebAii.Design.UI
{
	/// <summary>
	/// The verification builder for one element: its sentences come from the element's translator.
	/// </summary>
	public class SentencePresenterUI : IModalUIContent
	{
		TranslatorMatch _match;

		public SentencePresenterUI(string hostId)
		{
			HostId = hostId;
		}

		public string HostId { get; }

		public bool IsRecorderContext { get; set; }

		public bool HasSentences { get { return _match != null; } }

		public DialogResult Result { get; private set; }

		public void Initialize(ITargetElement element, IAutomationHost host, TranslationManager translationManager)
		{
			_match = translationManager.MatchTranslator(element, TranslatorSupportTypes.Verification);
		}

		public string Title { get { return "Verification Builder"; } }
		public bool CanResize { get { return true; } }
		public DialogResult[] GetButtons() { return new[] { DialogResult.OK, DialogResult.Cancel }; }
		public string OverrideButtonText(DialogResult button) { return string.Empty; }
		public event ButtonStateChangedEventHandler ButtonStateChanged { add { } remove { } }
		public void InitializeButtonStates() { }
		public bool OnPrePrompt(DialogResult prompt) { return false; }
		public void OnPostPrompt(DialogResult prompt, bool closeCancelled) { Result = prompt; }
	}

	/// <summary>
	/// The IDE's tree of the recorded application; its context menu pauses popup capture.
	/// </summary>
	public class DomExplorer
	{
		readonly RecordingSurfaceManagerBase _manager;

		public DomExplorer(RecordingSurfaceManagerBase manager)
		{
			_manager = manager;
		}

		public void OnContextMenuOpened()
		{
			_manager.DomExplorerContextMenuOpened();
		}

		public void OnContextMenuClosed()
		{
			_manager.DomExplorerContextMenuClosed();
		}
	}
}

namespace ArtOfTest.WebAii.Design.UI.RecordingSurface
{
	using ArtOfTest.WebAii.Design.UI;

	/// <summary>
	/// Hands each dialog that opens in this process, once, to AddDialogDelegate while started.
	/// </summary>
	public static class DialogListener
	{
		static readonly HashSet<IntPtr> s_seen = new HashSet<IntPtr>();
		static System.Threading.Timer s_timer;

		public static Action<Window> AddDialogDelegate { get; set; }

		public static void Start(TechnologyType technology)
		{
			Stop();
			s_timer = new System.Threading.Timer(state =>
			{
				WindowManager manager = new WindowManager { VisibleWindowsOnly = true };
				manager.GetWindows(System.Diagnostics.Process.GetCurrentProcess());
				foreach (Window window in manager.Items.Where(w => w.ClassName == "#32770"))
					AddWindowExternally(window);
			}, null, 0, 500);
		}

		public static void Stop()
		{
			if (s_timer != null)
				s_timer.Dispose();
			s_timer = null;
			lock (s_seen) s_seen.Clear();
		}

		public static void AddWindowExternally(Window window)
		{
			bool isNew;
			lock (s_seen) isNew = s_seen.Add(window.Handle);
			Action<Window> add = AddDialogDelegate;
			if (isNew && add != null)
				add(window);
		}
	}

	public abstract class XamlHighlightStrategy : HighlightStrategy
	{
		protected XamlHighlightStrategy(IRecordingManager manager, TechnologyType technology)
			: base(manager, technology)
		{
		}

		public override int GetElementHashCode(ITargetElement element, object context)
		{
			return ((FrameworkElement)element).Uid;
		}

		public override Rectangle GetClientRectangle(ITargetElement element)
		{
			return ((FrameworkElement)element).GetIntRectangle();
		}
	}

	/// <summary>
	/// A mouse action on the recorded window, in client coordinates.
	/// </summary>
	public class RecordedXamlMouseEventArgs : EventArgs
	{
		public RecordedXamlMouseEventArgs(VisualTreeHost app, int x, int y, MouseButtons button, Keys modifierKeys = Keys.None)
		{
			App = app;
			X = x;
			Y = y;
			Button = button;
			ModifierKeys = modifierKeys;
		}

		public VisualTreeHost App { get; }
		public int X { get; }
		public int Y { get; }
		public MouseButtons Button { get; }
		public Keys ModifierKeys { get; }
		public bool RefreshedVisualTree { get; private set; }

		/// <summary>
		/// The element under the point; the tree is read again once when none is found.
		/// </summary>
		public FrameworkElement GetTarget()
		{
			FrameworkElement target = App.ElementFromPoint(X, Y);
			if (target == null)
			{
				App.EnsureStateIsCurrent();
				RefreshedVisualTree = true;
				target = App.ElementFromPoint(X, Y);
			}
			return target;
		}
	}

	/// <summary>
	/// The small window over the recorded application with the Record and Highlight toggles.
	/// </summary>
	public class FloatingRecorder : Form
	{
		readonly CheckBox _record = new CheckBox { Text = "Record", Appearance = Appearance.Button, Dock = DockStyle.Left };
		readonly CheckBox _highlight = new CheckBox { Text = "Highlight", Appearance = Appearance.Button, Dock = DockStyle.Left };

		public FloatingRecorder(IRecordingManager manager, DomExplorer explorer, RecordingSurfaceType type)
		{
			Manager = manager;
			Explorer = explorer;
			Text = "Recorder";
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			TopMost = true;
			Size = new Size(200, 60);
			Controls.Add(_highlight);
			Controls.Add(_record);
			_record.CheckedChanged += (s, e) => OnToggle(ToggleRecording, new GenericEventArgs<bool>(_record.Checked));
			_highlight.CheckedChanged += (s, e) => OnToggle(ToggleHighlightElement, new HighlightEventArgs(_highlight.Checked));
			CreateHandle();
		}

		public IRecordingManager Manager { get; }

		public DomExplorer Explorer { get; }

		public event EventHandler<GenericEventArgs<bool>> ToggleRecording;

		public event EventHandler<HighlightEventArgs> ToggleHighlightElement;

		static void OnToggle<T>(EventHandler<T> handler, T args)
		{
			if (handler != null)
				handler(null, args);
		}

		/// <summary>
		/// Shows the recorder just above the window.
		/// </summary>
		public void BindWpfWindow(Window window)
		{
			Rectangle r = window.Rectangle;
			Location = new Point(r.Left, Math.Max(0, r.Top - Height));
			Show();
		}

		public void DoToggleHighlighting(bool turnOn)
		{
			_highlight.Checked = turnOn;
		}
	}
}
