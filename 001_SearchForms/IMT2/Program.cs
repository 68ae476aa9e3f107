using System;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2
{
    static class Program
    {
        /// <summary>
        /// The main entry point of the Index Manager Tool; an index directory may be given as the first argument.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm form = new MainForm();
            if (args.Length > 0)
                form.presetIndexDir = args[0];
            Application.Run(form);
        }
    }
}
