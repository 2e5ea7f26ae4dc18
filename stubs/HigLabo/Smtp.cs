// Stand-in for HigLabo's SMTP client: sends a letter through MailKit's SmtpClient.
using System.Collections.Generic;
using System.Net;
using MailKit;
using MailKit.Security;
using MimeKit;

namespace HigLabo.Net.Smtp
{
    public enum SmtpEncryptedCommunication
    {
        None,
        SSL,
        TLS
    }

    public enum SmtpAuthenticateMode
    {
        Auto,
        Plain,
        Login,
        CramMD5,
        PopBeforeSmtp,
        None
    }

    /// <summary>
    /// A letter to send; AttachedFiles holds the paths of the files to attach.
    /// </summary>
    public class SmtpMessage
    {
        public string From { get; set; }
        public string FromName { get; set; }
        public List<string> To { get; } = new List<string>();
        public string Subject { get; set; }
        public string BodyText { get; set; }
        public List<string> AttachedFiles { get; } = new List<string>();

        internal MimeMessage ToMimeMessage()
        {
            var message = new MimeMessage { Subject = Subject ?? string.Empty };
            message.From.Add(new MailboxAddress(FromName ?? string.Empty, From));
            foreach (var address in To) message.To.Add(MailboxAddress.Parse(address));

            var body = new BodyBuilder { TextBody = BodyText ?? string.Empty };
            foreach (var file in AttachedFiles) body.Attachments.Add(file);
            message.Body = body.ToMessageBody();
            return message;
        }
    }

    public class SendMailResult
    {
        public SendMailResult(bool sendSuccessful, string state)
        {
            SendSuccessful = sendSuccessful;
            State = state;
        }

        public bool SendSuccessful { get; }

        /// <summary>
        /// The server's answer.
        /// </summary>
        public string State { get; }
    }

    public class SmtpClient : MailClient
    {
        private readonly MailKit.Net.Smtp.SmtpClient _client = new MailKit.Net.Smtp.SmtpClient();

        public SmtpClient(string serverName) : base(serverName)
        {
        }

        public SmtpEncryptedCommunication EncryptedCommunication { get; set; }
        public SmtpAuthenticateMode AuthenticateMode { get; set; }

        protected override IMailService Service
        {
            get { return _client; }
        }

        protected override SecureSocketOptions SecureOptions
        {
            get
            {
                switch (EncryptedCommunication)
                {
                    case SmtpEncryptedCommunication.SSL:
                        return SecureSocketOptions.SslOnConnect;
                    case SmtpEncryptedCommunication.TLS:
                        return SecureSocketOptions.StartTls;
                    default:
                        return SecureSocketOptions.None;
                }
            }
        }

        /// <summary>
        /// None and PopBeforeSmtp send without logging in; Auto takes a mechanism that the server
        /// offers, or none when it offers none; the others use that mechanism alone.
        /// </summary>
        protected override void Login()
        {
            var credential = new NetworkCredential(UserName, Password);
            switch (AuthenticateMode)
            {
                case SmtpAuthenticateMode.Auto:
                    if (_client.AuthenticationMechanisms.Count > 0) _client.Authenticate(credential);
                    break;
                case SmtpAuthenticateMode.Plain:
                    _client.Authenticate(new SaslMechanismPlain(credential));
                    break;
                case SmtpAuthenticateMode.Login:
                    _client.Authenticate(new SaslMechanismLogin(credential));
                    break;
                case SmtpAuthenticateMode.CramMD5:
                    _client.Authenticate(new SaslMechanismCramMd5(credential));
                    break;
            }
        }

        public SendMailResult SendMail(SmtpMessage message)
        {
            try
            {
                return new SendMailResult(true, _client.Send(message.ToMimeMessage()));
            }
            catch (MailKit.Net.Smtp.SmtpCommandException ex)
            {
                return new SendMailResult(false, (int)ex.StatusCode + " " + ex.Message);
            }
        }
    }
}
