namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// The method that will handle the <see cref="DocumentSpellChecker.SpellCheckStarted"/>,
    /// <see cref="DocumentSpellChecker.SpellCheckComplete"/>, and <see cref="DocumentSpellChecker.SpellCheckEnded"/> events of a <see cref="DocumentSpellChecker"/>
    /// class.
    /// </summary>
    public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);
}
