// Stand-in for HigLabo's POP3 client: reads the mail drop through MailKit's Pop3Client.
using MailKit;
using MailKit.Security;
using HigLabo.Mime;

namespace HigLabo.Net.Pop3
{
    public class Pop3Client : MailClient
    {
        private readonly MailKit.Net.Pop3.Pop3Client _client = new MailKit.Net.Pop3.Pop3Client();

        public Pop3Client(string serverName) : base(serverName)
        {
        }

        public bool Ssl { get; set; }

        protected override IMailService Service
        {
            get { return _client; }
        }

        protected override SecureSocketOptions SecureOptions
        {
            get { return Ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None; }
        }

        public long GetTotalMessageCount()
        {
            return _client.Count;
        }

        /// <summary>
        /// index counts from 1.
        /// </summary>
        public MailMessage GetMessage(long index)
        {
            return new MailMessage(_client.GetMessage((int)index - 1));
        }

        public void Close()
        {
            _client.Disconnect(true);
        }
    }
}
