/*
 * Handler signature taking s and CreateUserInterfaceFormPresenterEventArgs.
 */
namespace Zallavio.RapidSpell.Event
{
    public delegate void CreateUserInterfaceFormPresenterEventHandler(object s, CreateUserInterfaceFormPresenterEventArgs e);
}
