using System;
using Microsoft.AspNetCore.Hosting;
using System.Web;
using System.IO;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// A class for handling relative and physical paths
    /// </summary>
    public class FlexiFilePath
    {
        #region privates
        private readonly IHostingEnvironment _hostingEnvironment;

        private enum CreatedWith
        {
            Page,
            Request,
            Site,
            NoResolver,
            IHostingEnvironment
        }

        CreatedWith createdWith;
        #endregion

        #region methods

        private string MapPath(string url)
        {
            if (url.StartsWith("~/"))
            {
                url = url.Replace("~/","");
                if (string.IsNullOrEmpty(_hostingEnvironment.WebRootPath))
                {
                    _hostingEnvironment.WebRootPath = System.IO.Directory.GetCurrentDirectory();
                }
                return Path.Combine(_hostingEnvironment.WebRootPath, url);
            }
            else
                return url;
        }

        /// <summary>
        /// Use with the IHostingEnvironment activated object
        /// </summary>
        /// <param name="flexiPath"></param>
        /// <param name="hostingEnvironment"></param>
        public FlexiFilePath(string flexiPath, IHostingEnvironment hostingEnvironment)
        {
            this.flexiPath = flexiPath;
            _hostingEnvironment = hostingEnvironment;
            createdWith = CreatedWith.IHostingEnvironment;
        }

        /// <summary>
        /// Constructor where path resolving is not required (path is already in the desired format)
        /// </summary>
        public FlexiFilePath(string flexiPath)
        {
            this.flexiPath = flexiPath;
            createdWith = CreatedWith.NoResolver;
        }

        private string flexiPath;
        /// <summary>
        /// Set the flexiPath
        /// </summary>        
        public void SetFlexiPath(string newPath)
        {
            flexiPath = newPath;
        }

        /// <summary>
        /// Gets the user-input path (not necessarily an absolute path)
        /// </summary>
        public string FlexiPath
        {
            get
            {
                return flexiPath;
            }
        }

        /// <summary>
        /// Gets the absolute file path
        /// </summary>
        public string AbsoluteFilePath
        {
            get
            {
                if (createdWith == CreatedWith.NoResolver)
                    return flexiPath;

                try
                {
                    if (flexiPath.StartsWith(@"\\"))
                        return flexiPath;
                    else
                        return MapPath(flexiPath);
                }
                catch (System.ArgumentException)
                {
                }
                catch (System.InvalidOperationException e)
                {
                    throw new ApplicationException("Could not map the path (" + flexiPath + "), please check it: " + e.Message, e);
                }

                return flexiPath;
            }
        }

        /// <summary>
        /// Gets the user-inputted path
        /// </summary>
        public override string ToString()
        {
            return flexiPath;
        }

        /// <summary>
        /// Creates a shallow copy of this instance, copying references to unmodified data (flexiFilePath string) and shallow copies to copied data
        /// </summary>
        public FlexiFilePath Clone()
        {
            FlexiFilePath path = null;

            if (createdWith == CreatedWith.IHostingEnvironment)
                path = new FlexiFilePath(this.flexiPath,this._hostingEnvironment);
            else
                path = new FlexiFilePath(this.flexiPath);

            return path;
        }
        #endregion
    }
}
