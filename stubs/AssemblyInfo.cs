[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Telerik.TestStudio.Wpf")]
