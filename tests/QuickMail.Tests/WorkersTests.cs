/*
 * Tests the helper, connection setup and file workers. Several of these workers read or write the
 * application's stored user settings, and the file tests use a temporary folder. Each test
 * instance snapshots the settings listed below and, on Dispose, writes them back, saves them and
 * deletes the folder. Tests set values straight into Settings.Default before calling the static
 * worker methods that read them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using HigLabo.Net.Smtp;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.Properties;
using Xunit;

namespace QuickMail.Tests
{
    public class WorkersTests : IDisposable
    {
        /// <summary>
        /// Only these settings are restored, so a test that changed any other setting would leave
        /// it altered.
        /// </summary>
        private static readonly string[] SettingNames =
        {
            "FullName", "GetServerType", "GetServer", "GetPort", "GetUseSsl", "GetEmail", "GetPassword",
            "SendServer", "SendPort", "SendCryptType", "SendAutinfecationType", "SendEmail", "SendPassword"
        };

        private readonly Dictionary<string, object> _savedSettings = SettingNames.ToDictionary(n => n, n => Settings.Default[n]);
        /// <summary>
        /// Ends in a separator so file names can be appended by plain concatenation, as WriteFile
        /// does.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "qm-tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public WorkersTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Assigning the values back changes only the in-memory settings; Save persists them
            // again.
            foreach (var setting in _savedSettings) Settings.Default[setting.Key] = setting.Value;
            Settings.Default.Save();
            Directory.Delete(_folder, true);
        }

        private string WriteFile(string name, int size)
        {
            // Writes size zero bytes, so each file's length is exactly size.
            File.WriteAllBytes(_folder + name, new byte[size]);
            return _folder + name;
        }

        [Fact]
        public void RuleAddressesAreSplitJoinedAndChecked()
        {
            Assert.Equal(new[] { "a@example.com", "b@example.com", "c@example.com" },
                         HelpWorker.DivideWords(" a@example.com; b@example.com,, c@example.com ;"));
            Assert.Empty(HelpWorker.DivideWords(""));
            Assert.Equal("a@example.com, b@example.com", HelpWorker.CombineWords(new List<string> { "a@example.com", "b@example.com" }));
            // CombineWords joins the words with ", " and treats null as no words.
            Assert.Equal(string.Empty, HelpWorker.CombineWords(null));

            Assert.True(HelpWorker.IsValidMail("Boss@Example.com"));
            Assert.False(HelpWorker.IsValidMail("not an address"));
            Assert.False(HelpWorker.IsValidMail(null));
        }

        [Fact]
        public void StoredComboIndexesChooseTheSmtpOptions()
        {
            // Index i is the stored combo index. Index 3 lies past the three known choices and
            // falls back to None.
            var crypt = new[] { SmtpEncryptedCommunication.None, SmtpEncryptedCommunication.SSL, SmtpEncryptedCommunication.TLS, SmtpEncryptedCommunication.None };
            for (var i = 0; i < crypt.Length; i++)
            {
                Settings.Default.SendCryptType = i;
                Assert.Equal(crypt[i], HelpWorker.GetCryptType());
            }

            // Index 6 lies past the six named modes and falls back to Auto.
            var modes = new[]
            {
                SmtpAuthenticateMode.Auto, SmtpAuthenticateMode.Plain, SmtpAuthenticateMode.Login, SmtpAuthenticateMode.CramMD5,
                SmtpAuthenticateMode.PopBeforeSmtp, SmtpAuthenticateMode.None, SmtpAuthenticateMode.Auto
            };
            for (var i = 0; i < modes.Length; i++)
            {
                Settings.Default.SendAutinfecationType = i;
                Assert.Equal(modes[i], HelpWorker.GetAuthenticateMode());
            }
        }

        /// <summary>
        /// XmlWorker and GetLocalisation log through StaticFields, which Mono can't load, so the
        /// language file's own format is read here with the serializer that XmlWorker uses.
        /// </summary>
        [Fact]
        public void LanguageFileTextsAreReadBackAndMissingOnesKeepTheirDefaults()
        {
            // Only the title and one status text are given; every other element is missing from
            // the XML.
            var xml = "<Language Value=\"Test\"><MainWindow><Title>Own title</Title>" +
                      "<Status><ErrorConnect>Own error</ErrorConnect></Status></MainWindow></Language>";
            var read = (LanguageXml)new XmlSerializer(typeof(LanguageXml)).Deserialize(new StringReader(xml));

            Assert.Equal("Test", read.Value);
            Assert.Equal("Own title", read.MainWindow.Title);
            Assert.Equal("Own error", read.MainWindow.Status.ErrorConnect);
            // Missing elements keep the values a new LanguageXml holds, including whole windows
            // that the file leaves out.
            Assert.Equal(new LanguageXml().MainWindow.ListOfMails, read.MainWindow.ListOfMails);
            Assert.Equal(new LanguageXml().AboutWindow.Title, read.AboutWindow.Title);
        }

        [Fact]
        public void DetectServerWritesTheSettingsOfTheDomain()
        {
            Assert.True(ConnectionSetupWorker.DetectServer("Sam", "sam@mail.example.org", string.Empty));
            Assert.Equal("Sam", Settings.Default.FullName);
            Assert.Equal(0, Settings.Default.GetServerType);
            Assert.Equal("imap.mail.example.org", Settings.Default.GetServer);
            Assert.Equal(993, Settings.Default.GetPort);
            Assert.True(Settings.Default.GetUseSsl);
            Assert.Equal("sam@mail.example.org", Settings.Default.GetEmail);
            Assert.Equal("smtp.mail.example.org", Settings.Default.SendServer);
            Assert.Equal(465, Settings.Default.SendPort);
            Assert.Equal(SmtpEncryptedCommunication.SSL, HelpWorker.GetCryptType());
            Assert.Equal(SmtpAuthenticateMode.Auto, HelpWorker.GetAuthenticateMode());
            Assert.Equal("sam@mail.example.org", Settings.Default.SendEmail);
            Assert.Equal(string.Empty, Settings.Default.SendPassword);

            // An invalid address makes DetectServer return false and leaves the earlier settings
            // untouched.
            Assert.False(ConnectionSetupWorker.DetectServer("Other", "no address", string.Empty));
            Assert.Equal("Sam", Settings.Default.FullName);
            Assert.Equal("imap.mail.example.org", Settings.Default.GetServer);
        }

        [Fact]
        public void FilesAreMeasuredCopiedAndMoved()
        {
            var files = new[] { WriteFile("a.txt", 10), WriteFile("b.rar", 32) };
            // The size is the sum of the file lengths, 10 + 32 = 42 bytes.
            Assert.Equal(42, EnvironmentWorker.GetDirectorySize(files));

            var copies = _folder + "copies" + Path.DirectorySeparatorChar;
            // Copying leaves the originals in place; the target folder did not exist before this
            // call.
            EnvironmentWorker.CopyFiles(files, copies);
            Assert.True(files.All(File.Exists));
            Assert.Equal(42, EnvironmentWorker.GetDirectorySize(Directory.GetFiles(copies)));

            var moved = _folder + "7" + Path.DirectorySeparatorChar;
            // Moving empties the source and creates the target folder, which did not exist before.
            EnvironmentWorker.MoveFiles(files, moved);
            Assert.DoesNotContain(files, File.Exists);
            Assert.Equal(new[] { "a.txt", "b.rar" }, Directory.GetFiles(moved).Select(Path.GetFileName).OrderBy(n => n));

            // A name that is already there stops the move.
            Assert.Throws<IOException>(() => EnvironmentWorker.MoveFiles(new[] { copies + "a.txt" }, moved));
        }
    }
}
