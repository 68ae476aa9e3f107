using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.ObjectModel;

namespace Zallavio.SearchEngine.Web.Design
{
    /// <summary>
    /// Item used to package a user/pass for a web site
    /// </summary>
    public class WebSiteCredentialItem
    {

        private string path;
        /// <summary>
        /// Path of web site
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        private string userName;
        /// <summary>
        /// Username 
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password;
        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WebSiteCredentialItem()
        {
            path = "";
            userName = "";
            password = "";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="path">Path of web site</param>
        /// <param name="userName">Username</param>
        /// <param name="password">Password</param>
        public WebSiteCredentialItem(string path, string userName, string password)
        {
            this.path = path;
            this.userName = userName;
            this.password = password;
        }

        /// <summary>
        /// Override of ToString, simply returns the path
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Path;
        }
    }

    /// <summary>
    /// A collection of passed url/user/pass tuples. 
    /// Used in authenticated crawls, to send user/pass credentials when Host Header Address matches the passed url.
    /// Ideally if Host Header Address is provided, it should match one of the urls in this collection, else user/pass will not be matched and crawl will proceed without crwling urls behind the login prompt.
    /// </summary>
    public class WebSiteCredentialCollection: CollectionBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WebSiteCredentialCollection() : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="itemsString">A serialized list of urls/users/passwordss. Collection will create new items contained within the string, serial list should be space-delimitted (each string should have no spaces  - so it should be URL-encoded etc first).
        /// URL then user then pass, then next URL then user then pass etc.
        /// Example: "http://www.site.example user1 password1"
        /// </param>
        public WebSiteCredentialCollection(string itemsString)
        {
            if (itemsString != null)
            {
                string[] itemArray = itemsString.Split(' ');
                int count = 0;
                for (int i = 0; i < itemArray.Length; i++)
                {
                    if (count == 2)
                    {
                        WebSiteCredentialItem item = new WebSiteCredentialItem(itemArray[i - 2], itemArray[i - 1], itemArray[i]);
                        List.Add(item);
                        count = 0;
                    }
                    else
                        count++;

                }
            }
        }

        /// <summary>
        /// Gets url/user/pass WebSiteCredentialItem at specified index in the collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WebSiteCredentialItem this[int index]
        {
            get
            {
                return (WebSiteCredentialItem)List[index];
            }
        }


        /// <summary>
        /// Converts entire collection to a space-delimited URL-encoded serial string.
        /// Theformat for each item is url/user/pass
        /// </summary>
        /// <returns>space-delimited URL-encoded serial string containing entire collection.</returns>
        public override string ToString()
        {
            StringBuilder returnString = new StringBuilder();
            for (int i = 0; i < List.Count; i++)
            {
                returnString.Append(this[i].Path);
                returnString.Append(" ");
                returnString.Append(this[i].UserName);
                returnString.Append(" ");
                returnString.Append(this[i].Password);
                if (i < List.Count - 1)
                    returnString.Append(" ");
            }
            return returnString.ToString();
        }


        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Add(WebSiteCredentialItem item)
        {
            List.Add(item);
        }

        /// <summary>
        /// Removes an item from the collection.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void Remove(WebSiteCredentialItem item)
        {
            List.Remove(item);
        }
    }



    /// <summary>
    /// Used for converting data to and from a string.
    /// </summary>
    public class StringItem
    {
        private string str;
        /// <summary>
        /// Gets or sets the string.
        /// </summary>
        public string Value
        {
            get { return str; }
            set { str = value; }
        }

        /// <summary>
        /// Constructors.
        /// </summary>
        public StringItem()
        {

        }

        /// <summary>
        /// Constructors.
        /// </summary>
        /// <param name="str">string value</param>
        public StringItem(string str)
        {
            this.str = str;
        }

        /// <summary>
        /// Overriden by to return string value.
        /// </summary>
        /// <returns>string value</returns>
        public override string ToString()
        {
            return (str);
        }
    }
}
