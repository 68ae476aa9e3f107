/*
 * Plain data carriers that the Ajax host fills and returns: a string with a numeric id, a single
 * string, and a list of suggestion pairs. Each one also has an Exception text slot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zallavio.SearchEngine.Web.AjaxService
{
    /// <summary>
    /// Used for both category lists. Id holds the record ID cast to int.
    /// </summary>
    public class StringAndIDWrapper
    {
        private string _value;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        private int _id;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _exception;

        public string Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }
    }

    public class StringWrapper
    {
        private string _value;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
        private string _exception;

        public string Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }
    }

    /// <summary>
    /// Under DataContractSerializer only the members marked DataMember are serialized; both
    /// properties here are marked.
    /// </summary>
    [DataContract]
    public class SuggestionPairListWrapper
    {
        private List<SuggestionResultPair> _items;

        [DataMember]
        public List<SuggestionResultPair> Items
        {
            get { return _items; }
            set { _items = value; }
        }
        private string _exception;

        [DataMember] 
        public string Exception
        {
            get { return _exception; }
            set { _exception = value; }
        }
    }
}
