/*
 * Keeps a per-index register of popular search queries with usage tallies for autocomplete, and
 * shares it across the machines of a farm. The register is a List of QueryTally that is kept
 * sorted by query, so that AddQueryTally and FillQueries can binary-search it. It is cached under
 * popularSearchCacheKey plus the index directory, loaded from SearchTally.txt in that directory
 * when absent, and written back there by OnPopularSearchCacheExpire. The static RegisterSearch
 * filters each query to lexicon words, creates the register and a SynchTimer on first use,
 * crunches tallies once a day and then adds the query. The timer POSTs changed or full tallies to
 * the configured machines, and ProcessSynchRequest merges what arrives. Instances load the cached
 * register into the dictionary field for reads and incoming syncs.
 */
using Zallavio.SearchEngine.Search;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Zallavio.SearchEngine.DataAccess;
using System.Web;
using System.Threading;
using Microsoft.AspNetCore.Http;
using System.Text;
using System.Net;

namespace Zallavio.SearchEngine.Web
{
    public class PopularAutoCompleteRegister
    {
        /// <summary>
        /// The index directory is appended to both cache key prefixes, so each index has its own
        /// register and timer.
        /// </summary>
        internal static string popularSearchCacheKey = "Zallavio_Search_PopularSearches_";
        internal static string popularSearchFarmSynchTimer = "Zallavio_Search_Farm_SynchTimer_";
        internal static string searchTallyFileName = "SearchTally.txt";
        internal class SynchTimer
        {
            /// <summary>
            /// The first sync runs 10 seconds after the timer is created and then every 300
            /// seconds. The threshold is 86400 / 300 = 288 timer runs, which is about one full-list
            /// send per day.
            /// </summary>
            internal static int synchDelaySecs = 10;
            internal static int synchIntervalSecs = 300; //every 5 mins
            internal static int deltaSynchIterationThreshold = (24 * 60 * 60) / synchIntervalSecs; //every day
            public Timer timer;
            /// <summary>
            /// Counts delta syncs since the last full-list send; Synchronize increments and resets
            /// it.
            /// </summary>
            public int deltaSynchTally = 0; //when its bigger than ~deltaSynchIterationThreshold, send everything
            /// <summary>
            /// MinValue makes the first RegisterSearch for an index crunch right away, and the
            /// crunch time is also sent to other machines as "cr".
            /// </summary>
            public DateTime lastCrunch = DateTime.MinValue;
            public SynchTimer(Timer timer) { this.timer = timer; }
        }

        /// <summary>
        /// Increments tally, loads in tally file, merges with web.config IPs
        /// </summary>
        public static void RegisterSearch(string query, string indexDirectory, ICache cache, string appPath, string[] synchIPs)
        {
            List<AutoCompletePopularSearchHelper.QueryTally> register;

            // appPath becomes part of the callback URL in Synchronize, so it must end with '/'
            // before the handler name is appended.
            if (!appPath.EndsWith("/"))
                appPath += "/";

            //strip query down to valid terms
            query = CheckQueryWordsInLexicon(query, indexDirectory);
            // Nothing is recorded when no word of the query is found in the lexicon.
            if (query.Length == 0)
                return;

            //check if the popular searches are already in cache
            object cachedDictionary = cache.GetItem(popularSearchCacheKey + indexDirectory);

            if (cachedDictionary == null)
            {
                register = new List<AutoCompletePopularSearchHelper.QueryTally>(200);
                // A missing tally file leaves the new register empty.
                LoadQueryTally(indexDirectory, register);

                //set search list in cache with CacheItemRemoved callback
                cache.AddItem(popularSearchCacheKey + indexDirectory,
                    register, null, DateTime.Now.AddYears(10), TimeSpan.Zero, CacheItemPriority.AboveNormal,
                    new CacheItemRemovedCallback(OnPopularSearchCacheExpire));
            }
            else
                register = cachedDictionary as List<AutoCompletePopularSearchHelper.QueryTally>;
            
            //set timer to cause farm synchronization
            object synTimerCache = cache.GetItem(popularSearchFarmSynchTimer + indexDirectory);
            // The timer is created once per index directory and cached as NotRemovable. Without
            // farm addresses a SynchTimer with no Timer is still stored, because the daily crunch
            // check reads its lastCrunch.
            if (synTimerCache == null)
            {
                //the web.config IPs setting defines the machines involved in the farm synch
                if (synchIPs != null)
                    synTimerCache = new SynchTimer(new Timer((target) => {
                        // The closure captures this call's register, appPath and synchIPs, so
                        // every later tick synchronizes that same list object.
                        Synchronize(indexDirectory, register, cache, appPath, synchIPs);
                        }, null, 1000 * SynchTimer.synchDelaySecs, 1000 * SynchTimer.synchIntervalSecs));
                else
                    synTimerCache = new SynchTimer(null);
                cache.AddItem(popularSearchFarmSynchTimer + indexDirectory,
                    synTimerCache, null,
                    DateTime.Now.AddYears(10), TimeSpan.Zero, CacheItemPriority.NotRemovable, null);
            }

            //if its been a day, start crunch tallies down. Every day do this task.
            if ((DateTime.Now - (synTimerCache as SynchTimer).lastCrunch).TotalDays >= 1)
            {
                // At most one crunch per index per day, done by the first registration after the
                // day has passed.
                CrunchTallies(register, indexDirectory);
                (synTimerCache as SynchTimer).lastCrunch = DateTime.Now;
            }

            //add or updated tally in list (remove zero tally items)                
            AutoCompletePopularSearchHelper.QueryTally newQuery = new AutoCompletePopularSearchHelper.QueryTally(query, 1 );
            // incrementTallyDelta is true, so this search counts toward the next delta sync sent
            // to other machines.
            AddQueryTally(register, newQuery, true);
        }

        public PopularAutoCompleteRegister(ICache cache, string indexDirectory)
        {
            GetDictionary(cache, indexDirectory);
        }

        /// <summary>
        /// Copies the shared register, sorts the copy by TallyComparison, keeps the first
        /// numberOfQueriesToGet entries and sorts those by query. The cached list itself is not
        /// reordered. Example: asking for 3 from 10 entries returns 3 entries in query order.
        /// </summary>
        public List<AutoCompletePopularSearchHelper.QueryTally> GetMostPopularSearches(int numberOfQueriesToGet)
        {
            List<AutoCompletePopularSearchHelper.QueryTally> returnSet = new List<AutoCompletePopularSearchHelper.QueryTally>(dictionary.Count);

            if (dictionary == null)
                return returnSet;

            for (int i = 0; i < dictionary.Count; i++ )
                returnSet.Add(dictionary[i]);

            returnSet.Sort(AutoCompletePopularSearchHelper.QueryTally.TallyComparison);
            if (returnSet.Count > numberOfQueriesToGet)
                returnSet.RemoveRange(numberOfQueriesToGet, returnSet.Count - numberOfQueriesToGet);
            returnSet.Sort(AutoCompletePopularSearchHelper.QueryTally.QueryComparison);
            return returnSet;
        }

        private static string CheckQueryWordsInLexicon(string query, string indexDirectory)
        {
            // Splits on single spaces and keeps only words that the index lexicon accepts, each
            // followed by one space.
            string[] words = query.Split(" ");
            string newQuery = "";
            Configuration config = new Configuration();
            config.IndexDirectory = indexDirectory;
            SearchAgent agent = new SearchAgent("", config);
            foreach (string word in words)
            {
                if (agent.LookUpWordInLexicon(word,true))
                {
                    newQuery += word + " ";
                }
            }
            // Removes trailing "AND " tokens and then trailing "OR " tokens, so a query with
            // unknown trailing words does not end with an operator kept before them. Example:
            // "cats AND " becomes "cats".
            for (; newQuery.EndsWith("AND "); newQuery = newQuery.Substring(0, newQuery.Length - 4))
            {
            }
            for (; newQuery.EndsWith("OR "); newQuery = newQuery.Substring(0, newQuery.Length - 3))
            {
            }
            return newQuery.TrimEnd();
        }

        /// <summary>
        /// Removes entries with a tally of 1 and calls CrunchTally on the others, stopping once
        /// only 10 entries remain. The i-- after RemoveAt revisits the index that the next entry
        /// moved into. Removal keeps the list sorted.
        /// </summary>
        private static void CrunchTallies( List<AutoCompletePopularSearchHelper.QueryTally> register, string indexDirectory)
        {
            int oldLength = register.Count;

            for (int i = 0; i < register.Count && register.Count > 10; i++)
            {
                if (register[i].Tally == 1) //remove entries with tally of 1
                {
                    register.RemoveAt(i--);
                }
                else
                {
                    register[i].CrunchTally();
                }
            }

            Log.WriteLogEntry("AutoCompletePopularSearchHelper","Crunched tallies s=" + oldLength 
				+ " e=" + register.Count, indexDirectory, 1000000);
        }

        internal static string stringList(List<AutoCompletePopularSearchHelper.QueryTally> register)
        {
            string cont = "";
            foreach(AutoCompletePopularSearchHelper.QueryTally tally in register)
            {
                cont += "\t\t" + tally.ToString() + "\r\n";
            }
            return cont;
        }

        internal static void AddQueryTally(List<AutoCompletePopularSearchHelper.QueryTally> register, AutoCompletePopularSearchHelper.QueryTally newQuery, bool incrementTallyDelta)
        {
            AddQueryTally(register, newQuery, incrementTallyDelta, false);
        }

        /// <summary>
        /// BinarySearch with QueryComparer needs the register sorted by query. A hit merges the new
        /// tally into the existing entry. A miss returns the bitwise complement of the insertion
        /// point, for example -3 becomes insertion at index 2, so the list stays sorted.
        /// </summary>
        internal static void AddQueryTally(List<AutoCompletePopularSearchHelper.QueryTally> register, AutoCompletePopularSearchHelper.QueryTally newQuery, bool incrementTallyDelta, bool useHighestTally)
        {
            int index = register.BinarySearch(newQuery, AutoCompletePopularSearchHelper.QueryTally.QueryComparer);
            if (index >= 0) //already exists, update the count
            {
                register[index].Merge(newQuery, incrementTallyDelta, useHighestTally);
            }
            else
            {
                register.Insert(~index, newQuery);
            }
        }

        //fills list from file
        internal static void LoadQueryTally(string indexDirectory, List<AutoCompletePopularSearchHelper.QueryTally> register)
        {
            if (System.IO.File.Exists(Path.Combine(indexDirectory, searchTallyFileName)))
            {
                // FileShare.Read lets other readers open the file while this one loads it.
                using (StreamReader reader = new StreamReader(File.Open(Path.Combine(indexDirectory, searchTallyFileName), FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    Deserialize(register, reader);
                }
            }
        }

        internal static void Synchronize(string indexDirectory, List<AutoCompletePopularSearchHelper.QueryTally> register, ICache cache, string appPath, string[] IPs)
        {
            try
            {
                if (IPs != null)
                {
                    SynchTimer synchTimer = cache.GetItem(popularSearchFarmSynchTimer + indexDirectory) as SynchTimer;
                    // The comparison uses the value before the increment. With the default
                    // threshold of 288, the 289th call sends the full list and resets the counter
                    // to 0. A missing timer entry throws here, and the outer catch logs it.
                    bool sendFullList = (synchTimer.deltaSynchTally++ >= SynchTimer.deltaSynchIterationThreshold);
                    if (sendFullList)
                        synchTimer.deltaSynchTally = 0;

                    //create a webclient
                    string logText = "";
                    logText += "Synching out, full=" + sendFullList.ToString() + ", tally=" + synchTimer.deltaSynchTally + " to machines " + string.Join(", ", IPs) + "\r\n";
                    WebClient webClient = new WebClient();
                    webClient.Headers["Content-type"] = "application/x-www-form-urlencoded";

                    //create a string for the consequences
                    StringBuilder content = new StringBuilder(register.Count * 8);
                    bool containsDelta = false;
                    foreach (AutoCompletePopularSearchHelper.QueryTally tally in register)
                    {
                        // Delta syncs send DeltaString lines only for entries that changed; full
                        // syncs send ToString for every entry. Each included entry's delta is
                        // reset while the payload is built, before any upload is tried.
                        if (sendFullList || tally.TallyDelta > 0) // ONLY send if data has changed, or were sending everything
                        {
                            if (!sendFullList)
                                content.Append(tally.DeltaString() + "\n");
                            else
                                content.Append(tally.ToString() + "\n");
                            containsDelta = true;
                            tally.ResetTallyDelta();
                        }
                    }
                    logText += "Need send=" + containsDelta + " dataLength=" + content.Length + "\r\n";
                    //send it to each machine
                    if (containsDelta)
                    {
                        foreach (string machineIP in IPs)
                        {
                            logText += "->Machine " + machineIP + "\r\n";
                            string URL;

                            if (!machineIP.ToLower().StartsWith("http"))
                                URL = "http://" + machineIP.Trim();
                            else
                                URL = machineIP.Trim();

                            // "cr" carries the crunch time in seconds and "n" names this machine
                            // so the receiver can ignore its own data. "fll=1" marks a full list,
                            // and "id" names the index directory so the receiver updates the same
                            // register key.
                            URL = URL + appPath + "Zallavio.SearchEngine.Web.CallBackHandler.ashx?"
                                + "cr=" + epochX1000(synchTimer.lastCrunch.Ticks)
                                + "&n=" + HttpUtility.UrlEncode(System.Environment.MachineName)
                                + "&cl=SYNC"
                                + (sendFullList ? "&fll=1" : "")
                                + "&id=" + HttpUtility.UrlEncode(indexDirectory); //catalog path
                            try
                            {
                                // One WebClient posts to each machine in turn. A failure is logged
                                // for that machine and the loop moves on to the next.
                                webClient.UploadString(new Uri(URL), "POST", content.ToString());
                            }
                            catch (Exception e)
                            {
                                Log.WriteLogEntry("AutoCompletePopularSearchHelper", "Synchronizing out failure on: " + machineIP + " _ " + e.Message + " " + e.StackTrace, indexDirectory, 1000000);
                            }
                        }
                    }
                    Log.WriteLogEntry("AutoCompletePopularSearchHelper", logText, indexDirectory, 1000000);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the timer keeps running on later ticks.
                Log.WriteLogEntry("AutoCompletePopularSearchHelper", "Synchronizing out failed: " + e.Message + " " + e.StackTrace, indexDirectory, 1000000);
            }
        }

        //encodes ticks into number of secs since epoch
        private static long epochX1000(long ticks)
        {
            // Integer division drops sub-second precision. DateTime.MinValue, with ticks of 0,
            // encodes as -62135596800. ProcessSynchRequest reverses the formula.
            return (ticks - 621355968000000000) / 10000000;
        }

        private static void OnPopularSearchCacheExpire(string key, object val,
           CacheItemRemovedReason reason)
        {
            // Writes the tally file for every removal reason except an explicit Removed, so both
            // expiry and eviction persist the register.
            if (reason != CacheItemRemovedReason.Removed) //occurs if you call removeitem manually, or if cache is off while you add item
            {
                if (key.StartsWith(popularSearchCacheKey))
                {
                    //write to tally file
                    string index = key.Substring(popularSearchCacheKey.Length);
                    string filePath = Path.Combine(index, searchTallyFileName);

                    bool doWrite = true;

                    List<AutoCompletePopularSearchHelper.QueryTally> register = val as List<AutoCompletePopularSearchHelper.QueryTally>;
                    //if this file already exists, and has been written in the last minute - probably updated by a farm synchronization, then do not overwrite
                    if (System.IO.File.Exists(filePath))
                    {
                        FileInfo fileInfo = new FileInfo(filePath);
                        // The write is skipped only when the file changed within the last minute
                        // and the register holds more than 100 entries. Smaller registers are
                        // always written.
                        if ((DateTime.Now - fileInfo.LastWriteTime).TotalMinutes < 1 && register.Count > 100)
                            doWrite = false;
                    }

                    if (doWrite)
                    {
                        // File.Create truncates any existing file; the buffer is 5000 bytes,
                        // writes go through to disk, and the text is UTF-8.
                        using (StreamWriter writer = new StreamWriter(File.Create(filePath, 5000, FileOptions.WriteThrough), System.Text.Encoding.UTF8))
                        {
                            Serialize(register, writer);
                        }
                    }
                }
            }
        }

        internal static void Deserialize(List<AutoCompletePopularSearchHelper.QueryTally> register, StreamReader serialStream)
        {
            string text;
            // Lines without a tab are skipped. The final sort restores query order whatever the
            // file's order, which the binary searches need.
            while ((text = serialStream.ReadLine()) != null)
                if (text.Contains("\t") /* sanity check */) register.Add(new AutoCompletePopularSearchHelper.QueryTally(text));
            register.Sort(AutoCompletePopularSearchHelper.QueryTally.QueryComparer);
        }
        private static void Serialize(List<AutoCompletePopularSearchHelper.QueryTally> register, StreamWriter serialStream)
        {
            //write it all
            foreach (AutoCompletePopularSearchHelper.QueryTally tally in register)
            {
                serialStream.WriteLine(tally.ToString());
            }
        }

        /// <summary>
        /// Finds where query would sit in the sorted register, walks backwards while entries start
        /// with query, then walks forwards from the next index. It collects at most 5000 matches,
        /// sorts them by TallyComparison and adds up to numberOfSuggestionQueriesToFind query
        /// strings. Example: for ["car","cart","cat"] and "ca", the search misses with insertion
        /// point 0. The backward walk takes "car", and the forward walk takes "cart" and "cat".
        /// </summary>
        internal void FillQueries(ArrayList queries, string query, byte numberOfSuggestionQueriesToFind)
        {
            if (dictionary == null)
                return;

            int queryIndex = dictionary.BinarySearch(new AutoCompletePopularSearchHelper.QueryTally(query, 0), AutoCompletePopularSearchHelper.QueryTally.QueryComparer);
            if (queryIndex < 0) 
                queryIndex = ~queryIndex; //queries start with it, but not in correct order
            int i = queryIndex;
            int selectLimit = 5000;
            List<AutoCompletePopularSearchHelper.QueryTally> tallies = new List<AutoCompletePopularSearchHelper.QueryTally>(20);
            // queryIndex is decremented even when the check fails, so the entry added is at
            // queryIndex + 1, the one that just matched.
            while (queryIndex >= 0 && queryIndex < dictionary.Count && selectLimit > tallies.Count
                && dictionary[queryIndex--].Query.StartsWith(query))
                tallies.Add(dictionary[queryIndex + 1]);

            while (i < dictionary.Count - 1 && i >= -1 && selectLimit > tallies.Count
                && dictionary[i = i + 1].Query.StartsWith(query))
                tallies.Add(dictionary[i]);

            tallies.Sort(AutoCompletePopularSearchHelper.QueryTally.TallyComparison);

            for (int j = 0; j < numberOfSuggestionQueriesToFind && j < tallies.Count; j++)
                queries.Add(tallies[j].Query);
        }
        
        /// <summary>
        /// Merges new dictionary, goes full dataset if needed if no existing dictionary
        /// </summary>
        internal void ProcessSynchRequest(HttpContext ctx, string indexDirectory, ICache cache)
        {
            Log.WriteLogEntry("AutoCompletePopularSearchHelper", "Synchronizing search list from other servers.", indexDirectory, 1000000);
            try
            {
                string debug = "";
                string text = "";
                using (StreamReader reader = new StreamReader(ctx.Request.Body))
                {
                    text = reader.ReadToEnd();
                }
                string machine = (string)ctx.Request.Form["n"];
                long crunchTime = Convert.ToInt64((string)ctx.Request.Form["cr"]);
                DateTime cmprsdCrunchTime = new DateTime(crunchTime * 10000000 + 621355968000000000);
                bool fullList = (ctx.Request.Form["fll"] == "1");

                //dont do it if synching with self
                if (machine == System.Environment.MachineName)
                    return;

                //deserialize new list
                int index = -1;
                int previousLine = 0;
                List<AutoCompletePopularSearchHelper.QueryTally> register = new List<AutoCompletePopularSearchHelper.QueryTally>(20);
                // The payload is split on '\n', skipping lines of one character or fewer and lines
                // without a tab. Text after the last newline is not read, and the sender ends
                // every line with '\n'.
                while ((index = text.IndexOf('\n', previousLine)) > -1)
                {
                    string content = text.Substring(previousLine, index - previousLine);
                    if (content.Length > 1 && content.Contains("\t"))
                        register.Add(new AutoCompletePopularSearchHelper.QueryTally(content));
                    previousLine = index + 1;
                }

                // Refreshes the dictionary field from the cache, or from the tally file if the
                // cache entry is gone.
                GetDictionary(cache, indexDirectory);
                if (dictionary == null || fullList)
                {
                    //full synch
                    if (dictionary != null && fullList)
                    {
                        debug += "Full, blending dictionaries.";
                        //merge
                        foreach (AutoCompletePopularSearchHelper.QueryTally tally in register)
                            AddQueryTally(dictionary, tally, false, fullList);
                        //reset all
                        for (int i = 0; i < dictionary.Count; i++)
                            dictionary[i].ResetTallyDelta(); //freshen all counts
                        SetNewCrunchTime(cache, indexDirectory, cmprsdCrunchTime);
                    }
                    else if (dictionary == null)
                    {
                        //and use their list    
                        SetDictionary(cache, indexDirectory, register);
                        SetNewCrunchTime(cache, indexDirectory, cmprsdCrunchTime);
                        debug += "No dict here, using " + register.Count + " entries.";
                    }                   
                }
                else //do the merge!
                {
                    debug += "Merging," + register.Count + " entries.";
                    // incrementTallyDelta is false, so counts received from another machine are
                    // not queued to be sent out again.
                    foreach (AutoCompletePopularSearchHelper.QueryTally tally in register) //use delta version of entries too, they get ignored by any non-fullupdate entries
						AddQueryTally(dictionary, tally, false);
                }
                Log.WriteLogEntry("AutoCompletePopularSearchHelper", debug, indexDirectory, 1000000);
            }
            catch (Exception e)
            {
                Log.WriteLogEntry("AutoCompletePopularSearchHelper", "Synchronizing failed: " + e.Message + " " + e.StackTrace, indexDirectory, 1000000);
            }
        }

        private void SetNewCrunchTime(ICache cache, string indexDirectory, DateTime crunchTime)
        {
            SynchTimer synTimerCache = cache.GetItem(popularSearchFarmSynchTimer + indexDirectory) as SynchTimer;
            // The crunch time is updated only where RegisterSearch has already created the timer
            // entry for this index.
            if (synTimerCache != null)
            {
                synTimerCache.lastCrunch = crunchTime;
                Log.WriteLogEntry(this.GetType().Name, "Last crunch for new dataset: " + crunchTime, indexDirectory, 1000000);
            }
        }

        /// <summary>
        /// Uses the cached register when present. Otherwise it loads the tally file and caches the
        /// list with a 10-year absolute expiry, no sliding expiry, and the callback that writes it
        /// back to disk on removal.
        /// </summary>
        private void GetDictionary(ICache cache,string indexDirectory)
        {
            //check if the popular searches are already in cache
            dictionary = cache.GetItem(popularSearchCacheKey + indexDirectory) as List<AutoCompletePopularSearchHelper.QueryTally>;
            if (dictionary == null)
            {
                dictionary = new List<AutoCompletePopularSearchHelper.QueryTally>();
                LoadQueryTally(indexDirectory, dictionary);

                //set search list in cache with CacheItemRemoved callback
                cache.AddItem(popularSearchCacheKey + indexDirectory,
                    dictionary, null, DateTime.Now.AddYears(10), TimeSpan.Zero, CacheItemPriority.AboveNormal,
                    new CacheItemRemovedCallback(OnPopularSearchCacheExpire));
            }
        }

        /// <summary>
        /// Replaces the cached register for the index with the given list and attaches the same
        /// write-back callback.
        /// </summary>
        private void SetDictionary(ICache cache, string indexDirectory, List<AutoCompletePopularSearchHelper.QueryTally> dictionary)
        {
            cache.AddItem(popularSearchCacheKey + indexDirectory,
                dictionary, null, DateTime.Now.AddYears(10), TimeSpan.Zero, CacheItemPriority.AboveNormal,
                new CacheItemRemovedCallback(OnPopularSearchCacheExpire));
        }

        /// <summary>
        /// Refers to the cached list object itself, so changes made through this field are seen by
        /// every user of that cache entry.
        /// </summary>
        List<AutoCompletePopularSearchHelper.QueryTally> dictionary;
    }
}
