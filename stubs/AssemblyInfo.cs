// Stand-in assembly attributes: the plug-in overrides internal members of the framework's
// visual tree host and recording manager base, so they are visible to it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Telerik.TestStudio.Wpf")]
