/*
 * Asks for an email and password when setting up a connection. LoadSettings fills both from saved
 * settings, decrypting the password, and CheckingFields checks the email before it is used.
 */
using System.Windows.Controls;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.Properties;

namespace QuickMail.View.Controls
{
    
    public partial class StandartConnectSettings
    {
        public StandartConnectSettings()
        {
            InitializeComponent();
            SetCurrentTranslate();
        }

        private void SetCurrentTranslate()
        {
            EmailTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Email;
            EmailTextBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.EmailTt;
            PasswordTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Password;
            PasswordTextBlock.ToolTip = StaticFields.Lang.ConnectSettingsWindow.PasswordTt;
        }

        /// <summary>
        /// Assumes the saved password is in the encrypted form CryptWorker.Decrypt expects.
        /// </summary>
        public void LoadSettings()
        {
            EmailTextBox.Text = Settings.Default.GetEmail;
            UserPasswordBox.Password = CryptWorker.Decrypt(Settings.Default.GetPassword);
        }

        public bool CheckingFields()
        {
            // Resets the colour first, so an earlier error mark clears once the address is fixed.
            EmailTextBox.Background = StaticFields.NormalColorBrush;
            bool isSuccess = true;
            // The text is trimmed; for example, "   " trims to empty and fails, and the password
            // is not checked.
            if (string.IsNullOrEmpty(EmailTextBox.Text.Trim()) ||
                !HelpWorker.IsValidMail(EmailTextBox.Text.Trim()))
            {
                EmailTextBox.Background = StaticFields.ErrorColorBrush;
                isSuccess = false;
            }
            return isSuccess;
        }
    }
}
