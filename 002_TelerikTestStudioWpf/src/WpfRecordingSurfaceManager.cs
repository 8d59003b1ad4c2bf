/*
 * Drives recording against a WPF application window. Bind stores the target window handle, builds
 * the overlay, starts a recording surface and a translator match cache on it, and hooks mouse
 * messages on the thread that owns the window. The hook filters messages by the window under the
 * cursor and turns a button down/up pair into a click unless the pointer moved past half the
 * double-click size in between, then forwards everything to the recording surface. Commands raised
 * by the surface are translated only while recording, and surface mouse moves drive element
 * highlighting. The mouse hook is static and reference-counted across instances, so every Bind
 * needs a matching UnBind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.TestStudio.Wpf;

using ArtOfTest.Common;
using ArtOfTest.WebAii.Design;
using ArtOfTest.WebAii.Xaml;
using ArtOfTest.WebAii.Design.UI.RecordingSurface;
using ArtOfTest.WebAii.Design.UI;
using ArtOfTest.WebAii.Silverlight;
using ArtOfTest.WebAii.Design.IntrinsicTranslators.Silverlight;
using ArtOfTest.WebAii.Design.Designers.Web;
using ArtOfTest.Common.Design.UI.RecordingSurface;
using ArtOfTest.WebAii.Design.EventArguments;
using ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf;

using Telerik.TestingFramework.XamlExtension;
using System.Windows.Forms;
using ArtOfTest.WebAii.Design.IntrinsicTranslators.Descriptors;
using System.Windows;
using ArtOfTest.WebAii.Design.UI.MenuApplications;
using System.Windows.Media.Animation;
using ArtOfTest.Common.Surface;
using ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf.Designers;
using ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf.Descriptors;
using ArtOfTest.Common.Design.UI;
using ArtOfTest.Common.Design.Extensibility;
using System.Diagnostics;

using ArtOfTest.Common.Win32;
using ArtOfTest.Common.Design;

namespace Telerik.TestStudio.Wpf
{
	internal class WpfRecordingSurfaceManager : RecordingSurfaceManagerBase, IRecordingManager
	{
		/// <summary>
		/// Shared by every instance: the first HookEvents installs it and it is uninstalled when
		/// s_hookRefCount falls back to zero in UnBind.
		/// </summary>
		private static LocalWindowsHook s_mouseMoveHook;

		private int _hostId;
		private IntPtr _targetHwnd;
		private WpfRecordingSurface _recordingSurface;
		private object _lazyLock;
		/// <summary>
		/// Created on first use through the HighlightStrategy property.
		/// </summary>
		private ArtOfTest.Common.Design.UI.RecordingSurface.HighlightStrategy _highlightStrategy;
		/// <summary>
		/// While either this or _modalWindowOpen is set, CheckHighlightingPause makes the hook drop
		/// every mouse message.
		/// </summary>
		private bool _freezeModeEnabled;
		private bool _modalWindowOpen;
		/// <summary>
		/// Screen position of the last left or right button press; Empty until the first press.
		/// </summary>
		private System.Drawing.Point _mouseDownPoint;
		/// <summary>
		/// Set once the pointer leaves the tolerance around _mouseDownPoint; a set flag suppresses
		/// the click on button up.
		/// </summary>
		private bool _movedSinceMouseDown;

		public WpfRecordingSurfaceManager(RecordingSurfaceType type, IRecorderHost host, ArtOfTest.WebAii.Design.UserSettings settings)
			: base(type, host, settings)
		{
			_lazyLock = new object();
			_mouseDownPoint = System.Drawing.Point.Empty;
			this.FloatingRecorder = new ArtOfTest.WebAii.Design.UI.RecordingSurface.FloatingRecorder(this, this.DomExplorer, RecordingSurfaceType.XamlApplication);

			// The new manager is aligned with the host's list of disabled translator groups before
			// any handler is attached to it.
			this.TranslationManager = this.SynchronizeTranslatorGroups(CreateTranslationManager(), host.GetDisabledTranslatorGroupNames());
			this.TranslationManager.RecordDescriptors += new EventHandler<ArtOfTest.Common.Design.EventArguments.RecordDescriptorsEventArgs>(
							_translationManager_RecordDescriptors);
			// The cache considers only the WPF intrinsic translator group type; ForceMatch renews
			// it when groups change and RequestMatch when the app refreshes.
			this.TranslatorMatchCache = new ArtOfTest.Common.Design.Translation.TranslatorsCache(
							this.TranslationManager, 
							new List<Type>() { typeof(WpfIntrinsicTranslatorGroup) });
		}

		public override void DomExplorerContextMenuClosed()
		{
			Telerik.TestingFramework.XamlExtension.TechSpecific.IgnoreAddingPopups = false;
		}

		/// <summary>
		/// Paired with DomExplorerContextMenuClosed: the shared popup-ignore flag is raised while
		/// the explorer's context menu is open and lowered when it closes.
		/// </summary>
		public override void DomExplorerContextMenuOpened()
		{
			Telerik.TestingFramework.XamlExtension.TechSpecific.IgnoreAddingPopups = true;
		}

		/// <summary>
		/// Every map has one entry, keyed by XamlApplication: a default match strategy, the WPF
		/// intrinsic group and the independent XAML translator; notify-update is off.
		/// </summary>
		internal static ArtOfTest.Common.Design.Translation.TranslationManager CreateTranslationManager()
		{
			Dictionary<ArtOfTest.Common.TechnologyType, ArtOfTest.Common.Design.Translation.MatchTranslatorStrategy> strategies = new Dictionary<ArtOfTest.Common.TechnologyType, ArtOfTest.Common.Design.Translation.MatchTranslatorStrategy>();
			strategies.Add(ArtOfTest.Common.TechnologyType.XamlApplication, new ArtOfTest.Common.Design.Translation.MatchTranslatorStrategy());
	

			Dictionary<ArtOfTest.Common.TechnologyType, TranslatorGroup> intrinsic = new Dictionary<ArtOfTest.Common.TechnologyType, TranslatorGroup>();
			intrinsic.Add(ArtOfTest.Common.TechnologyType.XamlApplication, new ArtOfTest.WebAii.Design.IntrinsicTranslators.Wpf.WpfIntrinsicTranslatorGroup());


			Dictionary<ArtOfTest.Common.TechnologyType, IActionTranslator> independentTranslators = new Dictionary<ArtOfTest.Common.TechnologyType, IActionTranslator>();
			independentTranslators.Add(ArtOfTest.Common.TechnologyType.XamlApplication, new XamlIntrinsicTranslator());
	

			bool enableNotifyUpdate = false;

			return new ArtOfTest.Common.Design.Translation.TranslationManager(intrinsic, independentTranslators, strategies, enableNotifyUpdate);
		}
		/// <summary>
		/// Descriptors raised by the translation manager go into the project with the first
		/// argument false.
		/// </summary>
		private void _translationManager_RecordDescriptors(object sender, ArtOfTest.Common.Design.EventArguments.RecordDescriptorsEventArgs e)
		{
			this.RecordDescriptorsInProject(false, e.Descriptors);
		}

		/// <summary>
		/// Enabling or disabling a group changes which translators can match, so cached matches are
		/// recomputed.
		/// </summary>
		private void _translationManager_GroupDisabled(object sender, EventArgs e)
		{
			this.TranslatorMatchCache.ForceMatch();
		}
		private void _translationManager_GroupEnabled(object sender, EventArgs e)
		{
			this.TranslatorMatchCache.ForceMatch();
		}

		internal WpfRecordingSurface Recorder
		{
			get { return _recordingSurface; }
		}

		/// <summary>
		/// Order matters: EnableSurface builds the overlay first, the surface is created and
		/// started before the match cache is given its RecordingTarget, and HookEvents comes last
		/// because it uses both _recordingSurface and _targetHwnd.
		/// </summary>
		public override void Bind(IntPtr hwnd, object native, int hostId)
		{			
			_targetHwnd = hwnd;
			_hostId = hostId;
			EnableSurface();

			_recordingSurface = new WpfRecordingSurface(this, hwnd);


			((RecordingWindow)_recordingSurface.RecordingTarget).ManagedProxy.PublishKnownControlTypes(ArtOfTest.WebAii.Silverlight.FrameworkElement.GetKnownControlTypes(ArtOfTest.Common.TechnologyType.XamlApplication));
			
			_recordingSurface.Start();

			this.TranslationManager.GroupEnabled += new EventHandler<EventArgs>(
								_translationManager_GroupEnabled);
			this.TranslationManager.GroupDisabled += new EventHandler<EventArgs>(
								_translationManager_GroupDisabled);

			this.TranslatorMatchCache.Start(_recordingSurface.RecordingTarget, true);
	
			this.FloatingRecorder.ToggleHighlightElement += 
				new EventHandler<ArtOfTest.WebAii.Design.EventArguments.HighlightEventArgs>(_floatingRecorder_ToggleHighlightElement);

			this.FloatingRecorder.ToggleRecording += new
			   EventHandler<ArtOfTest.Common.GenericEventArgs<bool>>(_floatingRecorder_ToggleRecording);
	
			this.FloatingRecorder.BindWpfWindow(new ArtOfTest.Common.Win32.Window(_targetHwnd));

			this.HookEvents();
		}


		#region hooking mouse messages 
		private void HookEvents()
		{
			_recordingSurface.MouseMove += 
				new EventHandler<ArtOfTest.WebAii.Design.EventArguments.SilverlightMouseMovedEventArgs>(_recordingSurface_MouseMove);

			_recordingSurface.XamlCommand += new
				EventHandler<ArtOfTest.WebAii.Design.EventArguments.XamlCommandEventArgs>(_recordingSurface_XamlCommand);
			
			_recordingSurface.AppRefreshed += new EventHandler<ArtOfTest.Common.GenericEventArgs<IApplication>>(_recordingSurface_AppRefreshed);

			// Only the first bind installs the hook, on the thread that owns its window; later
			// binds just raise the count.
			lock(s_mouseHookLock)
			{
				s_hookRefCount++;
				if(s_hookRefCount == 1)
				{
					s_mouseMoveHook = new LocalWindowsHook(NativeMethods.HookType.Mouse);
					int lpdwProcessId;
					int winThreadId = ArtOfTest.Common.Win32.NativeMethods.User32.GetWindowThreadProcessId(_targetHwnd, out lpdwProcessId);
					s_mouseMoveHook.Install(winThreadId);
				}
			}

			// Each instance adds its own handler, so one hook callback reaches every bound
			// manager.
			s_mouseMoveHook.HookInvoked += new LocalWindowsHook.HookEventHandler(s_mouseMoveHook_HookInvoked);
		}

		void s_mouseMoveHook_HookInvoked(object sender, HookEventArgs e)
		{
			// Freeze mode or an open modal window stops all forwarding, button state tracking
			// included.
			if(CheckHighlightingPause())
			{
				return;
			}

            // Only HookCode 0 carries a message to act on; other codes are skipped.
            if (e.HookCode != 0)
                return;
            // The pt in MOUSEHOOKSTRUCT is in screen coordinates; it serves both for the hit test
            // below and as the coordinates passed on.
            var structure = (MOUSEHOOKSTRUCT)Marshal.PtrToStructure(e.lParam, typeof (MOUSEHOOKSTRUCT));
            HWND hWnd = NativeMethods.User32.WindowFromPoint(structure.pt);

            //Check if the cursor is in another application on top of ours, 
            // if so do not pass the event back to the recording engine so we
            // do not mess up the clicking on that external application.
            if (hWnd != _targetHwnd)
            {
                //Only popup windows that are not dialogs (class name #32770)
                // let the event go through.
                if ((hWnd.WindowStyles & NativeMethods.WindowStyle.WS_POPUP) == 0 ||
                     hWnd.ClassName == "#32770")
                {
                    return;
                }
            }

		    // wParam holds the mouse message identifier; messages not listed below, such as middle
		    // button or double clicks, are ignored.
		    var msgCode = (NativeMethods.WindowsMessages) e.wParam.ToInt32();
		    switch (msgCode)
            {
                // Example: with a 4 by 4 DoubleClickSize the tolerance is 4 / 2 = 2, so a press at
                // (100,100) followed by a move to (103,100) gives 3 > 2 and marks the gesture as a
                // drag.
                case NativeMethods.WindowsMessages.WM_MOUSEMOVE:
                    if (Math.Abs(_mouseDownPoint.X - structure.pt.x) > SystemInformation.DoubleClickSize.Width / 2
                        || Math.Abs(_mouseDownPoint.Y - structure.pt.y) > SystemInformation.DoubleClickSize.Height / 2)
                    {
                        _movedSinceMouseDown = true;
                    }

                    // Moves are forwarded whether or not they count as a drag.
                    _recordingSurface.OnMouseMove(structure.pt.x, structure.pt.y);
                    break;

                case NativeMethods.WindowsMessages.WM_LBUTTONDOWN:
                    // Each press resets drag tracking around its own position.
                    _mouseDownPoint = new System.Drawing.Point(structure.pt.x, structure.pt.y);
                    _movedSinceMouseDown = false;
                    _recordingSurface.OnMouseDown(structure.pt.x, structure.pt.y,
                                                  System.Windows.Forms.MouseButtons.Left);
                    break;

                case NativeMethods.WindowsMessages.WM_LBUTTONUP:
                    // A release counts as a click only if the pointer stayed within tolerance, and
                    // the click is raised before the up event.
                    if (!_movedSinceMouseDown)
                        _recordingSurface.OnMouseClick(structure.pt.x, structure.pt.y, MouseButtons.Left);

                    _recordingSurface.OnMouseUp(structure.pt.x, structure.pt.y, MouseButtons.Left);
                    break;

                case NativeMethods.WindowsMessages.WM_RBUTTONDOWN:
                    _mouseDownPoint = new System.Drawing.Point(structure.pt.x, structure.pt.y);
                    _movedSinceMouseDown = false;
                    _recordingSurface.OnMouseDown(structure.pt.x, structure.pt.y,
                                                  System.Windows.Forms.MouseButtons.Right);
                    break;

                // Same click rule as the left button; both buttons share one down point and one
                // drag flag.
                case NativeMethods.WindowsMessages.WM_RBUTTONUP:
                    if (!_movedSinceMouseDown)
                        _recordingSurface.OnMouseClick(structure.pt.x, structure.pt.y, MouseButtons.Right);

                    _recordingSurface.OnMouseUp(structure.pt.x, structure.pt.y, MouseButtons.Right);
                    break;
            }
		}

		/// <summary>
		/// Only stores the state; the hook reads it through CheckHighlightingPause.
		/// </summary>
		internal override void OnToggleFreezeMode(bool freezeModeEnabled)
		{
			_freezeModeEnabled = freezeModeEnabled;
		}



		private bool CheckHighlightingPause()
		{
			return (_freezeModeEnabled || _modalWindowOpen);
		}

		/// <summary>
		/// The hook is paused in freeze mode, so moves arrive here in client coordinates of the
		/// recording window and are converted to screen coordinates to match what the hook path
		/// passes.
		/// </summary>
		internal override void FreezeModeMouseMove(int x, int y)
		{
	
			System.Drawing.Point location = new System.Drawing.Point(x,y);
			NativeMethods.User32.ClientToScreen(((VisualTreeHost)Recorder.RecordingWindow).Window.Handle, ref location);
			_recordingSurface.OnMouseMove(location.X, location.Y);
	
		}

		/// <summary>
		/// A refreshed application tree asks the cache for a new match pass.
		/// </summary>
		void _recordingSurface_AppRefreshed(object sender, ArtOfTest.Common.GenericEventArgs<IApplication> e)
		{
			this.TranslatorMatchCache.RequestMatch();
		}

        void _recordingSurface_XamlCommand(object sender, ArtOfTest.WebAii.Design.EventArguments.XamlCommandEventArgs e)
        {
			//We have commands returned inspite of the fact that we are not recording
			// so first check for that.
			if(!this.IsRecording)
			{ 
				return; 
			}
			// Wraps the event arguments as a captured command for the shared translation path.
			ArtOfTest.Common.Design.Translation.CapturedCommand capturedCommand = 
                new ArtOfTest.WebAii.Design.Translation.Silverlight.XamlCapturedCommand(e);

			PerformTranslation(capturedCommand);
	  }

		private void _floatingRecorder_ToggleRecording(object sender, ArtOfTest.Common.GenericEventArgs<bool> e)
		{		
			ToggleRecording(e.Value);
		}

		protected override void ToggleRecording(bool recordingState)
		{
			// Returns early when the state does not change, so the dialog listener is never
			// started or stopped twice in a row.
			if (recordingState == this.IsRecording)
				return;

			if (recordingState)
			{
			    DialogListener.Start(TechnologyType.XamlApplication);
				// Dialogs already visible in the current process are handed to the listener, since
				// they opened before it started.
				WindowManager windowManager = new WindowManager();
				windowManager.VisibleWindowsOnly = true;
				windowManager.GetWindows(Process.GetCurrentProcess());
				foreach (ArtOfTest.Common.Win32.Window window in windowManager.Items)
				{
					if (window.ClassName.Equals("#32770"))
					{
					    DialogListener.AddWindowExternally(window);
					}
				}
			}
			else
			{
			    DialogListener.Stop();
			}
			// Base recording state changes only after the listener has been started or stopped.
			base.ToggleRecording(recordingState);
		}

		private ArtOfTest.Common.Design.UI.RecordingSurface.HighlightStrategy HighlightStrategy
		{
			get
			{
				// Double-checked creation under _lazyLock, so one WpfHighlightStrategy is built
				// even when the first calls come from two threads.
				if (null == _highlightStrategy)
				{
					lock (_lazyLock)
					{
						if (null == _highlightStrategy)
						{
							_highlightStrategy = new WpfHighlightStrategy(this);
						}
					}
				}
				return _highlightStrategy;
			}
		}

		private void _recordingSurface_MouseMove(object sender, ArtOfTest.WebAii.Design.EventArguments.SilverlightMouseMovedEventArgs e)
		{
			// Highlights only when highlighting is on and the event carries a non-empty rectangle.
			if (this.IsHighlightEnabled)
			{
				if (!e.Rectangle.IsEmpty)
				{
					// Elements are found by their hash as a Uid; a miss refreshes the target's
					// state and retries once, and a second miss skips the highlight.
					ITargetElement target = ((ArtOfTest.Common.ISupportSearchHost)RecordingSurface.RecordingTarget).LocateInHost(new string[] { "Uid=" + e.HashCode });
					if (target == null)
					{
						RecordingSurface.RecordingTarget.EnsureStateIsCurrent();
						target = ((ArtOfTest.Common.ISupportSearchHost)RecordingSurface.RecordingTarget).LocateInHost(new string[] { "Uid=" + e.HashCode });
					}

					if (target == null)
						return;

					this.HighlightTargetElements(e.Rectangle, target, null, HighlightStrategy);
				}
			}
		}

		private void _floatingRecorder_ToggleHighlightElement(object sender, ArtOfTest.WebAii.Design.EventArguments.HighlightEventArgs e)
		{
			this.IsHighlightEnabled = e.IsChecked;
		}


		protected override void EnableSurface()
		{
			// The overlay and its four menu applications are built once; later calls keep the
			// existing surface.
			if (base.OverlayDrawSurface == null)
			{
				DragDropApp ddApp = new DragDropApp();
				MouseActionsMenuApplication mouseActionsMenu = new MouseActionsMenuApplication();
				ImageVerificationApp imgVerificationApp = new ImageVerificationApp();
				ScrollToVisibleApp scrollToVisibleApp = new ScrollToVisibleApp();
				List<IMenuApplication> listMenuItems = new List<IMenuApplication>() { ddApp, mouseActionsMenu, imgVerificationApp, scrollToVisibleApp };

				DeltaPosition delta = new DeltaPosition();
				// Silverlight sets only the origin deltas, to -2; other surface types use -1 for
				// the origin and 2 for xf and yf.
				if (this.RecordingSurfaceType == RecordingSurfaceType.Silverlight)
				{
					delta.x0 = -2;
					delta.y0 = -2;
				}
				else
				{
					delta.x0 = -1;
					delta.y0 = -1;
					delta.xf = 2;
					delta.yf = 2;
				}

				base.OverlayDrawSurface = new WpfOverlaySurface(this, listMenuItems, this.UserSettings, delta, true);

			}
		}

		public override void UnBind()
		{
			// Undoes Bind: recording is switched off, handlers are detached, and the shared hook
			// is uninstalled only when the last bound instance leaves. Removing with a new
			// delegate works because delegates compare by target and method.
			base.UnBind();
			this.IsRecording = false;
			_recordingSurface.MouseMove -= new EventHandler<ArtOfTest.WebAii.Design.EventArguments.SilverlightMouseMovedEventArgs>(_recordingSurface_MouseMove);
			_recordingSurface.XamlCommand -= new EventHandler<ArtOfTest.WebAii.Design.EventArguments.XamlCommandEventArgs>(_recordingSurface_XamlCommand);
			_recordingSurface.AppRefreshed -= new EventHandler<ArtOfTest.Common.GenericEventArgs<IApplication>>(_recordingSurface_AppRefreshed);
			s_mouseMoveHook.HookInvoked -= new LocalWindowsHook.HookEventHandler(s_mouseMoveHook_HookInvoked);

			lock(s_mouseHookLock)
			{ 
				s_hookRefCount--;
				if(s_hookRefCount == 0)
				{ 
					s_mouseMoveHook.Uninstall();
				}
			}

			// The surface and cache are shut down last, once none of this instance's handlers
			// remain attached.
			this.Recorder.Shutdown();
			this.TranslatorMatchCache.Shutdown();
		}
		public override IRecordingSurface RecordingSurface
		{
			get { return _recordingSurface; }
		}

		protected override void OnAddToProjectElements(List<ITargetElement> selectedNodes)
		{
			// Each selected element is added with no custom type, so AddIndependentElement infers
			// one from the translator match.
			foreach (ITargetElement elem in selectedNodes)
			{
				AddIndependentElement(elem, null);
			}
		}

		protected override void PopulateElementDescriptors(ArtOfTest.Common.Design.Extensibility.Descriptors.AutomationDescriptor desc, out System.Drawing.Rectangle[] locations)
		{
			// Descriptors that accept web settings receive the user settings before their elements
			// are generated; the generator also returns the locations, and the description is then
			// shown as a notification.
			if (typeof(ArtOfTest.WebAii.Design.Extensibility.IInspectWebSettings).IsAssignableFrom(desc.GetType()))
			{
				((ArtOfTest.WebAii.Design.Extensibility.IInspectWebSettings)desc).InspectWebSettings(UserSettings);
			}
			
			desc.ElementDescriptors = ElementsGenerator.CreateElementsForDescriptor(_recordingSurface.RecordingWindow.CurrentApp, desc, out locations);
			this.Notify(desc.FriendlyDescription);
		}

		public void Notify(string text)
		{
			// Re-invokes itself on the floating recorder's thread when called from elsewhere, so
			// the tooltip is built on that thread.
			if(FloatingRecorder.InvokeRequired)
			{ 
				FloatingRecorder.Invoke((Action)( () => { this.Notify(text); } ));
				return;
			}
			System.Windows.Controls.ToolTip tooltip = new System.Windows.Controls.ToolTip();
			
			TextBlock tb = new TextBlock();
			tb.FontWeight = FontWeights.Bold;
			tb.Text = text;
			tb.Padding = new Thickness(5);

			tooltip.Content = tb;
			tooltip.StaysOpen = true;
			tooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.AbsolutePoint;

			// Placed 2 pixels below the floating recorder and aligned with its left edge, in
			// absolute screen coordinates.
			tooltip.VerticalOffset = this.FloatingRecorder.Bounds.Bottom + 2;
			tooltip.HorizontalOffset = this.FloatingRecorder.Left;

			BooleanAnimationUsingKeyFrames anim = new BooleanAnimationUsingKeyFrames();
			anim.Duration = new Duration(TimeSpan.FromSeconds(1));

			tooltip.IsOpen = true;

			// The key frames hold IsOpen true at 0 seconds and false at 1 second, so the tooltip
			// closes itself one second after opening even though StaysOpen is set.
			anim.KeyFrames.Add(new DiscreteBooleanKeyFrame(true, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
			anim.KeyFrames.Add(new DiscreteBooleanKeyFrame(false, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1))));
			tooltip.BeginAnimation(System.Windows.Controls.ToolTip.IsOpenProperty, anim);
		}

		public override void HighlightElement(List<ITargetElement> elements, bool contextMenuHighlight)
		{
			// Any error is reported through the trace instead of thrown to the caller.
			try
			{
				List<HighlightInfo> targetRects = new List<HighlightInfo>();

				System.Drawing.Rectangle rect;
				foreach (var target in elements)
				{
					// Elements of the Independent parsing type have no rectangle to draw and are
					// skipped.
					if (target.ParsedElement.ParsingType != ParsedElementType.Independent)
					{
						rect = System.Drawing.Rectangle.Empty;

						ArtOfTest.WebAii.Silverlight.FrameworkElement xamlElement = (ArtOfTest.WebAii.Silverlight.FrameworkElement)target;
						System.Drawing.RectangleF bounds = xamlElement.GetRectangle();
						System.Drawing.Point p = System.Drawing.Point.Empty;
						//We need to take the mouse position and figure out the difference between
						// the app window and the mouse position and that is our localized coordinates
						NativeMethods.User32.ClientToScreen(((VisualTreeHost)Recorder.RecordingWindow).Window.Handle, ref p);
	

						// Example: a client origin at (208,131) on screen with the window at
						// (200,100) gives dx = 8 and dy = 31, which shift the element bounds by
						// that frame offset.
						System.Drawing.Point p2 = ((VisualTreeHost)Recorder.RecordingWindow).Window.Location;
						int dx = p.X - p2.X;
						int dy = p.Y - p2.Y;
						bounds.X += dx;
						bounds.Y += dy;

						// Infinite or NaN sizes are not rounded; those elements are dropped along
						// with empty rectangles.
						if (float.IsInfinity(bounds.Height) || float.IsInfinity(bounds.Width)
							|| float.IsNaN(bounds.Height) || float.IsNaN(bounds.Width))
							rect = System.Drawing.Rectangle.Empty;
						else
							rect = System.Drawing.Rectangle.Round(bounds);

						if (rect != System.Drawing.Rectangle.Empty)
							targetRects.Add(new HighlightInfo(target, rect, null));
					}
				}

				// A context-menu highlight locks onto the first rectangle only; otherwise all
				// rectangles are highlighted, and an empty list is still passed on.
				if (contextMenuHighlight)
				{
					if (targetRects.Count > 0)
						OverlayDrawSurface.HighlightAndLock(targetRects.First());
				}
				else
					OverlayDrawSurface.HighlightElements(targetRects);
			}
			catch (Exception ex)
			{
				ArtOfTest.Common.TraceInfo.Error.ReportException(ex, null);
			}
		}
		protected override void PerformVerification(ArtOfTest.Common.Design.Translation.CapturedCommand command)
		{
			this.InternalLaunchVerificationBuilding(command.Element);
		}
		public override System.Windows.Forms.Control UIThread
		{
			get
			{
				return base.FloatingRecorder;
			}
		}
		public IntPtr ParentHandle
		{
			get { return _targetHwnd; }
		}

		public void AddIndependentElement(ITargetElement element, Type customType)
		{
			// With no custom type, the matched translator's control type is used only when its
			// locator element is the element itself; otherwise customType stays null.
			if (customType == null)
			{
				var match = this.TranslationManager.MatchTranslator(element, ArtOfTest.Common.Design.Extensibility.TranslatorSupportTypes.None);
				if (match != null && match.LocatorElement != null && match.LocatorElement.Equals(match.TargetElement))
				{
					customType = match.Translator.ControlType;
				}
			}
			bool keep = true;
			// If the user declines in the prompt, keep is false and nothing is added.
			string elementName = this.PromptForElementNameOnAdd(element, out keep);
			if (keep)
			{
				// Built for the current app under the $$Independent$$ marker, handed to the host,
				// then announced by its friendly name.
				ArtOfTest.Common.Design.Extensibility.Descriptors.ElementDescriptor desc = ElementsGenerator.CreateElementDescriptor(
					"$$Independent$$", elementName, element, _recordingSurface.RecordingWindow.CurrentApp, customType);
				this.Host.AddIndependentElement(desc);
				Notify("Added: " + desc.FindExpressionInfo.FriendlyName);
			}
		}

		public void AddManualStep(string stepName)
		{
			this.Host.AddManualStep(stepName);
		}

		public void LoadVerificationBuilder(HighlightInfo info)
		{
			this.InternalLaunchVerificationBuilding(info.Element);
		}

		private void InternalLaunchVerificationBuilding(ITargetElement element)
		{
			// Null elements are ignored. _modalWindowOpen pauses the mouse hook for as long as the
			// sentence editor or the warning is shown, while popups are ignored only around the
			// editor.
			if (element != null)
			{
				var ui = new ArtOfTest.WebAii.Design.UI.SentencePresenterUI(this.HostId);
				ui.IsRecorderContext = true;
				ui.Initialize(element, this.Recorder.RecordingTarget, this.TranslationManager);


				_modalWindowOpen = true;
				if (ui.HasSentences)
				{
					Telerik.TestingFramework.XamlExtension.TechSpecific.IgnoreAddingPopups = true;
					ArtOfTest.Common.Design.UI.ModalWindow.Show(ui, 1000, 600, this.HostId, null);
					Telerik.TestingFramework.XamlExtension.TechSpecific.IgnoreAddingPopups = false;
				}
				else
				{
					ArtOfTest.Common.Design.UI.MessageBoxes.ShowWarningDialog("No sentence editor available for selected element.", System.Windows.Forms.MessageBoxButtons.OK);
				}
				_modalWindowOpen = false;
			}
		}
		#endregion

		public void Translate(ArtOfTest.Common.Design.Translation.CapturedCommand command)
		{
		}

		public override void DoToggleHighlighting(bool turnOn)
		{ 
			this.IsHighlightEnabled = true;
			FloatingRecorder.DoToggleHighlighting(turnOn);
		}

		public override string HostId
		{
			// Returns the id passed to Bind as text; before Bind it is "0".
			get { return _hostId.ToString(); }
		}

		/// <summary>
		/// Counts the bound instances sharing s_mouseMoveHook; every change happens under
		/// s_mouseHookLock.
		/// </summary>
		private static int s_hookRefCount = 0;
		private static object s_mouseHookLock = new object();
	}
}
