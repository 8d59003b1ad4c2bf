// Stand-in for the UI control suite and the Shell32 COM interop types: neither can be had.
namespace Telerik.Windows.Controls
{
	public class RadButton : System.Windows.Controls.Button
	{
	}

	/// <summary>
	/// The owner type that window commands are registered under.
	/// </summary>
	public static class WindowCommands
	{
	}
}

namespace Shell32
{
	using System.Runtime.InteropServices;

	[ComImport, Guid("BBCBDE60-C3FF-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface Folder
	{
		FolderItems Items();
	}

	[ComImport, Guid("744129E0-CBE5-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface FolderItems
	{
		FolderItem Item(object index);
	}

	[ComImport, Guid("FAC32C80-CBE4-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface FolderItem
	{
		object GetLink { get; }
	}

	[ComImport, Guid("88A05C00-F000-11CE-8350-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ShellLinkObject
	{
		string Path { get; }
	}
}
