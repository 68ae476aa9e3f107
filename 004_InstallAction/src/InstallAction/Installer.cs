/*
 * A setup custom action that records the install root during Install, then during Commit registers
 * three binary folders and adds four control assemblies to the toolbox, and during Uninstall
 * removes those toolbox entries. The root path is carried between the phases in the savedState
 * dictionary under the key "PROGRAMFILES", so Commit and Uninstall depend on Install having stored
 * it first. Every folder path is built from that key by the small path helpers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using Zallavio.SearchEngine.InstallTools;
using Microsoft.Win32;

namespace InstallAction
{
    /// <summary>
    /// RunInstaller(true) lets the installer framework find this class and run its Install, Commit
    /// and Uninstall overrides.
    /// </summary>
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Returns the stored install root unchanged; a missing key gives a null entry, so ToString
        /// throws a NullReferenceException.
        /// </summary>
        private string TARGDIR(System.Collections.IDictionary savedState)
        {
            return (savedState["PROGRAMFILES"].ToString());
        }

        /// <summary>
        /// Each helper appends one fixed subfolder to the stored root, e.g. "C:\App" becomes
        /// "C:\App\SL3_DLLs"; WP4Binaries appends "WP7_DLLs".
        /// </summary>
        private string SL3Binaries(System.Collections.IDictionary savedState)
        {
            return (Path.Combine(savedState["PROGRAMFILES"].ToString(), "SL3_DLLs"));
        }

        private string SL4Binaries(System.Collections.IDictionary savedState)
        {
            return (Path.Combine(savedState["PROGRAMFILES"].ToString(), "SL4_DLLs"));
        }

        private string SL5Binaries(System.Collections.IDictionary savedState)
        {
            return (Path.Combine(savedState["PROGRAMFILES"].ToString(), "SL5_DLLs"));
        }

        private string WP4Binaries(System.Collections.IDictionary savedState)
        {
            return(Path.Combine(savedState["PROGRAMFILES"].ToString(), "WP7_DLLs"));
        }

        public override void Install(IDictionary savedState)
        {
            //chop off trailing slash
            string programFiles = Context.Parameters["PROGRAMFILES"].ToString();
            // Strips one trailing backslash, so "C:\App\" is stored as "C:\App"; a path ending in
            // two backslashes keeps one.
            if (programFiles.EndsWith(@"\"))
            {
                programFiles = programFiles.Substring(0, programFiles.Length - 1);
            }
            // Add throws if the key is already present, so this must run once per savedState
            // before base.Install.
            savedState.Add("PROGRAMFILES", programFiles);

            base.Install (savedState);
        }

        public override void Commit(IDictionary savedState)
        {
            //register assembly folders
            try
            {
                // Each registration sits in its own try block, so one failure is discarded and the
                // remaining steps still run.
                AssemblyFoldersRegister.Register("Zallavio3.RapidSpell.Silverlight", SL3Binaries(savedState), SilverlightVersions.SL3);
            }
            catch (Exception e) { }

            try
            {
                AssemblyFoldersRegister.Register("Zallavio4.RapidSpell.Silverlight", SL4Binaries(savedState), SilverlightVersions.SL4);
            }
            catch (Exception e) { }

            try
            {
                AssemblyFoldersRegister.Register("Zallavio4.RapidSpell.Silverlight.Phone", WP4Binaries(savedState), PhoneVersions.WP4);
            }
            catch (Exception e) { }

            //install manually as well, to accomodate for bug in .net utility "gacutil" or equivalent
            ToolBox toolBox = new ToolBox();
            // The toolbox additions run after the folder registrations and pass the version
            // strings "9.0" or "10.0" as given; failures are discarded one by one, as above.
            try { 
                toolBox.InstallControls(Path.Combine(SL3Binaries(savedState), "Zallavio3.RapidSpell.Silverlight.dll"), "9.0"); 
            }

            catch (Exception e) { }

            try
            {
                toolBox.InstallControls(Path.Combine(SL4Binaries(savedState), "Zallavio4.RapidSpell.Silverlight.dll"), "10.0");
            }
            catch (Exception e) { }

            try
            {
                toolBox.InstallControls(Path.Combine(WP4Binaries(savedState), "Zallavio4.RapidSpell.Silverlight.Phone.dll"), "10.0");
            }
            catch (Exception e) { }

            try
            {
                toolBox.InstallControls(Path.Combine(SL5Binaries(savedState), "Zallavio5.RapidSpell.Silverlight.dll"), "10.0");
            }
            catch (Exception e) { }            

            base.Commit(savedState);
        }

        public override void Uninstall(IDictionary savedState)
        {
            // Removes the same four toolbox entries that Commit adds, in a different order, each
            // guarded separately so one failure does not stop the rest.
            ToolBox toolBox = new ToolBox();
            try
            {
                toolBox.UninstallControls(Path.Combine(SL3Binaries(savedState), "Zallavio3.RapidSpell.Silverlight.dll"), "9.0");
            }
            catch (Exception e) { }

            try
            {
                toolBox.UninstallControls(Path.Combine(SL4Binaries(savedState), "Zallavio4.RapidSpell.Silverlight.dll"), "10.0");
            }
            catch (Exception e) { }

            try
            {
                toolBox.UninstallControls(Path.Combine(SL5Binaries(savedState), "Zallavio5.RapidSpell.Silverlight.dll"), "10.0");
            }
            catch (Exception e) { }

            try
            {
                toolBox.UninstallControls(Path.Combine(WP4Binaries(savedState), "Zallavio4.RapidSpell.Silverlight.Phone.dll"), "10.0");
            }
            catch (Exception e) { }

            base.Uninstall(savedState);
        }


        public Installer()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose call, not during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose (disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
