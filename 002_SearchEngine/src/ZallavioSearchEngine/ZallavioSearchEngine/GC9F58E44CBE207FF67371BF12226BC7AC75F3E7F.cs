/*
 * A list of LiveDataSample marked as a data contract, created empty or with a starting capacity.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zallavio.SearchEngine.Search {
    [DataContract]
    public class LiveDataCollection:List< LiveDataSample> {
        private LiveDataCollection()
      {
      }
        public LiveDataCollection(int capacity):base(capacity)
      {
      }
    }
}
