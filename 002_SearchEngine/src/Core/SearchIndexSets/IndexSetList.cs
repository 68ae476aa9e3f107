using System;
using System.Collections;
using rLfQtQmkPLVjwgppBE5;
using hLrQ5D7WQJRBu1uX4ax;
using Zallavio.SearchEngine;

namespace SearchIndexSets
{
    using Zallavio.SearchEngine.DataAccess;
    using System.Reflection;
    using uM15ZmVYhwLEaRGmDZi;
    using bskgFXVhVOFuD6YS2oP;

    internal class IndexSetList: ArrayList
    {
		#region Fields

		/// <summary>
		///  Location the index set list is loaded from and saved to.
		///  [can be null for this object].
		/// </summary> 
        internal IndexLocation Source;      

		/// <summary> 
		/// Configuration passed to each loaded entry.
		/// </summary>
		private Configuration config;
        private string _trialMarker;
        private string _licensedMarker;
        private bool _isPrefixed;

        private int _storedRevision;
        private int _totalArraySize;
       

		#endregion

		#region Properties

		internal bool IsPrefixed()
		{
			return _isPrefixed;
		}
		#endregion

		#region Constructors
        public IndexSetList(IndexLocation dataAccess, Configuration config)
        {
            _trialMarker = StringTable.StringLookup.Get(unchecked(-86908903 - -948908982) ^ 862028321);
            _licensedMarker = StringTable.StringLookup.Get(-1444704922 ^ -1444733072);
            _isPrefixed = false;
            this.config = config;
            this.Source = dataAccess;
            if (dataAccess!=null)
            Load(dataAccess);            
        }

        #endregion  

		#region Methods

		/// <summary> 
		/// Gets the current revision number of the index set list.
		/// </summary> 
		internal int GetRevision()
        {
            return _totalArraySize;
        }
       
        
        private void Load(IndexLocation location)
        {
            _storedRevision = 0;
            _totalArraySize = 0;
            if (location.Exists(StringTable.StringLookup.Get(1102554265 ^ 1102565747)))
            {
                int count;

                using (IndexFileReader _s = location.OpenReader(StringTable.StringLookup.Get(-1480388985 ^ -1480361107)))
                {
                    _storedRevision = _totalArraySize = _s.ReadInt32();
                    count = _s.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        Add(new CatalogInfo(location, config, _s.ReadInt32(), true));
                    }
                }
            }
            
            if (location.Exists(StringTable.StringLookup.Get(919791143 ^ 919761945)))
            {
                using (IndexFileReader _s = location.OpenReader(StringTable.StringLookup.Get(-613141462 ^ -613112300)))
                {
                    string header = _s.ReadString(true);
                    if (header.StartsWith(_trialMarker))
                    
                    _isPrefixed = true;
                    
                }
            }
        }

        /// <summary> 
        /// Saves the index set list and the licence marker to the source location. 
        /// </summary>
        internal void Save()
        {
            using (IndexFileWriter stream = Source.OpenWriter(StringTable.StringLookup.Get(-906079175 ^ -906092077)))
            {
                stream.WriteInt32(_storedRevision);
                stream.WriteInt32(Count);
                for (int i = 0; i < Count; i++)
                { 
                    (this[i] as CatalogInfo).WriteTo(stream);
                    (this[i] as CatalogInfo).MarkSaved();                    
                }
            }
            using (IndexFileWriter markerStream = Source.OpenWriter(StringTable.StringLookup.Get(unchecked(-259549219 + 2105345233) ^ 1845759632)))
            {
                    if (LicenseLevel.Instance().Level == Zallavio.SearchEngine.LicenseType.Trial)                
                       markerStream.WriteString(_trialMarker + Assembly.GetExecutingAssembly().FullName + StringTable.StringLookup.Get(-1190762828 >> 1 ^ -595377616) + LicenseLevel.Instance().Level.ToString() + StringTable.StringLookup.Get(990768164 ^ 990747982), true);
                    else
                       markerStream.WriteString(_licensedMarker + Assembly.GetExecutingAssembly().FullName + StringTable.StringLookup.Get(-439110101 ^ -439105727) + LicenseLevel.Instance().Level.ToString() + StringTable.StringLookup.Get(-562401178 ^ -562429684), true);
            }
        }

        internal int NextRevision()
        {
            _storedRevision++;
            _totalArraySize++;
            return _totalArraySize;
        }
		#endregion
	}

}
