/*
 * Sends mail through SMTP and polls a mailbox over POP3 or IMAP, building each client from
 * application settings and decrypting the stored password first. Polling detects new mail by
 * comparing current message counts with counts kept in instance fields from the previous call. As
 * a result, the first call of each check method only records a baseline and returns nothing, and
 * the same instance must be reused between calls. Each call opens, authenticates and disposes its
 * own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HigLabo.Mime;
using HigLabo.Net.Imap;
using HigLabo.Net.Pop3;
using HigLabo.Net.Smtp;
using QuickMail.DataModels;
using QuickMail.Properties;

namespace QuickMail.BusinessLogic
{
    public class MailsWorker
    {
        /// <summary>
        /// Returns true only when authentication and sending both succeed. An authentication
        /// failure returns false without logging, while a rejected send or any exception is logged
        /// and returns false.
        /// </summary>
        public bool SendMessage(SmtpMessage message)
        {
            try
            {
                using (var client = new SmtpClient(Settings.Default.SendServer)
                    {
                        AuthenticateMode = HelpWorker.GetAuthenticateMode(),
                        EncryptedCommunication = HelpWorker.GetCryptType(),
                        Port = Settings.Default.SendPort,
                        UserName = Settings.Default.SendEmail,
                        Password = CryptWorker.Decrypt(Settings.Default.SendPassword)
                    })
                {
                    if (!client.Authenticate())
                        return false;
                    var result = client.SendMail(message);
                    if (!result.SendSuccessful)
                    {
                        StaticFields.Logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, "Invalid send mail. State: " + result.State);
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                StaticFields.Logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Last POP3 message count seen; -1 means no baseline has been taken yet.
        /// </summary>
        private long _totalMailsCount = -1;
        /// <summary>
        /// Exceptions from the client are not caught here and reach the caller; an authentication
        /// failure yields an empty list.
        /// </summary>
        public IEnumerable<MailMessage> Pop3CheckNewMails()
        {
            using (var client = new Pop3Client(Settings.Default.GetServer)
                {
                    Port = Settings.Default.GetPort,
                    UserName = Settings.Default.GetEmail,
                    Password = CryptWorker.Decrypt(Settings.Default.GetPassword),
                    Ssl = Settings.Default.GetUseSsl
                })
            {
                var result = new List<MailMessage>();
                
                if (client.Authenticate())
                {
                    long allMailCount = client.GetTotalMessageCount();
                    // On the first call, or when the count did not grow (including when it shrank
                    // after deletions), this only resets the baseline to the current count and
                    // reports nothing.
                    if (_totalMailsCount < 0 || _totalMailsCount >= allMailCount)
                    {
                        _totalMailsCount = allMailCount;
                        client.Close();
                        return result;
                    }

                    // Messages are fetched by number, on the basis that new mail takes the highest
                    // numbers; with a baseline of 10 and 13 on the server, messages 11, 12 and 13
                    // are returned.
                    for (long i = _totalMailsCount + 1; i <= allMailCount; i++)
                    {
                        result.Add(client.GetMessage(i));
                    }
                    _totalMailsCount = allMailCount;

                    client.Close();
                }
                return result;
            }
        }

        /// <summary>
        /// Folders from the first IMAP check, each holding the mail count seen last; entries are
        /// matched to the server list by position, not by name.
        /// </summary>
        private readonly List<ImapFolder> _tempImapFolders = new List<ImapFolder>();
        public IEnumerable<MailMessage> ImapCheckNewMails()
        {
            var result = new List<MailMessage>();
            try
            {
                using (var client = new ImapClient(Settings.Default.GetServer)
                    {
                        Port = Settings.Default.GetPort,
                        UserName = Settings.Default.GetEmail,
                        Password = CryptWorker.Decrypt(Settings.Default.GetPassword),
                        Ssl = Settings.Default.GetUseSsl
                    })
                {
                    if (client.Authenticate())
                    {
                        var folders = client.GetAllFolders();
                        
                        // An empty cache means this is the first call: every folder is selected to
                        // read its count and cached, and nothing is returned.
                        if (!_tempImapFolders.Any())
                        {
                            foreach (ImapFolder folder in folders)
                            {
                                var selectedFolder = client.SelectFolder(folder.Name);
                                _tempImapFolders.Add(folder);
                                _tempImapFolders[_tempImapFolders.Count - 1].MailCount = selectedFolder.MailCount;
                            }
                            return result;
                        }

                        for (int i = 0; i < folders.Count; i++)
                        {
                            // Folders beyond the cached count, such as ones created after the
                            // first call, are never checked.
                            if (i >= _tempImapFolders.Count) break;
                            var selectedFolder = client.SelectFolder(folders[i].Name);
                            if (selectedFolder.MailCount > _tempImapFolders[i].MailCount)
                            {
                                // Fetches from the folder just selected; a cached count of 5 and a
                                // current count of 7 fetches messages 6 and 7.
                                for (int j = _tempImapFolders[i].MailCount + 1; j <= selectedFolder.MailCount; j++)
                                {
                                    result.Add(client.GetMessage(j));
                                }
                                _tempImapFolders[i].MailCount = selectedFolder.MailCount;
                            }
                            else
                            {
                                // A count that dropped also becomes the new baseline, so later
                                // mail is measured from the smaller number.
                                _tempImapFolders[i].MailCount = selectedFolder.MailCount;
                            }
                        }
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                
                StaticFields.Logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                // result is declared outside the try, so messages fetched before the failure are
                // still returned.
                return result;
            }
        }
    }
}
