namespace Zallavio.SearchEngine.Web.Properties
{
    using System;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, images, etc. (Resources.resx)
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zallavio.SearchEngine.Web.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap Help_Large
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Help_Large", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Locations_Main
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Locations_Main", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Locations_Small
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Locations_Small", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Menu_Gradient
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Menu_Gradient", resourceCulture); }
        }

        /// <summary>
        /// Looks up a localized string similar to the address of the online help.
        /// </summary>
        internal static string OnlineHelpURL
        {
            get { return ResourceManager.GetString("OnlineHelpURL", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Scroll_Down
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Scroll_Down", resourceCulture); }
        }

        internal static System.Drawing.Bitmap scroll_down_deactivated
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("scroll_down_deactivated", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Scroll_Down_Over
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Scroll_Down_Over", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Scroll_Up
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Scroll_Up", resourceCulture); }
        }

        internal static System.Drawing.Bitmap scroll_up_deactivated
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("scroll_up_deactivated", resourceCulture); }
        }

        internal static System.Drawing.Bitmap Scroll_Up_Over
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Scroll_Up_Over", resourceCulture); }
        }
    }
}
