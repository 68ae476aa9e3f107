namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// The method that will handle the <see cref="DocumentSpellChecker.UserQuery"/> event
    /// of a <see cref="DocumentSpellChecker"/> class.
    /// </summary>
    public delegate void UserQueryEventHandler(object s, UserQueryEventArgs e);
}
