// Stand-in for the HigLabo mail library, which no package registry serves. It keeps the members
// that QuickMail calls and hands the real work to MailKit: this base connects a MailKit client to
// the server and logs in.
using System;
using MailKit;
using MailKit.Security;

namespace HigLabo.Net
{
    public abstract class MailClient : IDisposable
    {
        private readonly string _serverName;

        protected MailClient(string serverName)
        {
            _serverName = serverName;
        }

        public int Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        protected abstract IMailService Service { get; }
        protected abstract SecureSocketOptions SecureOptions { get; }

        /// <summary>
        /// Connects and logs in; false when the server refuses the login. A server that can't be
        /// reached throws.
        /// </summary>
        public bool Authenticate()
        {
            Service.Connect(_serverName, Port, SecureOptions);
            try
            {
                Login();
                return true;
            }
            catch (AuthenticationException)
            {
                return false;
            }
        }

        protected virtual void Login()
        {
            Service.Authenticate(UserName, Password);
        }

        public void Dispose()
        {
            Service.Dispose();
        }
    }
}
