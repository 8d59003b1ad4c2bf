using ArtOfTest.Common.Win32;

namespace Telerik.TestStudio.Wpf
{
    partial class WpfRecordingSurface
    {
        /// <summary>
        /// The dialog listener calls this with each dialog that appears while the application is
        /// recorded; only while recording is on does the host record a dialog handler step for it.
        /// </summary>
        void DialogListener_AddDialogDelegate(Window dialog)
        {
            if (!_manager.IsRecording)
                return;

            _manager.Host.AddDialog(dialog);
        }
    }
}
