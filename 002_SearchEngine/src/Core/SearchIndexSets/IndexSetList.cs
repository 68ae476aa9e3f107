/*
 * Keeps the list of index slices for one Directory and persists it. Loading reads the slices file:
 * a revision int, then a count, then one int per slice used to construct each Slice. It also
 * checks whether the edition file begins with the evaluation marker. Write stores the revision,
 * the count and every slice, marking each one saved, then rewrites the edition file with a marker
 * chosen by the current license level. IncrementSliceCounter advances the counters between loads
 * and saves.
 */
using System;
using System.Collections;
using Zallavio.SearchEngine;

namespace Zallavio.SearchEngine.Index
{
    using Zallavio.SearchEngine.DataAccess;
    using System.Reflection;
    using Zallavio.SearchEngine.DA3.FS;

    internal class SliceCollection: ArrayList
    {
		#region Fields

		/// <summary>Name of the file the slice ids are saved in.</summary>
		internal const string FileName = "slices";

		/// <summary>
		///  Location the index set list is loaded from and saved to.
		///  [can be null for this object].
		/// </summary> 
        internal Directory Source;      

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
        public SliceCollection(Directory dataAccess, Configuration config)
        {
            _trialMarker = "Evaluation Index: ";
            _licensedMarker = "Registered Index: ";
            _isPrefixed = false;
            this.config = config;
            this.Source = dataAccess;
            // A null directory leaves the collection empty, with both counters at 0.
            if (dataAccess!=null)
            Load(dataAccess);            
        }

        #endregion  

		#region Methods

		/// <summary> 
		/// Gets the current revision number of the index set list.
		/// </summary> 
		internal int LastSliceNumber
        {
            // Equals the revision read from the file and grows with each IncrementSliceCounter
            // call, independent of Count.
            get { return _totalArraySize; }
        }
       
        
        private void Load(Directory location)
        {
            _storedRevision = 0;
            _totalArraySize = 0;
            if (location.FileExists(FileName))
            {
                int count;

                using (IndexInput _s = location.OpenInput(FileName))
                {
                    // Both counters start from the stored revision; a missing file leaves them at
                    // 0 and the list empty.
                    _storedRevision = _totalArraySize = _s.ReadInt();
                    count = _s.ReadInt();
                    for (int i = 0; i < count; i++)
                    {
                        Add(new Slice(location, config, _s.ReadInt(), true));
                    }
                }
            }
            
            if (location.FileExists("edition"))
            {
                using (IndexInput _s = location.OpenInput("edition"))
                {
                    string header = _s.ReadString();
                    // Only the evaluation marker sets the flag; the registered marker or a missing
                    // edition file leaves it false.
                    if (header.StartsWith(_trialMarker))
                    
                    _isPrefixed = true;
                    
                }
            }
        }

        /// <summary> 
        /// Saves the index set list and the licence marker to the source location. 
        /// </summary>
        internal void Write()
        {
            using (IndexOutput stream = Source.CreateOutput(FileName))
            {
                stream.WriteInt(_storedRevision);
                stream.WriteInt(Count);
                for (int i = 0; i < Count; i++)
                { 
                    (this[i] as Slice).WriteTo(stream);
                    (this[i] as Slice).MarkSaved();                    
                }
            }
            using (IndexOutput markerStream = Source.CreateOutput("edition"))
            {
                    if (LicenseLevel.Instance().Level == Zallavio.SearchEngine.LicenseType.Trial)                
                       markerStream.WriteString(_trialMarker + Assembly.GetExecutingAssembly().FullName + "\n" + LicenseLevel.Instance().Level.ToString() + "\n");
                    else
                       markerStream.WriteString(_licensedMarker + Assembly.GetExecutingAssembly().FullName + "\n" + LicenseLevel.Instance().Level.ToString() + "\n");
            }
        }

        internal int IncrementSliceCounter()
        {
            // Both counters rise together and the new value is returned, so with a revision of 4
            // the call returns 5.
            _storedRevision++;
            _totalArraySize++;
            return _totalArraySize;
        }
		#endregion
	}

}
