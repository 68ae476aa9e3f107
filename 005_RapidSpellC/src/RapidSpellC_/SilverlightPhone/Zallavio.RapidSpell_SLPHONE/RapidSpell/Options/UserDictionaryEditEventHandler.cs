/*
 * Handler type for IDialogViewUserDictionaryEdit's AddWord and RemoveWord events, taking
 * UserDictionaryEditEventArgs.
 */
namespace Zallavio.RapidSpell.Options
{
    public delegate void UserDictionaryEditEventHandler(object s, UserDictionaryEditEventArgs e);
}
