/*
 * Defines the callbacks a dialog view makes to the object passed to IDialogView.RegisterEvents,
 * until UnregisterEvents removes it. Each member takes a sender and event arguments and covers one
 * view action: loading, closing, a button click, a query text box change or a suggestion list
 * change.
 */
namespace Zallavio.RapidSpell.DialogViews
{
    using System;
    using System.ComponentModel;

    public interface IDialogViewEventHandler
    {
        void DialogView_QueryTextBoxEnter(object sender, System.EventArgs e);
        void DialogView_UserNeedsSuggestionsChanged(object sender, System.EventArgs e);
        void DialogView_Load(object sender, System.EventArgs e);
        void DialogView_IgnoreButtonClick(object sender, System.EventArgs e);
        void DialogView_IgnoreAllButtonClick(object sender, System.EventArgs e);
        void DialogView_AddButtonClick(object sender, System.EventArgs e);

        void DialogView_ChangeButtonClick(object sender, System.EventArgs e);

        void DialogView_ChangeAllButtonClick(object sender, System.EventArgs e);

        void DialogView_CancelButtonClick(object sender, System.EventArgs e);

        void DialogView_QueryTextBoxTextChanged(object sender, System.EventArgs e);
        void DialogView_SuggestionsListDoubleClick(object sender, System.EventArgs e);

        /// <summary>
        /// Because the arguments are CancelEventArgs, the handler can set Cancel to stop the view
        /// from closing.
        /// </summary>
        void DialogView_Closing(object sender, CancelEventArgs e);

        void DialogView_OptionsButtonClick(object sender, EventArgs e);

        void DialogView_UndoButtonClick(object sender, EventArgs e);
    }
}
