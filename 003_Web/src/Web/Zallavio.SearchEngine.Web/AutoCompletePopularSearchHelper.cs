using Zallavio.SearchEngine;
using Zallavio.SearchEngine.Index;
using Zallavio.SearchEngine.Web.AjaxService;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace Zallavio.SearchEngine.Web
{
    /// <summary>
    /// Utility class for retrieving the most popluar searches for use in search query autocomplete.
    /// </summary>
    public class AutoCompletePopularSearchHelper
    {
        private PopularAutoCompleteRegister popRegister;
        private ICache cache;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cache">Cachable object.</param>
        /// <param name="indexDirectory">Index Dir</param>
        /// <param name="config">For fetching web.config app settings. Pass null if not using web.config etc.</param>
        /// <param name="hostingEnvironment">Hosting Environment, pass null if not Asp.Net.</param>
        public AutoCompletePopularSearchHelper(ICache cache, string indexDirectory, Microsoft.Extensions.Configuration.IConfiguration config, IHostingEnvironment hostingEnvironment)
        {
            this.cache = cache;           
            
            if (Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory", config) != null && Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory", config).Length > 0)
                indexDirectory = Utils.AppSetting("Zallavio-SearchEngine-IndexDirectory", config);
            else
            {
                if (indexDirectory == null || indexDirectory.Length == 0)
                {
                    throw new Exception("Please set the IndexDirectory property or add a key/value pair in the web.config for Zallavio-SearchEngine-IndexDirectory.");
                }

                SearchServiceCore.CheckIndexDirectoryWhiteList(indexDirectory, config, hostingEnvironment);
            }

            popRegister = new PopularAutoCompleteRegister(cache, indexDirectory);
        }

        internal void ProcessSynchRequest(Microsoft.AspNetCore.Http.HttpContext ctx, string indexDirectory)
        {
            popRegister.ProcessSynchRequest(ctx, indexDirectory, cache);
        }

        internal void FillQueries (ArrayList queries,string query, byte numberOfSuggestionQueriesToFind)
        {
            popRegister.FillQueries(queries, query, numberOfSuggestionQueriesToFind);
        }

        /// <summary>
        /// Represents an associated query for auto completion with its previously tall number of times
        /// that the query has been requested.
        /// </summary>
        public class QueryTally
        {
            private string query;
            private int tally; //how many times has this query been requested previously
            private int tallyDelta;

            /// <summary>
            /// Constructor
            /// </summary>
            public QueryTally()
            {
            }
            /// <summary>
            /// Constructior.
            /// </summary>
            /// <param name="formattedString">tab delimited string query, tab, tally for this query.</param>
            public QueryTally(string formattedString)
            {
                int lastTab = formattedString.LastIndexOf('\t');
                if (lastTab >= 0)
                {
                    query = formattedString.Substring(0, lastTab);
                    tally = Convert.ToInt32(formattedString.Substring(lastTab + 1));
                }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="_query">query to store</param>
            /// <param name="_tally">Times that the query has been requested</param>
            public QueryTally(string _query, int _tally)
            {
                this.query = _query;
                this.tally = _tally;
                this.tallyDelta = tally;
            }

            /// <summary>
            /// Query to store
            /// </summary>
            public string Query
            {
                get { return query; }
                private set { query = value; }
            }

            /// <summary>
            /// Times that this query has been requested
            /// </summary>
            public int Tally
            {
                get { return tally; }
                private set { tally = value; }
            }

            /// <summary>
            /// Adds the number of requests to the tally for this query.
            /// </summary>
            /// <param name="amount">number of requests yto add</param>
            /// <param name="incrementTallyDelta">Whether to also add amount to delta (usually should be true)</param>
            public void IncTally(int amount, bool incrementTallyDelta)
            {
                tally += amount;
                if (incrementTallyDelta)
                    tallyDelta += amount;
            }

            /// <summary>
            /// Tally Delta represents how many requests this pair has recieved since it was last saved to file.
            /// Tally Delta can be used to reduce the amount of reading/writing from file that occurs on the querytally buffer.
            /// </summary>
            public int TallyDelta
            {
                get { return tallyDelta; }
            }


            /// <summary>
            /// Outputs query, tab, tally for use by synchronous, delta, and initialisation requests.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return Query + "\t" + Tally;
            }

            /// <summary>
            /// Outputs query, tab, delta for use by synchronous requests.
            /// </summary>
            /// <returns>Formatted query tally delta.</returns>
            internal string DeltaString()
            {
                return Query + "\t" + TallyDelta;
            }

            /// <summary>
            /// Sets the TallyDelta to 0
            /// </summary>
            internal void ResetTallyDelta()
            {
                tallyDelta = 0;
            }

            /// <summary>
            /// Decreases the tally by about half, and resets the TallyDelta to 0
            /// </summary>
            internal void CrunchTally()
            {
                tally /= 2;
                ResetTallyDelta();
            }

            /// <summary>
            /// Merges tally from newQuery into tally of this, making sure that the tallydelta
            /// is also incremented (providing incrementTallyDelta is true - the normal case)
            /// </summary>
            /// <param name="newQuery">The query to merge with.</param>
            /// <param name="incrementTallyDelta">Whether to add newQuery's tally to TallyDelta.</param>
            /// <param name="useHighestTally">Whether to effectively just keep the single greatest tally</param>
            internal void Merge(QueryTally newQuery, bool incrementTallyDelta, bool useHighestTally)
            {
                if (!useHighestTally)
                    IncTally(newQuery.Tally, incrementTallyDelta);
                else
                {
                    if (newQuery.Tally > Tally)
                        tally = newQuery.Tally;
                }
            }

            /// <summary>
            /// Comparison by query
            /// </summary>
            internal static Comparison<QueryTally> QueryComparison = delegate (QueryTally a, QueryTally b)
            {
                return a.query.CompareTo(b.query);
            };

            /// <summary>
            /// Comparison by tally.
            /// </summary>
            internal static Comparison<QueryTally> TallyComparison = delegate (QueryTally a, QueryTally b)
            {
                return b.tally.CompareTo(a.tally);
            };

            /// <summary>
            /// Comparer by query
            /// </summary>
            internal static IComparer<QueryTally> QueryComparer = new PairQueryComparer();
        }

        internal class PairQueryComparer : IComparer<QueryTally>
        {
            /// <summary>
            /// Compare two queries.
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public int Compare(QueryTally x, QueryTally y)
            {
                return x.Query.CompareTo(y.Query);
            }
        }
    }
}
