using System.ComponentModel;

namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    /// <summary>
    /// A BindingList whose ItemDeleted notice carries the removed item (ListChangedEventArgsItemDeleted), so a
    /// listener can tell which record to delete.
    /// </summary>
    internal class CustomBindingList<T> : BindingList<T>
    {
        protected override void RemoveItem(int index)
        {
            T item = this[index];
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                base.RemoveItem(index);
            }
            finally
            {
                RaiseListChangedEvents = raise;
            }
            if (raise)
                OnListChanged(new ListChangedEventArgsItemDeleted<T>(item, index));
        }
    }

    /// <summary>ItemDeleted notice of a CustomBindingList, with the item that was removed.</summary>
    public class ListChangedEventArgsItemDeleted<T> : ListChangedEventArgs
    {
        public ListChangedEventArgsItemDeleted(T item, int index)
            : base(ListChangedType.ItemDeleted, index)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }

    /// <summary>A property change that a listener may refuse by setting Cancelled; the sender then restores the old value.</summary>
    public class CancellablePropertyChangedEventArgs : PropertyChangedEventArgs
    {
        public CancellablePropertyChangedEventArgs(string propertyName)
            : base(propertyName)
        {
        }

        public bool Cancelled { get; set; }
    }
}
