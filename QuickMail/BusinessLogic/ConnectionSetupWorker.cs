using System.Net.Mail;
using QuickMail.DataModels;
using QuickMail.Properties;

namespace QuickMail.BusinessLogic
{
    /// <summary>
    /// Guesses the connection settings from the domain of a mail address.
    /// </summary>
    static class ConnectionSetupWorker
    {
        /// <summary>
        /// Saves IMAP imap.&lt;domain&gt;:993 and SMTP smtp.&lt;domain&gt;:465, both over SSL, with the
        /// address as both user names; an invalid address changes nothing and returns false.
        /// </summary>
        public static bool DetectServer(string fullName, string email, string password)
        {
            if (!HelpWorker.IsValidMail(email)) return false;
            var domain = new MailAddress(email).Host;

            Settings.Default.FullName = fullName;

            Settings.Default.GetServerType = 0;
            Settings.Default.GetServer = "imap." + domain;
            Settings.Default.GetPort = 993;
            Settings.Default.GetUseSsl = true;
            Settings.Default.GetEmail = email;
            Settings.Default.GetPassword = CryptWorker.Encrypt(password);

            Settings.Default.SendServer = "smtp." + domain;
            Settings.Default.SendPort = 465;
            Settings.Default.SendCryptType = (int)CryptTypes.Ssl;
            Settings.Default.SendAutinfecationType = (int)AuthenticateTypes.Auto;
            Settings.Default.SendEmail = email;
            Settings.Default.SendPassword = CryptWorker.Encrypt(password);
            Settings.Default.Save();
            return true;
        }
    }
}
