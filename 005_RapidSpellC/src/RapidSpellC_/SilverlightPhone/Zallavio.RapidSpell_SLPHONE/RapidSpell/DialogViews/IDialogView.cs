namespace Zallavio.RapidSpell.DialogViews
{
    using System;

    /// <summary>
    /// Defines a contract for concrete views to implement, which determines how
    /// the spell checking window is rendered.  Classes which inherit from <see cref="DocumentSpellChecker"/>
    /// should implement both this interface and in the constructor do something like:
    /// <code>
    /// //..in constructor
    /// userInterfaceForm = new MyUserInterface();
    /// </code>
    /// </summary>
    public interface IDialogView
    {
        /// <summary>
        /// Called to register that an object is to be notified when a particular event
        /// occurs on the view.
        /// </summary>
        /// <param name="handler">The object to be notified of events.</param>
        void RegisterEvents(IDialogViewEventHandler handler);

        /// <summary>
        /// Call to unregister an object, which will no longer need to be notified of 
        /// view events.
        /// </summary>
        /// <param name="handler">The object no longer requiring notifications about events.</param>
        void UnregisterEvents(IDialogViewEventHandler handler);

        bool QueryTextBoxMultiline { get; set; }

        bool ShowOptionsButton { get; set; }

        bool ShowUndoButton { get; set; }

        System.Windows.Point Location { get; set; }

        bool Visible { get; set; }

        void Close();

        /// <summary>
        /// Returns whether the spell check has been disposed or not.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Disposes resources used by this instance of the spell checker. To ensure
        /// this is called, ensure that the base class <see cref="DocumentSpellChecker"/>
        /// is wrapped in a using(...){...} statement, or called manually within a
        /// finally block.
        /// </summary>
        void Dispose();

        void UIThreadInvoke(Delegate d);

        void UIThreadInvoke(Delegate d, object[] parameters);

        void Show();

        DialogResult ShowDialog();

        DialogResult ShowDialog(object owner);

        DialogResult ShowMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon);

        void SetQuery(string beforeSentence, string word, string afterSentence);

        string GetQueryCorrection();

        void SuggestionsListDeselect();

        bool SuggestionFinderCheckBoxChecked { get; set; }

        bool SuggestionsListEnabled { get; set; }

        bool SuggestionsLabelEnabled { get; set; }

        string Title { get; set; }

        string NotInDictionaryLabelText { get; set; } 

        string IgnoreButtonText { get; set; }

        string IgnoreAllButtonText { get; set; }

        string AddButtonText { get; set; }

        string SuggestionsLabelText { get; set; }

        string ChangeButtonText { get; set; }

        string ChangeAllButtonText { get; set; }

        string CancelButtonText { get; set; }

        string SuggestionFinderCheckBoxText { get; set; }

        string OptionsButtonText { get; set; }

        string UndoButtonText { get; set; }

        bool UndoButtonEnabled { get; set; }

        bool IgnoreAllButtonEnabled { get; set; }

        bool ChangeAllButtonEnabled { get; set; }

        bool AddButtonEnabled { get; set; }

        bool IgnoreButtonEnabled { get; set; }

        bool ChangeButtonEnabled { get; set; }

        bool SuggestionFinderCheckBoxEnabled { get; set; }

        bool AddButtonVisible { get; set; }

        void IgnoreButtonSelect();

        void SuggestionsListClear();

        string SuggestionsListSelectedItem { get; }

        object SuggestionsListItems { get; set; }
    }

    public interface IDialogViewOptions
    {
        System.Threading.ParameterizedThreadStart FinishDelegate { get; set; }

        string OptionsFormAdvancedSettingsText { get; set; }

        string OptionsFormAlwaysSuggestCorrectionsText { get; set; }

        string OptionsFormBasicSettingsText { get; set; }

        string OptionsFormCancelText { get; set; }
    
        string OptionsFormCheckAsYouTypeText { get; set; }

        string OptionsFormIgnoreImproperCaseText { get; set; }
    
        string OptionsFormIgnoreInternetAddressesText { get; set; }

        string OptionsFormIgnoreWordsInUppercaseText { get; set; }
    
        string OptionsFormIgnoreWordsWithNumbersText { get; set; }
    
        string OptionsFormOKText { get; set; }
    
        string OptionsFormRecheckTextText { get; set; }
    
        string OptionsFormSuggestFromMainDictionaryOnlyText { get; set; }
    
        string OptionsFormTitleText { get; set; }
     
        string OptionsFormUserDictionaryEditText { get; set; }

        Zallavio.RapidSpell.Options.UserOptions Options { get; set; }
    
        void Dispose();

        event System.EventHandler RecheckDocumentRequest;

        event System.EventHandler EditUserDictionary;

        DialogResult ShowDialog(object owner, bool showCheckAsYouTypeOption, bool showFindSuggestionsOption, bool showUserDictionaryButton);
    }

    public interface IDialogViewUserDictionaryEdit
    {
        System.Threading.ParameterizedThreadStart FinishDelegate { get; set; }

        string UserDictionaryFormAddText { get; set; }
        string UserDictionaryFormCancelText { get; set; }
        string UserDictionaryFormContentsText { get; set; }

        string UserDictionaryFormDeleteText { get; set; }

        string UserDictionaryFormDictionaryLabelText { get; set; }

        string UserDictionaryFormOKText { get; set; }
            
        string UserDictionaryFormTitleText { get; set; }

        string UserDictionaryFormWordLabelText { get; set; }

        event Zallavio.RapidSpell.Options.UserDictionaryEditEventHandler AddWord;
        event Zallavio.RapidSpell.Options.UserDictionaryEditEventHandler RemoveWord;

        void Dispose();

        DialogResult ShowDialog(object owner, ArrayList userDictionaryContents);
    }
}
