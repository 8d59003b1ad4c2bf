/*
 * Supplies WPF element identities and highlight rectangles to the recording surface on top of the
 * XAML strategy. Element rectangles are rounded and shifted by OffsetForClient, which
 * RecordingWindow.HitTest also uses.
 */
using System.Drawing;
using ArtOfTest.Common;
using ArtOfTest.Common.Design.UI.RecordingSurface;
using ArtOfTest.Common.Win32;
using ArtOfTest.WebAii.Design.UI.RecordingSurface;
using ArtOfTest.WebAii.Silverlight;

namespace Telerik.TestStudio.Wpf
{
    internal class WpfHighlightStrategy : XamlHighlightStrategy
    {
        public WpfHighlightStrategy(IRecordingManager mgr)
            : base(mgr, TechnologyType.Wpf)
        {
        }

        public override int GetElementHashCode(ITargetElement element, object context)
        {
            return ((FrameworkElement)element).GetHashCode();
        }

        public override Rectangle GetClientRectangle(ITargetElement element)
        {
            FrameworkElement xamlObj = (FrameworkElement)element;

            Rectangle rect = Rectangle.Round(xamlObj.GetRectangle());
            return OffsetForClient(rect, xamlObj.Application.Window);
        }

        public static Rectangle OffsetForClient(Rectangle rect, Window win)
        {
            System.Drawing.Point clientOrigin = System.Drawing.Point.Empty;
            User32.ClientToScreen(win.Handle, ref clientOrigin);
            // The shift is the gap between the client origin in screen coordinates and the corner
            // of win.Rectangle, e.g. window corner (100, 100) and client origin (108, 131) give
            // (8, 31), so a rectangle at (10, 10) moves to (18, 41).
            int diffX = clientOrigin.X - win.Rectangle.X;
            int diffY = clientOrigin.Y - win.Rectangle.Y;
            rect.X += diffX;
            rect.Y += diffY;
            return rect;
        }
    }
}
