/*
 * Holds one crawl queue entry: a URI, a prescreened flag, a parent URI and its outgoing links. The
 * constructor that takes links stores each one as a string. For URIs containing "/File/", it first
 * swaps the part before that segment for "/File/". The Links getter puts the saved prefix back in
 * place of "/File/" and rebuilds each entry as a Uri in the same list.
 */
using System;
using System.Collections;

namespace Zallavio.SearchEngine.Index.IndexableSources
{
   public class CrawlQueueItem
   {
      public string Uri;
      public bool Prescreened;
      private ArrayList links;
      public string ParentUri;
      /// <summary>
      /// The part of Uri before its first "/File/"; stays null when no such segment is found or no
      /// links were given.
      /// </summary>
      private string prependSlashUrlEncoded;

      public ArrayList Links
      {
         get
         {
                  // Entries are overwritten in place, so after this call the list holds Uri
                  // objects instead of strings.
                  if (prependSlashUrlEncoded != null)
                  {
                      for (int index = 0; index < links.Count; index++)
                          links[index] = new Uri(links[index].ToString().Replace("/File/", prependSlashUrlEncoded));
                  }
                  else
                  {
                      for (int index = 0; index < links.Count; index++)
                          links[index] = new Uri(links[index].ToString());
                  }

                  return links;
         }
      }

      /// <summary>
      /// Leaves the link list null.
      /// </summary>
      public CrawlQueueItem(string u, bool prescreened, string parentUri)
      {
         this.Uri = u;
         this.Prescreened = prescreened;
            this.ParentUri = parentUri;
      }

      public CrawlQueueItem(string u, bool prescreened, ArrayList links, string parentUri)
      {
         this.Uri = u;
         this.Prescreened = prescreened;
                int prependSlash = -1;
         this.links = new ArrayList();
         if (links != null)
         {
                    // The search for "/File/" starts at index 9, past either scheme prefix, so
                    // only a segment after the scheme is matched.
                    if((u.StartsWith("https://") || u.StartsWith("http://") ) && (prependSlash = u.IndexOf("/File/", "https://".Length+1)) > -1)
                    {
                        prependSlashUrlEncoded = u.Substring(0, prependSlash);
                        // Each link is cast to System.Uri; in its absolute form the saved prefix
                        // is replaced by "/File/".
                        for (int i = 0; i < links.Count; i++)
                            this.links.Add((links[i] as System.Uri).AbsoluteUri.Replace(prependSlashUrlEncoded, "/File/"));
                    }
                    else
                    {
                        for (int i = 0; i < links.Count; i++)
                            this.links.Add((links[i] as System.Uri).AbsoluteUri);
                    }
         }

            this.ParentUri = parentUri;
      }

      /// <summary>
      /// Empties the link list, then drops it along with both URI strings.
      /// </summary>
      public void Dispose()
      {
         if (links != null)
            links.Clear();
         links = null;
         Uri = null;
            ParentUri = null;
      }

   }
}
