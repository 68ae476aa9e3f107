/*
 * Declares EventArgs subclasses, one per spell-check event kind, that add no data of their own.
 */
namespace Zallavio.RapidSpell.Event
{
    using System;

    public class UserQueryEventArgs : EventArgs
    {
    }

    public class CreateDialogViewEventArgs : EventArgs
    {
    }

    public class CreateDialogViewOptionsEventArgs : EventArgs
    {
    }

    public class CreateDialogViewUserDictionaryEditEventArgs : EventArgs
    {
    }

    public class CreateUserInterfaceFormPresenterEventArgs : EventArgs
    {
    }

    public class SpellCheckEventArgs : EventArgs
    {
    }
}
