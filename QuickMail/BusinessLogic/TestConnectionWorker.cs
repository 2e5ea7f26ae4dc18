using System;
using HigLabo.Net.Imap;
using HigLabo.Net.Pop3;
using HigLabo.Net.Smtp;
using QuickMail.DataModels;

namespace QuickMail.BusinessLogic
{
    /// <summary>
    /// Logs in with a configured client; any failure is logged and answers false.
    /// </summary>
    public static class TestConnectionWorker
    {
        public static bool ImapTestConnection(ImapClient client)
        {
            // The method name is passed explicitly so the log names the protocol tested rather
            // than the shared helper.
            return TestConnection(client.Authenticate, "ImapTestConnection");
        }

        public static bool Pop3TestConnection(Pop3Client client)
        {
            return TestConnection(client.Authenticate, "Pop3TestConnection");
        }

        public static bool SmtpTestConnection(SmtpClient client)
        {
            return TestConnection(client.Authenticate, "SmtpTestConnection");
        }

        /// <summary>
        /// Authenticate is called once. A refusal and an exception both give false, but they log
        /// different messages.
        /// </summary>
        private static bool TestConnection(Func<bool> authenticate, string methodName)
        {
            try
            {
                if (authenticate()) return true;
                StaticFields.Logger.Error(" -- {0}.{1} -- {2}", typeof(TestConnectionWorker).FullName, methodName, "The server refused the login.");
                return false;
            }
            catch (Exception ex)
            {
                StaticFields.Logger.Error(" -- {0}.{1} -- {2}", typeof(TestConnectionWorker).FullName, methodName, ex.Message);
                return false;
            }
        }
    }
}
