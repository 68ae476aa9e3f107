namespace RecentItemCache
{
    /// <summary>
    /// A small size bounded cache of four entries.  An entry that is found
    /// is moved to the front; when a new entry is added, the last one is
    /// released.
    /// </summary>
    internal class ResourceCache
    {
        private Items.CacheEntry[] sizedList;
        public ResourceCache()
        {
            sizedList = new Items.CacheEntry[4];
            for (int i = 0; i < 4; i++)
            {
                sizedList[i] = null;
            }
        }

        internal void ReleaseEntries()
        {
            for (int i = 0; i < 4; i++)
            {
                if (sizedList[i] != null)
                {
                    sizedList[i].Release();
                }
            }
        }

        internal Items.CacheEntry Get(string text) 
        {
            //often the first in list is the one used, so check that first
            if(sizedList[0] != null && sizedList[0].Is(text))
            {
                sizedList[0].Refresh();
                return sizedList[0]; 
            }

            //then search through list
            Items.CacheEntry g;
            for (int i = 1; i < 4; i++)
            {
                if (sizedList[i] != null && sizedList[i].Is(text))
                {
                    g = sizedList[i];

                    //move each to next position along
                    for (int j = i; j >= 1; j--)
                    {
                        sizedList[j] = sizedList[j - 1];
                    }

                    //move this one to be first in cache
                    sizedList[0] = g;

                    g.Refresh();

                    return g;
                }                    
            }

            //if here, the entry wasnt found in cache

            //so get the entry
            g = Items.CacheEntry.Get(text);
            
            if(g != null)//if there was an entry
            {
                //remove last item in cache
                if (sizedList[3] != null)//last
                {
                    sizedList[3].Release();                    
                }

                //move each to next position along
                for (int i = 3; i >= 1; i--)
                {
                    sizedList[i] = sizedList[i-1];
                }
                //set first in list to new entry
                sizedList[0] = g;

                g.Refresh();

                return g;
            }
            //else return null...
            return null;
        }
    }
}
