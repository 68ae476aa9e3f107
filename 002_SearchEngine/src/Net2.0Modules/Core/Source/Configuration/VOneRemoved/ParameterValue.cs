namespace Labels
{
    /// <summary>
    /// Pairs a number with a text label.
    /// </summary>
    internal struct NumberedLabel
    {
        internal int Number;
        internal string Label;

        public NumberedLabel(int number, string label)
        {
            this.Number = number;
            this.Label = label;
        }
    }
}
