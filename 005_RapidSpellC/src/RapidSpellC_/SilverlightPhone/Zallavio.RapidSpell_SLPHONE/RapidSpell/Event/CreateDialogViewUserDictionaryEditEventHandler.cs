/*
 * Handler signature taking a sender and CreateDialogViewUserDictionaryEditEventArgs.
 */
namespace Zallavio.RapidSpell.Event
{
    public delegate void CreateDialogViewUserDictionaryEditEventHandler(object sender, CreateDialogViewUserDictionaryEditEventArgs e);
}
