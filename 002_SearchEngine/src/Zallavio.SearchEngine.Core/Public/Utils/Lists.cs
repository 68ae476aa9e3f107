using System;
using System.Collections.Generic;
using Zallavio.SearchEngine.DataAccess;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>A list of ints (document ids, category ids).</summary>
    public class IntList : System.Collections.ArrayList
    {
        public IntList()
            : base()
        {
        }

        public IntList(int size)
            : base(size)
        {
        }

        public IntList(int[] col) : base(col)
        {
        }

        public new int this[int index]
        {
            get
            {
                return ((Int32)base[index]);
            }
            set
            {
                if (index == base.Count)
                    base.Add(value);
                else
                    base[index] = value;
            }
        }

        public new IntList Clone()
        {
            IntList list = new IntList(Count);
            list.AddRange(this);
            return list;
        }
    }

    /// <summary>A list of strings (e.g. the words a search ignored).</summary>
    public class StringList : List<string>
    {
    }

    /// <summary>The security groups of a document.</summary>
    public class SecurityGroupRecordList : List<SecurityGroupRecord>
    {
        /// <summary>Adds a group; with unique, a group already in the list (same ID and name) is not added again.</summary>
        public void Add(SecurityGroupRecord record, bool unique)
        {
            if (!unique || !Contains(record))
                Add(record);
        }
    }
}
