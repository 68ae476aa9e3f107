using System;
using System.Collections;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
    /// <summary>
    /// An internal class for list crawl queue
    /// </summary>
    public class CrawlQueueItem
    {
        public string Uri;
        public ArrayList Links
        {
            get
            {
                // replace |# with commonPath, to recreate absolute links. this saves memory.
                if (commonPath != null)
                {
                    for(int i = 0; i < _Links.Count; i++)
                        _Links[i] = new Uri(_Links[i].ToString().Replace("|#", commonPath));
                }
                else
                {
                    for (int i = 0; i < _Links.Count; i++)
                        _Links[i] = new Uri(_Links[i].ToString());
                }
               return _Links;
            }
        }
        public bool Prescreened = false;
        private ArrayList _Links = new ArrayList();
        public string ParentUri = null;
        private string commonPath = null;
        public CrawlQueueItem(string u, bool prescreened, string parentUri)
        {
            Uri = u;
            Prescreened = prescreened;
            ParentUri = parentUri;
        }
        public CrawlQueueItem(string u, bool prescreened, ArrayList links, string parentUri)
        {
            Uri = u;
            Prescreened = prescreened;
            int idx = -1;

            _Links = new ArrayList();

            // for links, store only paths, not whole URIs
            if (links != null)
            {
                if ((u.StartsWith("http://") || u.StartsWith("https://")) && (idx = u.IndexOf("/", "https://".Length + 1)) > -1)
                {
                    // if the same domain is maintained among all links, store the domain and iteratively replace it below in the Links property
                    commonPath = u.Substring(0, idx);

                    for (int i = 0; i < links.Count; i++)
                        _Links.Add((links[i] as Uri).AbsoluteUri.Replace(commonPath, "|#"));

                }
                else
                {
                    // otherwise store the entire url in each element
                    for (int i = 0; i < links.Count; i++)
                        _Links.Add((links[i] as Uri).AbsoluteUri);

                }
            }



            ParentUri = parentUri;
        }

		public void Dispose()
        {
            if (_Links != null)
                _Links.Clear();
            _Links = null;
            Uri = null;
            ParentUri = null;
        }
    }
}
