// Stand-in for the automation framework's common layer (tracing, technology types, automation
// host and element contracts): the framework can't be had.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArtOfTest.Common.TraceServer;

namespace ArtOfTest.Common
{
	public enum TechnologyType
	{
		Html,
		Silverlight,
		Wpf,
		XamlApplication,
	}

	public enum ParsedElementType
	{
		Regular,
		Independent,
	}

	public class ParsedElement
	{
		public ParsedElementType ParsingType { get; set; }
	}

	public interface ITargetElement
	{
		ParsedElement ParsedElement { get; }
	}

	public interface IAutomationHost
	{
		void SetWindowFocus();

		void EnsureStateIsCurrent();
	}

	public interface ISupportSearchHost
	{
		ITargetElement LocateInHost(string[] findExpressions);
	}

	public class GenericEventArgs<T> : EventArgs
	{
		public GenericEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; }
	}

	public static class TraceInfo
	{
		static readonly List<string> s_log = new List<string>();

		public static TraceChannel Recording { get; } = new TraceChannel("Recording", s_log);
		public static TraceChannel TestStudio { get; } = new TraceChannel("TestStudio", s_log);
		public static TraceChannel Error { get; } = new TraceChannel("Error", s_log);

		/// <summary>
		/// Every line written on any channel, oldest first.
		/// </summary>
		public static IList<string> Log
		{
			get { lock (s_log) return s_log.ToArray(); }
		}

		public static void TraceNullOrNot(object value, string name)
		{
			Recording.WriteLine(name + (value == null ? " is null" : " is not null"));
		}

		/// <summary>
		/// Shows the lines traced so far in a window of their own.
		/// </summary>
		public static void OpenTraceLog()
		{
			Form form = new Form { Text = "Trace Log", Size = new Size(600, 400) };
			form.Controls.Add(new TextBox
			{
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				Dock = DockStyle.Fill,
				Text = string.Join(Environment.NewLine, Log),
			});
			form.Show();
		}
	}
}

namespace ArtOfTest.Common.TraceServer
{
	public class TraceChannel
	{
		readonly string _name;
		readonly List<string> _log;

		internal TraceChannel(string name, List<string> log)
		{
			_name = name;
			_log = log;
		}

		public void WriteLine(string text)
		{
			string line = string.Format("{0:HH:mm:ss.fff} [{1}] {2}", DateTime.Now, _name, text);
			lock (_log) _log.Add(line);
			System.Diagnostics.Trace.WriteLine(line);
		}

		public void ReportException(Exception ex)
		{
			ReportException(ex, null);
		}

		public void ReportException(Exception ex, string message)
		{
			WriteLine((message == null ? string.Empty : message + " ") + ex);
		}
	}
}
