// Stand-in for HigLabo's IMAP client: lists, opens and reads folders through MailKit's ImapClient.
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Security;
using HigLabo.Mime;

namespace HigLabo.Net.Imap
{
    public class ImapFolder
    {
        /// <summary>
        /// The folder's full name, as SelectFolder takes it.
        /// </summary>
        public string Name { get; set; }

        public int MailCount { get; set; }
    }

    public class ImapClient : MailClient
    {
        private readonly MailKit.Net.Imap.ImapClient _client = new MailKit.Net.Imap.ImapClient();
        private IMailFolder _selectedFolder;

        public ImapClient(string serverName) : base(serverName)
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

        /// <summary>
        /// Every folder of the account that can be opened, the inbox first.
        /// </summary>
        public List<ImapFolder> GetAllFolders()
        {
            var folders = _client.GetFolders(_client.PersonalNamespaces[0])
                                 .Where(f => (f.Attributes & (FolderAttributes.NoSelect | FolderAttributes.NonExistent)) == 0)
                                 .Select(f => f.FullName)
                                 .Where(name => name != _client.Inbox.FullName);
            return new[] { _client.Inbox.FullName }.Concat(folders).Select(name => new ImapFolder { Name = name }).ToList();
        }

        public ImapFolder SelectFolder(string name)
        {
            _selectedFolder = _client.GetFolder(name);
            _selectedFolder.Open(FolderAccess.ReadOnly);
            return new ImapFolder { Name = name, MailCount = _selectedFolder.Count };
        }

        /// <summary>
        /// Reads from the folder selected last; index counts from 1.
        /// </summary>
        public MailMessage GetMessage(int index)
        {
            return new MailMessage(_selectedFolder.GetMessage(index - 1));
        }
    }
}
