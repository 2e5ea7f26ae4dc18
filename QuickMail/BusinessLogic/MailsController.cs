using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DbWorker.AccessModels;
using DbWorker.DataModels;
using HigLabo.Mime;
using HigLabo.Net.Smtp;
using QuickMail.DataModels;
using QuickMail.Properties;
using QuickMail.ViewModels;

namespace QuickMail.BusinessLogic
{
    /// <summary>
    /// Checks the rules on a timer: files in the folders of Send rules are mailed, and attachments of
    /// new mail from the senders of Receive rules are saved into their folders.
    /// </summary>
    public class MailsController
    {
        #region AdditionalTypes

        public delegate void LetterHandler(LetterVm letterVm);

        /// <summary>
        /// Raised on the worker thread with the letter just stored.
        /// </summary>
        public event LetterHandler LetterSended;
        public event LetterHandler LetterNotSended;
        public event LetterHandler LetterReceived;

        #endregion

        #region Fields

        /// <summary>
        /// The WinForms timer ticks on the UI thread, where the rule tree is read; the check itself
        /// runs on the BackgroundWorker.
        /// </summary>
        private readonly Timer _checkTimer = new Timer();
        private readonly BackgroundWorker _checkBgw = new BackgroundWorker();

        /// <summary>
        /// One worker for the controller's life, since it keeps the mail counts between checks.
        /// </summary>
        private readonly MailsWorker _mailsWorker = new MailsWorker();
        private readonly LetterAm _letterAm = new LetterAm(StaticFields.DbConnection);
        private readonly FileAm _fileAm = new FileAm(StaticFields.DbConnection);
        private ObservableCollection<RuleVm> _ruleVms;

        #endregion

        public MailsController()
        {
            _checkTimer.Tick += CheckTimerOnTick;
            _checkBgw.DoWork += CheckBgwOnDoWork;
        }

        #region Methods

        /// <summary>
        /// Starts checking, or starts over when already running.
        /// </summary>
        public void RunCheckMails(ObservableCollection<RuleVm> ruleVms)
        {
            _ruleVms = ruleVms;
            _checkTimer.Stop();
            _checkTimer.Interval = Settings.Default.CheckFoldersPeriod;
            _checkTimer.Start();
        }

        public void StopCheckMails()
        {
            _checkTimer.Stop();
        }

        #endregion

        #region PrivateMethods

        private void CheckTimerOnTick(object sender, EventArgs eventArgs)
        {
            // A check doesn't start while the last one runs.
            if (_checkBgw.IsBusy) return;
            _checkBgw.RunWorkerAsync(AllRules(_ruleVms).ToList());
        }

        private static IEnumerable<RuleVm> AllRules(IEnumerable<RuleVm> ruleVms)
        {
            return ruleVms.SelectMany(ruleVm => new[] { ruleVm }.Concat(AllRules(ruleVm.Childrens)));
        }

        private void CheckBgwOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var ruleVms = (List<RuleVm>)doWorkEventArgs.Argument;

            foreach (var ruleVm in ruleVms.Where(r => r.Action == RuleAction.Send))
            {
                try
                {
                    SendFiles(ruleVm);
                }
                catch (Exception ex)
                {
                    StaticFields.Logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            }

            var receiveRules = ruleVms.Where(r => r.Action == RuleAction.Receive).ToList();
            if (!receiveRules.Any()) return;
            try
            {
                ReceiveMails(receiveRules);
            }
            catch (Exception ex)
            {
                StaticFields.Logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Mails every file of the rule's folder in one letter, stores it and moves the files into
        /// the letter's folder; files still being written wait for the next check.
        /// </summary>
        private void SendFiles(RuleVm ruleVm)
        {
            var files = EnvironmentWorker.GetFiles(ruleVm);
            if (!files.Any() || !EnvironmentWorker.IsFilesReady(files)) return;

            var message = new SmtpMessage
            {
                From = Settings.Default.SendEmail,
                FromName = Settings.Default.FullName,
                Subject = ruleVm.Subject,
                BodyText = string.IsNullOrEmpty(Settings.Default.SignedLetters)
                               ? ruleVm.MessageText
                               : ruleVm.MessageText + Environment.NewLine + Settings.Default.SignedLetters
            };
            message.To.AddRange(ruleVm.AddressList);
            message.AttachedFiles.AddRange(files);

            // A letter over the size limit is not sent.
            var sended = EnvironmentWorker.GetDirectorySize(files) <= Settings.Default.MailSize &&
                         _mailsWorker.SendMessage(message);

            var letterDm = new LetterDm
            {
                RuleId = ruleVm.Id,
                Type = sended ? LetterType.Outgoing : LetterType.NotSent,
                Uid = string.Empty,
                From = Settings.Default.SendEmail,
                To = HelpWorker.CombineWords(ruleVm.AddressList),
                Subject = ruleVm.Subject,
                MessageText = message.BodyText,
                LetterDate = DateTime.Now
            };
            if (!_letterAm.Insert(letterDm, out letterDm.Id)) return;

            var fileDms = new List<FileDm>();
            foreach (var file in files)
            {
                var fileDm = new FileDm
                {
                    LetterId = letterDm.Id,
                    FileName = Path.GetFileName(file),
                    Extention = Path.GetExtension(file),
                    Hash = HelpWorker.ComputeHash(file),
                    Size = new FileInfo(file).Length
                };
                _fileAm.Insert(fileDm, out fileDm.Id);
                fileDms.Add(fileDm);
            }
            EnvironmentWorker.MoveFiles(files, StaticFields.ResourcesPath + letterDm.Id + "\\");

            var handler = sended ? LetterSended : LetterNotSended;
            if (handler != null) handler(new LetterVm(letterDm, fileDms));
        }

        private void ReceiveMails(List<RuleVm> receiveRules)
        {
            var mails = Settings.Default.GetServerType == 0
                            ? _mailsWorker.ImapCheckNewMails()
                            : _mailsWorker.Pop3CheckNewMails();

            foreach (var mail in mails)
            {
                var from = mail.From;
                foreach (var ruleVm in receiveRules.Where(r => r.AddressList != null &&
                                                               r.AddressList.Any(a => string.Equals(a, from, StringComparison.OrdinalIgnoreCase))))
                {
                    try
                    {
                        SaveMail(mail, ruleVm);
                    }
                    catch (Exception ex)
                    {
                        StaticFields.Logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the letter, writes each attachment of the rule's types into the letter's folder
        /// and the rule's folder, and with SaveMessage the text as &lt;letter id&gt;.txt.
        /// </summary>
        private void SaveMail(MailMessage mail, RuleVm ruleVm)
        {
            var letterDm = new LetterDm
            {
                RuleId = ruleVm.Id,
                Type = LetterType.Incoming,
                Uid = string.Empty,
                From = mail.From,
                To = HelpWorker.CombineWords(mail.To),
                Subject = mail.Subject,
                MessageText = mail.BodyText,
                LetterDate = mail.Date
            };
            if (!_letterAm.Insert(letterDm, out letterDm.Id)) return;

            var letterPath = StaticFields.ResourcesPath + letterDm.Id + "\\";
            Directory.CreateDirectory(letterPath);

            var fileDms = new List<FileDm>();
            foreach (var attachment in mail.Attachments)
            {
                // Names from the sender may hold characters that no file name can.
                var fileName = string.Join("_", attachment.FileName.Split(Path.GetInvalidFileNameChars()));
                if (!EnvironmentWorker.FitsFilesTypes(ruleVm, fileName)) continue;

                File.WriteAllBytes(letterPath + fileName, attachment.Data);
                WriteToRuleFolder(ruleVm, fileName, attachment.Data);

                var fileDm = new FileDm
                {
                    LetterId = letterDm.Id,
                    FileName = fileName,
                    Extention = Path.GetExtension(fileName),
                    Hash = HelpWorker.ComputeHash(letterPath + fileName),
                    Size = attachment.Data.Length
                };
                _fileAm.Insert(fileDm, out fileDm.Id);
                fileDms.Add(fileDm);
            }

            if (ruleVm.SaveMessage)
            {
                WriteToRuleFolder(ruleVm, letterDm.Id + ".txt", Encoding.UTF8.GetBytes(mail.BodyText));
            }

            if (LetterReceived != null) LetterReceived(new LetterVm(letterDm, fileDms));
        }

        /// <summary>
        /// A file of the same name is handled by the rule: Replace overwrites it, Skip keeps it, and
        /// Rename (or Unknown) keeps both under a free name.
        /// </summary>
        private static void WriteToRuleFolder(RuleVm ruleVm, string fileName, byte[] data)
        {
            var path = Path.Combine(ruleVm.DirectoryPath, fileName);
            if (File.Exists(path))
            {
                if (ruleVm.Replace == ReplaceFile.Skip) return;
                if (ruleVm.Replace != ReplaceFile.Replace) path = FreePath(path);
            }
            File.WriteAllBytes(path, data);
        }

        private static string FreePath(string path)
        {
            var folder = Path.GetDirectoryName(path);
            var name = Path.GetFileNameWithoutExtension(path);
            var extension = Path.GetExtension(path);
            for (var i = 1; ; i++)
            {
                var freePath = Path.Combine(folder, string.Format("{0} ({1}){2}", name, i, extension));
                if (!File.Exists(freePath)) return freePath;
            }
        }

        #endregion
    }
}
