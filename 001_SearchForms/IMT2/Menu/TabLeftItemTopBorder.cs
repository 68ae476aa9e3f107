using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Menu
{
    /// <summary>
    /// The line above the first menu item (each item draws the line below itself).
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class TabLeftItemTopBorder : Control
    {
        public TabLeftItemTopBorder()
        {
            this.BackColor = TabLeftItem.BorderColor;
            this.Height = 1;
        }
    }
}
