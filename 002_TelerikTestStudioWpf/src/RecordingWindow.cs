/*
 * Wraps a WPF application's window handle as a recording host and resolves points to elements and
 * their rectangles through a ClientServices instance built on the same handle. HitTest first tries
 * popup windows whose screen bounds contain the point, then the main window, and returns the hit
 * element's hash code, which ElementFromPoint turns into a "Uid=" find expression. All instances
 * share one static handle under a static lock: SetActive stores this window's handle, and
 * IsActiveWindow compares against whatever was stored last. Detach unhooks window events, detaches
 * the in-process proxy, sends a registered message to the window and then raises the closed
 * notification.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using ArtOfTest.Common;
using ArtOfTest.Common.Win32;
using ArtOfTest.WebAii.Design.ProjectModel;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Wpf;
using Telerik.TestingFramework.XamlExtension;
using FrameworkElement = ArtOfTest.WebAii.Silverlight.FrameworkElement;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace Telerik.TestStudio.Wpf
{
    internal class RecordingWindow : WpfWindow
    {
        /// <summary>
        /// Registered by name with Windows, so every process registering the same string gets the
        /// same message id and the window's receiver can recognize it; sent from Detach.
        /// </summary>
        static readonly uint ResetWindowProcMsg = User32.RegisterWindowMessage("ArtOfTest.Connector.ResetWindowProcMsg");
        #region Fields (6)

        static object s_lock = new object();
        /// <summary>
        /// Shared by all instances; written by SetActive and read by IsActiveWindow, both under
        /// s_lock.
        /// </summary>
        static IntPtr s_activeRecordingHwnd = IntPtr.Zero;
        /// <summary>
        /// Guards only the lazy creation of _commProxy.
        /// </summary>
        object _lazyLock = new object();
        ClientServices _services;
        ICommunicationProxy _commProxy;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Ctor.
        /// </summary>
        internal RecordingWindow(IntPtr hwnd): base(hwnd)
        {
            _services = new ClientServices(new TechSpecific(hwnd));
        }

        #endregion Constructors

        #region Properties (6)

        public override bool IsRecordingHost
        {
            get { return true; }
        }

        /// <summary>
        /// The ClientServices object.
        /// </summary>
        public ClientServices Services
        {
            get
            {
                return _services;
            }
        }
        #endregion 
        #region Methods (7)

        // Public Methods (5) 

        internal override void Detach(bool closeWindow)
        {
            base.DetachFromWindowEvents();
            ((InProcessWpfProxy)ManagedProxy).DetachApp(closeWindow);

            UIntPtr ptr;
            // With SMTO_ABORTIFHUNG and a 1000 ms timeout, the call returns at once if the target
            // thread is hung and otherwise waits at most one second, so detaching cannot block
            // indefinitely; the result is ignored.
            User32.SendMessageTimeout(Window.Handle, ResetWindowProcMsg, UIntPtr.Zero, IntPtr.Zero,
                SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, 1000, out ptr);

            OnWindowClosed();
        }

        public override ICommunicationProxy ManagedProxy
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the proxy exists,
                // and the inner test makes concurrent first callers share a single proxy.
                if(_commProxy == null)
                {
                    lock(_lazyLock)
                        if(_commProxy == null)
                            _commProxy = new InProcessWpfProxy(this);
                }
                return _commProxy;
            }
        }

        public WpfAppNode CurrentApp
        {
            get
            {
                // Finds the process that owns the window and describes it by its main module's
                // name and path; a new node is built on every read.
                int processId;
                User32.GetWindowThreadProcessId(Window.Handle, out processId);
                Process p = Process.GetProcessById(processId);

                return new WpfAppNode(p.MainModule.ModuleName)
                {
                    ExecutablePath = p.MainModule.FileName,
                };
            }
        }

        public WpfWindowNode CurrentWindow
        {
            get
            {
                // Built from the caption on each read, so it follows title changes.
                return new WpfWindowNode(Window.Caption);
            }
        }

        public override bool IsConnected
        {
            get
            {
                return true;
            }
        }

        public override Rectangle GetScreenRectangle(FrameworkElement element)
        {
            element.Reference.EnsureReferencePath();
            Rect r = _services.GetScreenRectangle(element.Reference);
            // Each component is rounded to the nearest integer, e.g. (10.4, 20.6, 100.6, 50.2)
            // becomes (10, 21, 101, 50).
            return Rectangle.Round(new RectangleF((float)r.Left, (float)r.Top, (float)r.Width, (float)r.Height));
        }

        // Protected Methods (1) 

        protected override bool IsActiveWindow()
        {
            bool unlock = false;
            try
            {
                // The ref overload sets unlock only once the lock is really taken, so the finally
                // block releases only a lock that was acquired.
                Monitor.Enter(s_lock, ref unlock);

                return Window.Handle == s_activeRecordingHwnd;
            }
            finally
            {
                if (unlock)
                    Monitor.Exit(s_lock);
            }
        }

        // Public Methods (2) 

        public override FrameworkElement ElementFromPoint(int x, int y)
        {
            int hash = HitTest(new Point(x, y));
            // A hash of 0 means HitTest found nothing; otherwise the lookup finds an element only
            // if one carries that decimal number as its Uid.
            return hash == 0 ? null : Find.ByExpression(new XamlFindExpression("Uid=" + hash.ToString()));
        }

        internal void SetActive()
        {
            try
            {
                Monitor.Enter(s_lock);

                s_activeRecordingHwnd = Window.Handle;
            }
            finally
            {
                Monitor.Exit(s_lock);
            }
        }

        System.Windows.FrameworkElement HitTestPopups(int x, int y)
        {
            System.Windows.FrameworkElement result = null;

            // x and y are client-relative to the main window; adding its client origin gives
            // screen coordinates, e.g. origin (100, 200) and point (5, 7) give (105, 207).
            Point offset = Point.Empty;
            User32.ClientToScreen(Window.Handle, ref offset);

            int screenX = x + offset.X;
            int screenY = y + offset.Y;

            // Popups are tried in enumeration order, and the first one whose hit test yields an
            // element wins.
            foreach (IntPtr popup in Popups)
            {
                NativeMethods.RECT rect = new NativeMethods.RECT();

                //
                // Skip popups that are not within the point
                //

                User32.GetWindowRect(popup, ref rect);
                if(!new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height).Contains(screenX, screenY))
                {
                    continue;
                }

                //
                // Test the popup.
                //
                
                HwndSource hwndSource = HwndSource.FromHwnd(popup);
                // Skips popups that have no WPF HwndSource or whose root visual is not a
                // UIElement, since those cannot be hit-tested here.
                if(hwndSource == null || !(hwndSource.RootVisual is UIElement))
                {
                    continue;
                }

                // The screen point is made relative to the popup's own client origin, since the
                // popup's root is hit-tested in its own coordinates.
                Point popupOffset = Point.Empty;
                User32.ClientToScreen(popup, ref popupOffset);
                result = _services.ElementFromPoint((UIElement)hwndSource.RootVisual, new System.Windows.Point(screenX - popupOffset.X, screenY - popupOffset.Y));
                if(result != null)
                {
                    return result;
                }
            }

            // Still null here when no popup produced an element.
            return result;
        }

        public int HitTest(Point p)
        {
            Rectangle rect;
            return HitTest(p, out rect);
        }

        public int HitTest(Point p, out Rectangle rect)
        {
            // Popups are tested first, so an element in a popup covering the point takes
            // precedence over the main window underneath.
            System.Windows.FrameworkElement element = HitTestPopups(p.X, p.Y);
            //
            // If not found, detect using main window
            //
            if(element == null)
            {
                // The main window is hit-tested with the point unchanged, since it is already
                // client-relative.
                element = _services.ElementFromPoint(new System.Windows.Point(p.X, p.Y));
            }

            if(element == null)
            {
                // An empty rectangle and 0 signal no hit; ElementFromPoint maps 0 to null.
                rect = Rectangle.Empty;
                return 0;
            }

            System.Windows.Rect r = _services.GetRectangle(element);
            rect = new Rectangle((int)Math.Round(r.Left), (int)Math.Round(r.Top), (int)Math.Round(r.Width), (int)Math.Round(r.Height));

            // The rounded rectangle is shifted by OffsetForClient, giving the same placement the
            // highlight strategy uses.
            rect = WpfHighlightStrategy.OffsetForClient(rect, Window);

            return element.GetHashCode();
        }

        #endregion Methods
    }
}
