using System;
using Microsoft.AspNetCore.Http;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Helper methods for reading request values and application settings.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Reads a posted form value from the request.
        /// </summary>
        /// <param name="ctx">The current HttpContext.</param>
        /// <param name="param">The name of the form value.</param>
        /// <returns>The form value.</returns>
        public static string ReadVar(HttpContext ctx, string param)
        {
            return ctx.Request.Form[param];
        }

        /// <summary>
        /// Escapes ampersands in a resource URL.
        /// </summary>
        /// <param name="url">The URL to escape.</param>
        /// <returns>The escaped URL, or null if url is null.</returns>
        public static string EscapeAMPsInResourceURL(string url)
        {
            if (url == null) return null;
            return url.Replace("&", "&amp;");
        }

        /// <summary>
        /// Gets an application setting from the configuration.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <param name="configuration">The configuration to read from.</param>
        /// <returns>The setting value.</returns>
        public static string AppSetting(string key, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            if (configuration == null) return null;
            return configuration[key];
        }
    }
}
