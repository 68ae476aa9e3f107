using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Menu
{
    /// <summary>
    /// Hands mouse-wheel messages to the menu's panel while the pointer is over the menu, whichever control has the focus.
    /// </summary>
    internal class ScrollPanelMessageFilter : IMessageFilter
    {
        private const int WM_MOUSEWHEEL = 0x020A;
        private static readonly MethodInfo onMouseWheel = typeof(Control).GetMethod("OnMouseWheel", BindingFlags.Instance | BindingFlags.NonPublic);
        private FlowLayoutPanel panel;

        public ScrollPanelMessageFilter(FlowLayoutPanel panel)
        {
            this.panel = panel;
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_MOUSEWHEEL || panel.Parent == null || !panel.Visible || m.HWnd == panel.Handle)
                return false;
            Point pointer = Control.MousePosition;
            if (!panel.Parent.RectangleToScreen(panel.Parent.ClientRectangle).Contains(pointer))
                return false;
            int delta = (short)((long)m.WParam >> 16);
            Point client = panel.PointToClient(pointer);
            onMouseWheel.Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.None, 0, client.X, client.Y, delta) });
            return true;
        }
    }
}
