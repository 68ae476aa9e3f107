namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// The method that will handle the <see cref="DocumentSpellChecker.CreateDocumentSpellChecker "/> event
    /// of a <see cref="DocumentSpellChecker"/> class.
    /// </summary>
    public delegate void CreateDialogViewEventHandler(object sender, CreateDialogViewEventArgs e);
}
