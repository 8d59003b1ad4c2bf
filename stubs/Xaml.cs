// Stand-in for the automation framework's XAML layer (peers, references, visual tree host, find
// expressions) and its in-process WPF client: the framework can't be had. The client walks the
// real WPF visual tree of the window it is bound to; the host keeps the tree the client sends.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using ArtOfTest.Common;
using ArtOfTest.Common.Win32;
using ArtOfTest.WebAii.Controls.Xaml;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Xaml;
using Telerik.TestingFramework.WpfExtension;

namespace ArtOfTest.WebAii.Silverlight
{
	public class ExecuteSilverlightCommandException : Exception
	{
		public ExecuteSilverlightCommandException(string message) : base(message) { }
	}

	public interface IApplication
	{
		ICommunicationProxy ManagedProxy { get; }
	}

	public interface IAutomationPeer
	{
		AutomationReference Reference { get; set; }

		string Serialize();
	}

	public interface IPeerConverter
	{
		void FromRealObject(object real);
	}

	/// <summary>
	/// Points at a live element: the element whose hash code is Uid, then each property in turn.
	/// </summary>
	public class AutomationReference
	{
		public int Uid { get; set; }

		public List<string> PropertyPath { get; set; } = new List<string>();

		public void EnsureReferencePath()
		{
			if (Uid == 0)
				throw new ExecuteSilverlightCommandException("The reference points at no element.");
		}

		public AutomationReference Clone()
		{
			return new AutomationReference { Uid = Uid, PropertyPath = new List<string>(PropertyPath) };
		}

		public void AppendProperty(AutomationProperty property)
		{
			PropertyPath.Add(property.Name);
		}
	}

	public class AutomationProperty
	{
		public AutomationProperty(string name, Type type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; }

		public Type Type { get; }

		public bool IsAutomationPeer()
		{
			Type t = Type.IsGenericType && Type.GetGenericTypeDefinition() == typeof(List<>) ? Type.GetGenericArguments()[0] : Type;
			return typeof(IAutomationPeer).IsAssignableFrom(t);
		}
	}

	public class AutomationMethod
	{
		public AutomationMethod(string name, Type returnType, params object[] arguments)
		{
			Name = name;
			ReturnType = returnType;
			Arguments = arguments;
		}

		public string Name { get; }

		public Type ReturnType { get; }

		public object[] Arguments { get; }

		public bool ReturnsAutomationPeer()
		{
			return new AutomationProperty(Name, ReturnType).IsAutomationPeer();
		}
	}

	public static class ObjectSerializer
	{
		public static string Serialize(Type type, object value)
		{
			using (StringWriter writer = new StringWriter())
			{
				new XmlSerializer(type).Serialize(writer, value);
				return writer.ToString();
			}
		}

		public static object Deserialize(Type type, string text)
		{
			using (StringReader reader = new StringReader(text))
				return new XmlSerializer(type).Deserialize(reader);
		}
	}

	public static class ObjectConverter
	{
		/// <summary>
		/// The peer type for a real element type: every element maps to the general peer.
		/// </summary>
		public static Type MapRealType(Type realType)
		{
			// Every real type maps to this one general peer in this stub, whereas the framework
			// maps each known control type to its own peer type.
			return typeof(FrameworkElement);
		}
	}

	/// <summary>
	/// The designer's view of one element in the application's visual tree.
	/// </summary>
	public class FrameworkElement : IAutomationPeer, IPeerConverter, ITargetElement, IFrameworkElement
	{
		public int Uid { get; set; }

		public string XamlTag { get; set; }

		public string Name { get; set; }

		[XmlIgnore]
		public AutomationReference Reference { get; set; } = new AutomationReference();

		[XmlIgnore]
		public VisualTreeHost Application { get; set; }

		[XmlIgnore]
		public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();

		[XmlIgnore]
		public ParsedElement ParsedElement { get; } = new ParsedElement();

		public static List<string> GetKnownControlTypes(TechnologyType technology)
		{
			return new ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf.WpfIntrinsicTranslatorGroup().Translators.Select(t => t.XamlTag).ToList();
		}

		public RectangleF GetRectangle()
		{
			return (RectangleF)Application.ManagedProxy.GetRectangle(this);
		}

		public Rectangle GetIntRectangle()
		{
			return Rectangle.Round(GetRectangle());
		}

		public object AsMostSpecificSubtype()
		{
			return this;
		}

		public string Serialize()
		{
			return ObjectSerializer.Serialize(GetType(), this);
		}

		public void FromRealObject(object real)
		{
			Uid = real.GetHashCode();
			XamlTag = real.GetType().Name;
			System.Windows.FrameworkElement fe = real as System.Windows.FrameworkElement;
			Name = fe == null ? null : fe.Name;
			Reference = new AutomationReference { Uid = Uid };
		}

		public override bool Equals(object obj)
		{
			FrameworkElement other = obj as FrameworkElement;
			return other != null && other.Uid == Uid;
		}

		public override int GetHashCode()
		{
			return Uid;
		}
	}

	/// <summary>
	/// The transport between the designer and the client inside the application.
	/// </summary>
	public interface ICommunicationProxy
	{
		IApplication Application { get; }
		void SetProperty(AutomationProperty property, IAutomationPeer peer, object value);
		object GetProperty(AutomationProperty property, IAutomationPeer peer);
		object InvokeMethod(AutomationMethod method, IAutomationPeer peer);
		string GetVisualTree(string startAt);
		string GetVisualTree(string startAt, string hash);
		string GetVisualTree(IAutomationPeer root);
		string GetVisualTree(IAutomationPeer root, string hash);
		string GetAllVisualTrees();
		object GetRectangle(IAutomationPeer peer);
		object GetRectangle(IAutomationPeer peer, IAutomationPeer relativeTo);
		void Highlight(IAutomationPeer peer, bool clear);
		int GetPeerHashCode(IAutomationPeer peer);
		void PublishKnownControlTypes(List<string> knownTypes);
		string GetTextRecursive(AutomationReference reference);
		UI.Visibility GetVisibility(IAutomationPeer peer);
		void ScrollToVisible(IAutomationPeer peer);
		Dictionary<string, string> GetProperties(IAutomationPeer peer);
		int GetVirtualizedViewportOffset(IAutomationPeer virtualizingPanel);
	}

	/// <summary>
	/// Finds elements by "Uid=", "Name=" or "XamlTag=" clauses, all of which must match.
	/// </summary>
	public class XamlFindExpression
	{
		public XamlFindExpression(params string[] clauses)
		{
			Clauses = clauses;
		}

		public string[] Clauses { get; }

		public bool IsMatch(FrameworkElement element)
		{
			foreach (string clause in Clauses)
			{
				int eq = clause.IndexOf('=');
				string key = clause.Substring(0, eq);
				string value = clause.Substring(eq + 1);
				// This stub matches only Uid, Name and XamlTag, and only as exact,
				// case-insensitive text. Any other key gives null, so its clause never matches.
				// The framework's find expressions also match other attributes and take operators
				// such as ~ for contains and ^ for starts with.
				string actual = key == "Uid" ? element.Uid.ToString() : key == "Name" ? element.Name : key == "XamlTag" ? element.XamlTag : null;
				if (!string.Equals(actual, value, StringComparison.OrdinalIgnoreCase))
					return false;
			}
			return true;
		}
	}
}

namespace ArtOfTest.WebAii.Silverlight.UI
{
	public enum Visibility
	{
		Visible,
		Hidden,
		Collapsed,
	}
}

namespace ArtOfTest.WebAii.Controls.Xaml
{
	public interface IFrameworkElement
	{
		int Uid { get; }
	}
}

namespace ArtOfTest.WebAii.Xaml
{
	public class VisualTree
	{
		public FrameworkElement Root { get; internal set; }
	}

	public class XamlFind
	{
		readonly VisualTreeHost _host;

		internal XamlFind(VisualTreeHost host)
		{
			_host = host;
		}

		public FrameworkElement ByExpression(XamlFindExpression expression)
		{
			return _host.AllElements().FirstOrDefault(expression.IsMatch);
		}
	}

	/// <summary>
	/// A window whose visual tree is read through its proxy. The tree is the one the proxy last
	/// sent: a line an element, "depth|uid|tag|name".
	/// </summary>
	public abstract class VisualTreeHost : IApplication, IAutomationHost, ISupportSearchHost
	{
		protected VisualTreeHost(IntPtr hwnd)
		{
			Window = new Window(hwnd);
			Find = new XamlFind(this);
		}

		public Window Window { get; }

		public XamlFind Find { get; }

		public VisualTree VisualTree { get; } = new VisualTree();

		public abstract ICommunicationProxy ManagedProxy { get; }

		public virtual bool IsConnected { get { return false; } }

		public virtual bool IsRecordingHost { get { return false; } }

		public bool IsActive { get { return IsActiveWindow(); } }

		/// <summary>
		/// The other visible windows of the process that owns this window.
		/// </summary>
		public IEnumerable<IntPtr> Popups
		{
			get
			{
				int pid;
				User32.GetWindowThreadProcessId(Window.Handle, out pid);
				WindowManager manager = new WindowManager { VisibleWindowsOnly = true };
				manager.GetWindows(System.Diagnostics.Process.GetProcessById(pid));
				return manager.Items.Select(w => w.Handle).Where(h => h != Window.Handle).ToList();
			}
		}

		public event EventHandler WindowClosed;

		protected void OnWindowClosed()
		{
			EventHandler h = WindowClosed;
			if (h != null)
				h(this, EventArgs.Empty);
		}

		protected void DetachFromWindowEvents()
		{
			Window.DetachWrappedWindow();
		}

		internal virtual void Detach(bool closeWindow)
		{
			DetachFromWindowEvents();
			OnWindowClosed();
		}

		protected virtual bool IsActiveWindow()
		{
			return true;
		}

		public virtual Rectangle GetScreenRectangle(FrameworkElement element)
		{
			Rectangle r = element.GetIntRectangle();
			r.Offset(Window.Location);
			return r;
		}

		public virtual FrameworkElement ElementFromPoint(int x, int y)
		{
			return AllElements().LastOrDefault(e => e.GetRectangle().Contains(x, y));
		}

		public void EnsureStateIsCurrent()
		{
			Stack<FrameworkElement> parents = new Stack<FrameworkElement>();
			VisualTree.Root = null;
			foreach (string line in (ManagedProxy.GetVisualTree((string)null) ?? string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = line.Split('|');
				int depth = int.Parse(parts[0]);
				FrameworkElement element = new FrameworkElement { Uid = int.Parse(parts[1]), XamlTag = parts[2], Name = parts[3], Application = this };
				element.Reference.Uid = element.Uid;
				while (parents.Count > depth)
					parents.Pop();
				if (parents.Count == 0)
					VisualTree.Root = element;
				else
					parents.Peek().Children.Add(element);
				parents.Push(element);
			}
		}

		internal IEnumerable<FrameworkElement> AllElements()
		{
			if (VisualTree.Root == null)
				yield break;
			Stack<FrameworkElement> pending = new Stack<FrameworkElement>();
			pending.Push(VisualTree.Root);
			while (pending.Count > 0)
			{
				FrameworkElement e = pending.Pop();
				yield return e;
				for (int i = e.Children.Count - 1; i >= 0; i--)
					pending.Push(e.Children[i]);
			}
		}

		public ITargetElement LocateInHost(string[] findExpressions)
		{
			return Find.ByExpression(new XamlFindExpression(findExpressions));
		}

		public void SetWindowFocus()
		{
			SetForegroundWindow(Window.Handle);
		}

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}

namespace Telerik.TestingFramework.Extensions
{
	public static class ObjectExtensions
	{
		public static bool In<T>(this T value, params T[] values)
		{
			return values.Contains(value);
		}
	}
}

namespace Telerik.TestingFramework.WpfExtension
{
	public static class ClientProcessor
	{
		public static string GetHash(string text)
		{
			using (SHA256 sha = SHA256.Create())
				return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty))).Replace("-", "");
		}
	}

	/// <summary>
	/// The windows whose in-process client is connected.
	/// </summary>
	public static class WpfCommunication
	{
		static readonly HashSet<IntPtr> s_clients = new HashSet<IntPtr>();

		public static bool IsConnected(IntPtr hwnd)
		{
			lock (s_clients) return s_clients.Contains(hwnd);
		}

		internal static void ConnectClient(IntPtr hwnd)
		{
			lock (s_clients) s_clients.Add(hwnd);
		}

		public static void DisconnectClient(IntPtr hwnd)
		{
			lock (s_clients) s_clients.Remove(hwnd);
		}
	}
}

namespace Telerik.TestingFramework.XamlExtension
{
	using System.Windows;
	using System.Windows.Interop;
	using WpfElement = System.Windows.FrameworkElement;

	/// <summary>
	/// The WPF side of one connected window: its root and the thread that owns it.
	/// </summary>
	public class TechSpecific
	{
		/// <summary>
		/// While true, popups that open are not taken into the recorded tree.
		/// </summary>
		public static bool IgnoreAddingPopups { get; set; }

		public TechSpecific(IntPtr hwnd)
		{
			Hwnd = hwnd;
			WpfCommunication.ConnectClient(hwnd);
		}

		public IntPtr Hwnd { get; }

		public UIElement Root
		{
			get
			{
				HwndSource source = HwndSource.FromHwnd(Hwnd);
				return source == null ? null : source.RootVisual as UIElement;
			}
		}

		public object DispatcherInvoke(Dispatcher dispatcher, Delegate method, object[] args)
		{
			return dispatcher.CheckAccess() ? method.DynamicInvoke(args) : dispatcher.Invoke(method, args);
		}
	}

	/// <summary>
	/// Reads and drives the elements of one window, each call on the window's own thread.
	/// </summary>
	public class ClientServices
	{
		readonly TechSpecific _tech;
		readonly HashSet<int> _highlighted = new HashSet<int>();
		string[] _knownControlTypes = new string[0];

		public ClientServices(TechSpecific techSpecific)
		{
			_tech = techSpecific;
		}

		T OnUIThread<T>(Func<T> call)
		{
			UIElement root = _tech.Root;
			if (root == null)
				throw new ArtOfTest.WebAii.Silverlight.ExecuteSilverlightCommandException("The window has no WPF content.");
			return (T)_tech.DispatcherInvoke(root.Dispatcher, call, new object[0]);
		}

		static IEnumerable<DependencyObject> Descendants(DependencyObject root)
		{
			yield return root;
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
				foreach (DependencyObject d in Descendants(VisualTreeHelper.GetChild(root, i)))
					yield return d;
		}

		object Resolve(AutomationReference reference)
		{
			object target = Descendants(_tech.Root).FirstOrDefault(d => d.GetHashCode() == reference.Uid);
			if (target == null)
				throw new ArtOfTest.WebAii.Silverlight.ExecuteSilverlightCommandException("No element has Uid " + reference.Uid + ".");
			foreach (string property in reference.PropertyPath)
				target = target.GetType().GetProperty(property).GetValue(target, null);
			return target;
		}

		public void SetRealProperty(AutomationReference reference, AutomationProperty property, object value)
		{
			OnUIThread<object>(() =>
			{
				object target = Resolve(reference);
				PropertyInfo info = target.GetType().GetProperty(property.Name);
				info.SetValue(target, Convert.ChangeType(value, info.PropertyType), null);
				return null;
			});
		}

		public object GetRealProperty(AutomationReference reference, AutomationProperty property)
		{
			return OnUIThread(() =>
			{
				object target = Resolve(reference);
				return target.GetType().GetProperty(property.Name).GetValue(target, null);
			});
		}

		public object InvokeMethod(AutomationReference reference, AutomationMethod method)
		{
			return OnUIThread(() =>
			{
				object target = Resolve(reference);
				return target.GetType().GetMethod(method.Name).Invoke(target, method.Arguments);
			});
		}

		string Serialize(DependencyObject root)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, root, 0);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, DependencyObject element, int depth)
		{
			WpfElement fe = element as WpfElement;
			sb.Append(depth).Append('|').Append(element.GetHashCode()).Append('|').Append(element.GetType().Name).Append('|').Append(fe == null ? string.Empty : fe.Name).Append('\n');
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
				Write(sb, VisualTreeHelper.GetChild(element, i), depth + 1);
		}

		public string SerializeVisualTree()
		{
			return OnUIThread(() => Serialize(_tech.Root));
		}

		public string SerializeVisualTree(AutomationReference reference)
		{
			return OnUIThread(() => Serialize((DependencyObject)Resolve(reference)));
		}

		public string SerializeAllVisualTrees()
		{
			return OnUIThread(() => string.Concat(System.Windows.Application.Current == null
				? new[] { Serialize(_tech.Root) }
				: System.Windows.Application.Current.Windows.Cast<System.Windows.Window>().Select(w => Serialize(w))));
		}

		public Rect GetRectangle(WpfElement element)
		{
			return OnUIThread(() => element.TransformToAncestor((Visual)_tech.Root).TransformBounds(new Rect(element.RenderSize)));
		}

		public Rect GetRectangle(AutomationReference reference)
		{
			return OnUIThread(() => GetRectangle((WpfElement)Resolve(reference)));
		}

		public Rect GetRectangle(AutomationReference reference, AutomationReference relativeTo)
		{
			return OnUIThread(() =>
			{
				WpfElement element = (WpfElement)Resolve(reference);
				return element.TransformToVisual((Visual)Resolve(relativeTo)).TransformBounds(new Rect(element.RenderSize));
			});
		}

		public Rect GetScreenRectangle(AutomationReference reference)
		{
			return OnUIThread(() =>
			{
				WpfElement element = (WpfElement)Resolve(reference);
				return new Rect(element.PointToScreen(new System.Windows.Point()), element.RenderSize);
			});
		}

		/// <summary>
		/// The hash codes of the elements highlighted now.
		/// </summary>
		public ICollection<int> Highlighted { get { return _highlighted; } }

		public void Highlight(AutomationReference reference, bool clear)
		{
			if (clear)
				_highlighted.Remove(reference.Uid);
			else
				_highlighted.Add(GetHashCodeForElement(reference));
		}

		public int GetHashCodeForElement(AutomationReference reference)
		{
			return OnUIThread(() => Resolve(reference).GetHashCode());
		}

		public IList<string> KnownControlTypes { get { return _knownControlTypes; } }

		public void SetKnownControlTypes(string knownTypes)
		{
			_knownControlTypes = knownTypes.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public string GetTextRecursive(AutomationReference reference)
		{
			return OnUIThread(() => string.Concat(Descendants((DependencyObject)Resolve(reference))
				.Select(d => d is System.Windows.Controls.TextBlock ? ((System.Windows.Controls.TextBlock)d).Text : string.Empty)));
		}

		public System.Windows.Visibility GetVisibility(AutomationReference reference)
		{
			return OnUIThread(() => ((UIElement)Resolve(reference)).Visibility);
		}

		public void RecursiveScrollToVisible(AutomationReference reference)
		{
			OnUIThread<object>(() => { ((WpfElement)Resolve(reference)).BringIntoView(); return null; });
		}

		/// <summary>
		/// The element's readable properties, a line each as "name=value".
		/// </summary>
		public string GetPropertyList(AutomationReference reference)
		{
			return OnUIThread(() =>
			{
				object target = Resolve(reference);
				StringBuilder sb = new StringBuilder();
				foreach (PropertyInfo p in target.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
				{
					object value;
					try { value = p.GetValue(target, null); }
					catch (TargetInvocationException) { continue; }
					sb.Append(p.Name).Append('=').Append(Convert.ToString(value).Replace('\n', ' ')).Append('\n');
				}
				return sb.ToString();
			});
		}

		public int GetVirtualizedViewportOffset(AutomationReference reference)
		{
			return OnUIThread(() => (int)((System.Windows.Controls.VirtualizingStackPanel)Resolve(reference)).VerticalOffset);
		}

		public WpfElement ElementFromPoint(System.Windows.Point point)
		{
			return ElementFromPoint(_tech.Root, point);
		}

		public WpfElement ElementFromPoint(UIElement root, System.Windows.Point point)
		{
			return OnUIThread(() =>
			{
				DependencyObject hit = root.InputHitTest(point) as DependencyObject;
				while (hit != null && !(hit is WpfElement))
					hit = VisualTreeHelper.GetParent(hit);
				return (WpfElement)hit;
			});
		}
	}
}
