/*
 * Puts the current language's property window strings into the send settings control's subject,
 * recipient, file types and message labels and tooltips, once, after InitializeComponent creates
 * the named elements.
 */
using QuickMail.DataModels;

namespace QuickMail.View.Controls
{
    
    public partial class SendControl
    {
        public SendControl()
        {
            InitializeComponent();
            SetCurrentTranslate();
        }

        /// <summary>
        /// Sets the visible labels and the three input tooltips.
        /// </summary>
        private void SetCurrentTranslate()
        {
            SubjectTextBlock.Text = StaticFields.Lang.PropertyWindow.Subject;
            MailToTextBlock.Text = StaticFields.Lang.PropertyWindow.MailTo;
            MailToTextBox.ToolTip = StaticFields.Lang.PropertyWindow.MailToTt;
            FileTypesTextBlock.Text = StaticFields.Lang.PropertyWindow.FilesTypes;
            FilesTypesTextBox.ToolTip = StaticFields.Lang.PropertyWindow.FilesTypesTt;
            MessageTextBlock.Text = StaticFields.Lang.PropertyWindow.MessageText;
            MessageTextBox.ToolTip = StaticFields.Lang.PropertyWindow.MessageTextTt;
        }
    }
}
