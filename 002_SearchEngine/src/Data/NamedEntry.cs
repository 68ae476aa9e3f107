/*
 * Pairs a text label with a ValueKind, both set once by the constructor.
 */
namespace Data {
    struct NamedEntry
    {
        internal string Label;
        internal ValueKind Kind;
        public NamedEntry(string label, ValueKind kind)
        {
            Label = label;
            Kind = kind;
        }
    }
}
