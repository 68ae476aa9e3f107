using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Help
{
    /// <summary>
    /// The loading panel that the Help screen's designer declares (the screen never creates one).
    /// </summary>
    public class LoadingControl : UserControl
    {
    }
}
