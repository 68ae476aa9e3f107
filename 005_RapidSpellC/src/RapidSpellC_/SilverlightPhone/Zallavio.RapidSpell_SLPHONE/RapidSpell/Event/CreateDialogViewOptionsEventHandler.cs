/*
 * Handler signature taking a sender and CreateDialogViewOptionsEventArgs.
 */
namespace Zallavio.RapidSpell.Event
{
    public delegate void CreateDialogViewOptionsEventHandler(object sender, CreateDialogViewOptionsEventArgs e);
}
