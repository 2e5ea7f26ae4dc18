/*
 * Fills the receive settings control's labels, tooltips, replacement choices (rename, replace,
 * skip) and save-message checkbox with text from the current language's property window strings.
 * It runs once, right after InitializeComponent creates the named elements. Any later language
 * change needs a new instance to show up here.
 */
using System.Windows.Controls;
using QuickMail.DataModels;

namespace QuickMail.View.Controls
{
    public partial class ReceiveControl
    {
        public ReceiveControl()
        {
            InitializeComponent();
            SetCurrentTranslate();
        }

        /// <summary>
        /// Only text and tooltips are set here; field values are left to the control's other code.
        /// </summary>
        private void SetCurrentTranslate()
        {
            MailFromTextBlock.Text = StaticFields.Lang.PropertyWindow.MailFrom;
            MailFromTextBox.ToolTip = StaticFields.Lang.PropertyWindow.MailFromTt;
            FilesTypesTextBlock.Text = StaticFields.Lang.PropertyWindow.FilesTypes;
            FilesTypesTextBox.ToolTip = StaticFields.Lang.PropertyWindow.FilesTypesTt;
            ReplacementTextBlock.Text = StaticFields.Lang.PropertyWindow.Replacement;
            RenameItem.Content = StaticFields.Lang.PropertyWindow.Rename;
            ReplaceItem.Content = StaticFields.Lang.PropertyWindow.Replace;
            SkipItem.Content = StaticFields.Lang.PropertyWindow.Skip;
            TextMessageTextBlock.Text = StaticFields.Lang.PropertyWindow.MessageText;
            SaveMessageCheckBox.Content = StaticFields.Lang.PropertyWindow.SaveMessage;
        }
    }
}
