/*
 * Builds the name-value parameter maps for a search request: the full form sends the query, start
 * and num with a fixed cx value, while the basic form sends only the query and start, with the
 * query under the key 'query' rather than 'q'.
 */
using System.Collections.Generic;

namespace RequestParameters {
    internal class RequestParameterBuilder : ParameterProviderBase {
        protected override Dictionary<string, string> BuildFullParameters(string query,
            string start, string num) {
            var post = new Dictionary<string, string>();
            post["q"] = query;
            post["start"] = start;
            post["num"] = num;
            post["cx"] = "YOUR_SEARCH_ENGINE_ID";
            return post;
        }

        protected override Dictionary<string, string> BuildBasicParameters(string query, string start) {
            var post = new Dictionary<string, string>();
            post["query"] = query;
            post["start"] = start;
            return post;
        }
    }
}
