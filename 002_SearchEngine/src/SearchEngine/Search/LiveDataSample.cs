using System.Runtime.Serialization;

namespace Zallavio.SearchEngine.Search
{
    /// <summary>
    /// A piece of live data, from a source outside the index, returned along with the results
    /// (SearchResult.LiveDataSamples).
    /// </summary>
    [DataContract]
    public class LiveDataSample
    {
    }
}
