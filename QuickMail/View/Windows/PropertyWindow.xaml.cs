/*
 * Edits a folder rule made of a directory path, a title and an action (none, send or receive).
 * Choosing send or receive swaps a reusable SendControl or ReceiveControl into ActionPresenter.
 * The combo box index and the RuleAction value are cast to each other, so the item order has to
 * follow the enum values. Load copies an existing RuleVm into the controls, and CheckingFields
 * marks every invalid field in red. Save copies the controls back into CurrentRuleVm, creating one
 * for a new rule, and Apply runs validation, then Save, then closes with a true DialogResult.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using static QuickMail.DataModels.StaticFields;
using QuickMail.View.Controls;
using QuickMail.ViewModels;
using DbWorker.DataModels;
using Action = DbWorker.DataModels.RuleAction;

namespace QuickMail.View.Windows
{
    /// <summary>
    ///    Logic rules window
    /// </summary>
    public partial class PropertyWindow
    {
        /// <summary>
        /// These controls are created once and kept for the life of the window, so text typed under
        /// one action survives switching to another action and back.
        /// </summary>
        private readonly SendControl _sendControl = new SendControl();
        private readonly ReceiveControl _receiveControl = new ReceiveControl();

        /// <summary> Constructor for New Rule </summary>
        public PropertyWindow()
        {
            InitializeComponent();
            SetCurrentTranslate();
            // Selects the first action item before any rule is loaded; Load then overrides the
            // selection for an existing rule.
            ActionComboBox.SelectedIndex = 0;
            BrowseButton.Focus();
            AddChildrensCheckBox.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary> Constructor for existing Rule </summary>
        public PropertyWindow(RuleVm ruleVm)
        {
            InitializeComponent();
            SetCurrentTranslate();
            ActionComboBox.SelectedIndex = 0;
            BrowseButton.Focus();
            // Load ignores null, so passing null behaves like a new rule, except that the check
            // box is not made visible.
            Load(ruleVm);
        }

        private void SetCurrentTranslate()
        {
            Title = Lang.PropertyWindow.Title;

            PathTextBlock.Text = Lang.PropertyWindow.Path;
            BrowseButton.Content = Lang.PropertyWindow.Browse;

            RuleNameTextBlock.Text = Lang.PropertyWindow.RuleName;

            ActionTextBlock.Text = Lang.PropertyWindow.Action;
            NoneItem.Content = Lang.PropertyWindow.NoneAction;
            SendItem.Content = Lang.PropertyWindow.SendAction;
            ReceiveItem.Content = Lang.PropertyWindow.ReceiveAction;

            AddChildrensCheckBox.Content = Lang.PropertyWindow.AddChildrens;

            ApplyButton.Content = Lang.PropertyWindow.Apply;
            CancelButton.Content = Lang.PropertyWindow.Cancel;
        }

        /// <summary>
        /// Stays null for a new rule until Save creates it; for an existing rule it is the instance
        /// passed to the constructor, which Save changes in place.
        /// </summary>
        public RuleVm CurrentRuleVm;

        private void Load(RuleVm ruleVm)
        {
            if (ruleVm == null) return;
            CurrentRuleVm = ruleVm;
            PathTextBox.Text = ruleVm.DirectoryPath;
            TitleTextBox.Text = ruleVm.Title;
            // The enum value is used directly as the item index, so each action selects the item
            // at its own numeric value.
            ActionComboBox.SelectedIndex = (int) ruleVm.Action;

            // The fields of both controls are filled here, even though only one of them can be
            // shown.
            switch (ruleVm.Action)
            {
                case Action.Send:
                    _sendControl.MailToTextBox.Text = ruleVm.Addresses;
                    _sendControl.SubjectTextBox.Text = ruleVm.Subject;
                    _sendControl.FilesTypesTextBox.Text = ruleVm.FilesTypes;
                    _sendControl.MessageTextBox.Text = ruleVm.MessageText;
                    break;

                case Action.Receive:
                    _receiveControl.MailFromTextBox.Text = ruleVm.Addresses;
                    // ReplaceFile values map to ReplacementComboBox indices in the same way.
                    _receiveControl.ReplacementComboBox.SelectedIndex = (int)ruleVm.Replace;
                    _receiveControl.FilesTypesTextBox.Text = ruleVm.FilesTypes;
                    _receiveControl.SaveMessageCheckBox.IsChecked = ruleVm.SaveMessage;
                    break;
            }
        }

        private void Save()
        {
            if (CurrentRuleVm == null) CurrentRuleVm = new RuleVm();

            // For Directory
            CurrentRuleVm.Title = TitleTextBox.Text.Trim();
            CurrentRuleVm.DirectoryPath = PathTextBox.Text.Trim();
            // The selected index becomes the stored action. The blocks below pick their fields by
            // the control that ActionPresenter shows, so with no control shown, an existing rule
            // keeps its earlier Subject, Addresses and file type values.
            CurrentRuleVm.Action = (Action)ActionComboBox.SelectedIndex;

            // For Action
            if (Equals(ActionPresenter.Content, _sendControl))
            {
                CurrentRuleVm.Subject = _sendControl.SubjectTextBox.Text.Trim();
                CurrentRuleVm.Addresses = _sendControl.MailToTextBox.Text.Trim();
                // Both the raw text and its split list are stored, and both come from the same
                // trimmed input.
                CurrentRuleVm.AddressList = HelpWorker.DivideWords(_sendControl.MailToTextBox.Text.Trim());
                CurrentRuleVm.FilesTypes = _sendControl.FilesTypesTextBox.Text.Trim();
                CurrentRuleVm.FilesTypeList = HelpWorker.DivideWords(_sendControl.FilesTypesTextBox.Text.Trim());
                CurrentRuleVm.MessageText = _sendControl.MessageTextBox.Text.Trim();
            }

            if (Equals(ActionPresenter.Content, _receiveControl))
            {
                CurrentRuleVm.Addresses = _receiveControl.MailFromTextBox.Text.Trim();
                CurrentRuleVm.AddressList = HelpWorker.DivideWords(_receiveControl.MailFromTextBox.Text.Trim());
                CurrentRuleVm.FilesTypes = _receiveControl.FilesTypesTextBox.Text.Trim();
                CurrentRuleVm.FilesTypeList = HelpWorker.DivideWords(_receiveControl.FilesTypesTextBox.Text.Trim());
                // An index-to-enum cast, the reverse of the one in Load.
                CurrentRuleVm.Replace =  (ReplaceFile)_receiveControl.ReplacementComboBox.SelectedIndex;
                // An indeterminate state counts as unchecked.
                CurrentRuleVm.SaveMessage = _receiveControl.SaveMessageCheckBox.IsChecked.GetValueOrDefault();
            }
        }


        private bool CheckingFields()
        {
            // Every field that can be highlighted is reset first, including fields of the control
            // not shown, so red left over from an earlier attempt is cleared.
            PathTextBox.Background =
                TitleTextBox.Background =
                _receiveControl.MailFromTextBox.Background =
                _sendControl.MailToTextBox.Background =
                _sendControl.SubjectTextBox.Background =
                    StaticFields.NormalColorBrush;

            // All checks run even after a failure, so every bad field gets marked. Focus ends on
            // the last failing field; for example, a bad path and an empty subject leave focus on
            // the subject.
            var navigate = true;

            // The path must name an existing directory; being non-empty is not enough.
            if (string.IsNullOrEmpty(PathTextBox.Text.Trim()) || (!Directory.Exists(PathTextBox.Text.Trim())))
            {
                PathTextBox.Background = StaticFields.ErrorColorBrush;
                PathTextBox.Focus();
                navigate = false;
            }

            if (string.IsNullOrEmpty(TitleTextBox.Text.Trim()))
            {
                TitleTextBox.Background = StaticFields.ErrorColorBrush;
                TitleTextBox.Focus();
                navigate = false;
            }


            if (Equals(ActionPresenter.Content, _sendControl))
            {
                if (string.IsNullOrEmpty(_sendControl.MailToTextBox.Text.Trim()))
                {
                    _sendControl.MailToTextBox.Background = StaticFields.ErrorColorBrush;
                    _sendControl.MailToTextBox.Focus();
                    navigate = false;
                }

                // Each part produced by DivideWords must pass IsValidMail; an empty box has
                // already been flagged by the check above.
                if (HelpWorker.DivideWords(_sendControl.MailToTextBox.Text.Trim()).Any(tempAddress => !HelpWorker.IsValidMail(tempAddress)))
                {
                    _sendControl.MailToTextBox.Background = StaticFields.ErrorColorBrush;
                    _sendControl.MailToTextBox.Focus();
                    navigate = false;
                }

                if (string.IsNullOrEmpty(_sendControl.SubjectTextBox.Text.Trim()))
                {
                    _sendControl.SubjectTextBox.Background = StaticFields.ErrorColorBrush;
                    _sendControl.SubjectTextBox.Focus();
                    navigate = false;
                }
            }

            // Receive has no subject field, so only the sender addresses are checked.
            if (Equals(ActionPresenter.Content, _receiveControl))
            {
                if (string.IsNullOrEmpty(_receiveControl.MailFromTextBox.Text.Trim()))
                {
                    _receiveControl.MailFromTextBox.Background = StaticFields.ErrorColorBrush;
                    _receiveControl.MailFromTextBox.Focus();
                    navigate = false;
                }

                if (HelpWorker.DivideWords(_receiveControl.MailFromTextBox.Text.Trim()).Any(tempAddress => !HelpWorker.IsValidMail(tempAddress)))
                {
                    _receiveControl.MailFromTextBox.Background = StaticFields.ErrorColorBrush;
                    _receiveControl.MailFromTextBox.Focus();
                    navigate = false;
                }
            }

            return navigate;
        }

        private void BrowseFolder_OnClick(object sender, RoutedEventArgs e)
        {
            // A WinForms folder dialog, disposed by the using block once it closes.
            using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    PathTextBox.Text = folderDialog.SelectedPath;

                    // The folder's last name becomes the title only when no title has been
                    // entered. For example, C:\Docs\Reports gives Reports, while a drive root such
                    // as C:\ gives an empty string.
                    if (string.IsNullOrEmpty(TitleTextBox.Text.Trim()))
                    {
                        TitleTextBox.Text = Path.GetFileName(folderDialog.SelectedPath);
                    }

                    TitleTextBox.Focus();
                }
            }
        }

        private void ActionComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index that matches no case leaves ActionPresenter as it was.
            switch (ActionComboBox.SelectedIndex)
            {
                case (int)Action.None:
                    // Clearing the presenter is what makes CheckingFields and Save skip all the
                    // action fields.
                    ActionPresenter.Content = null;
                    break;

                case (int)Action.Send:
                    ActionPresenter.Content = _sendControl;
                    break;

                case (int)Action.Receive:
                    ActionPresenter.Content = _receiveControl;
                    break;
            }
        }

        private void Apply_OnClick(object sender, RoutedEventArgs e)
        {
            // Nothing is written to CurrentRuleVm unless validation passes.
            if (!CheckingFields()) return;
            Save();
            DialogResult = true;
        }
    }
}
