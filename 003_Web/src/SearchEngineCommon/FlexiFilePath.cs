using System;
using System.IO;
using Microsoft.AspNetCore.Hosting;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Enables either a file path relative to the current working directory, or to the application
    /// base directory to be read.
    /// </summary>
    public class FlexiFilePath
    {
        private readonly IHostingEnvironment _HostingEnvironment; 
        enum PathMode
        {
            absoluteFilePath = 0,
            relativePathToAppBase,
            relativePathToWorkDir,
            invalidFilePath,
            absoluteFilePathProvidedEnvironment,
            absoluteFilePathNoEnvironment
        }
        private PathMode stringType;
        private string flexiPath;

        private string ResolveUrl(string originalString){
            if(originalString.StartsWith("/")){
                // This is a server-relative path
                originalString = originalString.Replace("/","");                            
                if(string.IsNullOrEmpty(_HostingEnvironment.WebRootPath)) {
                    _HostingEnvironment.WebRootPath =    Directory.GetCurrentDirectory();
                }
                return Path.Combine(_HostingEnvironment.WebRootPath, originalString);

            }else{
                // This is a relative path, return unchanged
                return originalString;
            } 
        }

        /// <summary>
        /// Initialise the search engine with the path for an xml file containing 
        /// the settings for the searcher/indexer etc. The path may be one of several types:
        /// 1. An absolute file path:       "C:\\Program Files\\Apache Group\\Default.xml"
        /// 2. Path to a web root dir based file (for ASP.NET Core, required to access IHostingEnvironment.WebRootPath) 
        /// 3. Plain old path (relative to CWD): "\\_Special\\Default.xml"
        /// </summary>
        public FlexiFilePath(string flexiPath, IHostingEnvironment hostingEnvironment)
        {
            this.flexiPath = flexiPath;
            this._HostingEnvironment = hostingEnvironment;
            this.stringType = PathMode.absoluteFilePathProvidedEnvironment;
        }

        /// <summary>
        /// Initialise the search engine with the path for an xml file containing 
        /// the settings for the searcher/indexer etc. The path may be one of several types:
        /// 1. An absolute file path:       "C:\\Program Files\\Apache Group\\Default.xml"
        /// 2. Plain old path (relative to CWD): "\\_Special\\Default.xml"
        /// </summary>
        public FlexiFilePath(string flexiPath)
        {
            this.flexiPath = flexiPath;
            this.stringType = PathMode.absoluteFilePathNoEnvironment;
        }

        public void SetFlexiPath(string newPath){
            flexiPath = newPath;
        }

        public string FlexiPath
        {
            get { return flexiPath; }
        }

        public string AbsoluteFilePath
        {
            get
            {
                switch(stringType){
                    case PathMode.absoluteFilePathNoEnvironment: return flexiPath;
                    case PathMode.absoluteFilePathProvidedEnvironment: 
                        try{
                            if(flexiPath.StartsWith("http")){ // if its http , cant determine from path - just return
                                return flexiPath; 
                            }else{
                                return ResolveUrl(flexiPath);
                            }
                        }
                        catch(ArgumentException){
                        }
                        catch(InvalidOperationException invalidOpEx){
                            throw new ApplicationException("Could not resolve flexiPath: "+flexiPath+" (SearchAsp.SearcherPath)\n\nInvalidOperationException:"+invalidOpEx.Message,invalidOpEx);
                        }
                        return flexiPath;
                    default: return flexiPath;
                }
                
            }
        }

        public override string ToString()
        {
            return flexiPath ;
        }

        /// <summary>
        /// Clones the flexiPath object.
        /// </summary>
        public FlexiFilePath Clone()
        {
            FlexiFilePath flexiPathCopy = null;
            if(this.stringType == PathMode.absoluteFilePathProvidedEnvironment)
                flexiPathCopy = new FlexiFilePath(this.flexiPath,this._HostingEnvironment);
            else
                flexiPathCopy = new FlexiFilePath(this.flexiPath);
            return flexiPathCopy;
        }

    }//end of class
}
