/*
 * Process-wide singleton that broadcasts UIState changes; the event's empty default handler lets
 * NotifyUIStateChanged raise it without a null check.
 */
using System;

namespace Telerik.TestStudio.Wpf {
	public class UIMonitor {
		private static UIMonitor _instance = new UIMonitor();

		public static UIMonitor Instance => _instance;

		public event System.Action<UIState> UIStateChanged = (state) => { };

		public void NotifyUIStateChanged(UIState state) => UIStateChanged(state);
	} //UIMonitor
} //Telerik.TestStudio.Wpf
