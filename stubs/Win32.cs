// Stand-in for the automation framework's Win32 wrappers: the framework can't be had. The calls
// go to the system's own user32; only the recording side, which runs on Windows, reaches them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ArtOfTest.Common.Win32
{
	[Flags]
	public enum SendMessageTimeoutFlags : uint
	{
		SMTO_NORMAL = 0x0,
		SMTO_BLOCK = 0x1,
		SMTO_ABORTIFHUNG = 0x2,
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MOUSEHOOKSTRUCT
	{
		public POINT pt;
		public IntPtr hwnd;
		public uint wHitTestCode;
		public IntPtr dwExtraInfo;
	}

	public static class NativeMethods
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public int Width { get { return Right - Left; } }
			public int Height { get { return Bottom - Top; } }
		}

		public static class GWL
		{
			public const int GWL_STYLE = -16;
			public const int GWL_EXSTYLE = -20;
		}

		public static class WS
		{
			public const uint WS_POPUP = 0x80000000;
			public const uint WS_EX_LAYOUTRTL = 0x00400000;
		}

		[Flags]
		public enum WindowStyle : uint
		{
			WS_POPUP = 0x80000000,
		}

		public enum WM
		{
			WM_ACTIVATE = 0x0006,
		}

		public enum WindowsMessages
		{
			WM_MOUSEMOVE = 0x0200,
			WM_LBUTTONDOWN = 0x0201,
			WM_LBUTTONUP = 0x0202,
			WM_RBUTTONDOWN = 0x0204,
			WM_RBUTTONUP = 0x0205,
		}

		public enum HookType
		{
			Mouse = 7,
		}

		public static class User32
		{
			[DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
			public static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

			[DllImport("user32.dll")]
			public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

			[DllImport("user32.dll")]
			public static extern bool ScreenToClient(IntPtr hWnd, ref POINT point);

			[DllImport("user32.dll")]
			public static extern bool ClientToScreen(IntPtr hWnd, ref Point point);

			[DllImport("user32.dll")]
			public static extern IntPtr WindowFromPoint(POINT point);

			[DllImport("user32.dll")]
			public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

			[DllImport("user32.dll", CharSet = CharSet.Unicode)]
			internal static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

			[DllImport("user32.dll", CharSet = CharSet.Unicode)]
			internal static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

			internal delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

			[DllImport("user32.dll")]
			internal static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

			[DllImport("user32.dll")]
			internal static extern bool IsWindowVisible(IntPtr hWnd);

			[DllImport("user32.dll")]
			internal static extern IntPtr SetWindowsHookEx(int idHook, HookProc callback, IntPtr hMod, int threadId);

			[DllImport("user32.dll")]
			internal static extern bool UnhookWindowsHookEx(IntPtr hook);

			[DllImport("user32.dll")]
			internal static extern IntPtr CallNextHookEx(IntPtr hook, int code, IntPtr wParam, IntPtr lParam);

			internal delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
		}
	}

	public static class User32
	{
		[DllImport("user32.dll")]
		public static extern bool ClientToScreen(IntPtr hWnd, ref Point point);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		public static extern uint RegisterWindowMessage(string message);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint msg, UIntPtr wParam, IntPtr lParam,
			SendMessageTimeoutFlags flags, uint timeout, out UIntPtr result);

		[DllImport("user32.dll")]
		public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref NativeMethods.RECT rect);
	}

	/// <summary>
	/// A window handle that reads its own style and class.
	/// </summary>
	public struct HWND
	{
		readonly IntPtr _handle;

		public HWND(IntPtr handle)
		{
			_handle = handle;
		}

		public NativeMethods.WindowStyle WindowStyles
		{
			get { return (NativeMethods.WindowStyle)NativeMethods.User32.GetWindowLong(_handle, NativeMethods.GWL.GWL_STYLE); }
		}

		public string ClassName
		{
			get { return new Window(_handle).ClassName; }
		}

		public static implicit operator IntPtr(HWND hwnd) { return hwnd._handle; }
		public static implicit operator HWND(IntPtr handle) { return new HWND(handle); }
	}

	public class WindowsMessageEventArgs : EventArgs
	{
		public WindowsMessageEventArgs(Message message)
		{
			Message = message;
		}

		public Message Message { get; }
	}

	/// <summary>
	/// Wraps a top-level window. Its messages are listened to once a handler is added, by
	/// subclassing the window until DetachWrappedWindow.
	/// </summary>
	public class Window
	{
		readonly IntPtr _handle;
		MessageWindow _listener;
		EventHandler<WindowsMessageEventArgs> _messageReceived;

		public Window(IntPtr handle)
		{
			_handle = handle;
		}

		public IntPtr Handle { get { return _handle; } }

		public Rectangle Rectangle
		{
			get
			{
				NativeMethods.RECT r = new NativeMethods.RECT();
				NativeMethods.User32.GetWindowRect(_handle, ref r);
				return new Rectangle(r.Left, r.Top, r.Width, r.Height);
			}
		}

		public Point Location { get { return Rectangle.Location; } }

		public string Caption
		{
			get
			{
				StringBuilder sb = new StringBuilder(512);
				NativeMethods.User32.GetWindowText(_handle, sb, sb.Capacity);
				return sb.ToString();
			}
		}

		public string ClassName
		{
			get
			{
				StringBuilder sb = new StringBuilder(256);
				NativeMethods.User32.GetClassName(_handle, sb, sb.Capacity);
				return sb.ToString();
			}
		}

		public event EventHandler<WindowsMessageEventArgs> WindowsMessageReceived
		{
			add
			{
				_messageReceived += value;
				if (_listener == null)
				{
					_listener = new MessageWindow(this);
					_listener.AssignHandle(_handle);
				}
			}
			remove { _messageReceived -= value; }
		}

		public void DetachWrappedWindow()
		{
			if (_listener != null)
			{
				_listener.ReleaseHandle();
				_listener = null;
			}
		}

		class MessageWindow : NativeWindow
		{
			readonly Window _owner;

			public MessageWindow(Window owner)
			{
				_owner = owner;
			}

			protected override void WndProc(ref Message m)
			{
				EventHandler<WindowsMessageEventArgs> h = _owner._messageReceived;
				if (h != null)
					h(_owner, new WindowsMessageEventArgs(m));
				base.WndProc(ref m);
			}
		}
	}

	/// <summary>
	/// Lists the top-level windows of a process.
	/// </summary>
	public class WindowManager
	{
		readonly List<Window> _items = new List<Window>();

		public bool VisibleWindowsOnly { get; set; }

		public IList<Window> Items { get { return _items; } }

		public void GetWindows(Process process)
		{
			_items.Clear();
			NativeMethods.User32.EnumWindows((hwnd, lParam) =>
			{
				int pid;
				NativeMethods.User32.GetWindowThreadProcessId(hwnd, out pid);
				if (pid == process.Id && (!VisibleWindowsOnly || NativeMethods.User32.IsWindowVisible(hwnd)))
					_items.Add(new Window(hwnd));
				return true;
			}, IntPtr.Zero);
		}
	}

	public class HookEventArgs : EventArgs
	{
		public int HookCode;
		public IntPtr wParam;
		public IntPtr lParam;
	}

	/// <summary>
	/// A thread-local Windows hook that raises HookInvoked for every call it gets.
	/// </summary>
	public class LocalWindowsHook
	{
		public delegate void HookEventHandler(object sender, HookEventArgs e);

		readonly NativeMethods.HookType _hookType;
		readonly NativeMethods.User32.HookProc _proc;
		IntPtr _hook;

		public event HookEventHandler HookInvoked;

		public LocalWindowsHook(NativeMethods.HookType hookType)
		{
			_hookType = hookType;
			_proc = CoreHookProc;
		}

		public void Install(int threadId)
		{
			_hook = NativeMethods.User32.SetWindowsHookEx((int)_hookType, _proc, IntPtr.Zero, threadId);
		}

		public void Uninstall()
		{
			NativeMethods.User32.UnhookWindowsHookEx(_hook);
			_hook = IntPtr.Zero;
		}

		IntPtr CoreHookProc(int code, IntPtr wParam, IntPtr lParam)
		{
			HookEventHandler h = HookInvoked;
			if (h != null)
				h(this, new HookEventArgs { HookCode = code, wParam = wParam, lParam = lParam });
			return NativeMethods.User32.CallNextHookEx(_hook, code, wParam, lParam);
		}
	}
}

namespace ArtOfTest.WebAii.Win32
{
	public static class Mouse
	{
		/// <summary>
		/// True while the recorder holds the mouse still for the user to pick an element.
		/// </summary>
		public static bool FreezeMode { get; set; }
	}
}
