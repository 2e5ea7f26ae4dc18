/*
 * Stateless helpers shared by the mail logic and the UI. They validate and split address lists,
 * join lists back into text, hash file contents, pick a file-type icon, map the stored SMTP
 * settings to HigLabo enums, and load the language file. GetLocalisation also creates the language
 * folder and writes a default file from LanguageXml when either is missing, so a fresh install
 * gets an English template to edit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using HigLabo.Net.Smtp;
using QuickMail.DataModels;
using QuickMail.Properties;

namespace QuickMail.BusinessLogic
{
    static class HelpWorker
    {
        public static bool IsValidMail(string value)
        {
            // Null and empty strings are rejected up front. Anything else is valid only if
            // MailAddress parses it without throwing.
            if (string.IsNullOrEmpty(value)) return false;
            try
            {
                // ReSharper disable once ObjectCreationAsStatement
                new MailAddress(value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static List<string> DivideWords(string words)
        {
            // Comma and semicolon both separate addresses. A null argument throws
            // NullReferenceException.
            var emailArray = words.Split(',', ';');

            return (from email in emailArray
                    where !string.IsNullOrEmpty(email.Trim())
                    select email.Trim()).ToList();
        }

        public static string CombineWords(List<string> fieldList)
        {
            string buffer = string.Empty;
            if (fieldList == null) return buffer;

            int i = 0;
            foreach (var field in fieldList)
            {
                // Every field but the last is followed by ", ": ["a", "b", "c"] gives "a, b, c". A
                // null or empty list gives an empty string.
                if (fieldList.Count() - 1 == i)
                {
                    buffer += field;
                }
                else
                {
                    buffer += (field + ", ");
                }
                i++;
            }
            return buffer;
        }

        public static string ComputeHash(string filePath)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(filePath))
                {
                    // Hashes the whole file content with MD5 and returns 32 uppercase hex
                    // characters with BitConverter's dashes removed. Throws if the file cannot be
                    // opened.
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
                }
            }
        }

        public static BitmapImage GetFileImage(string extention)
        {
            // Lower-casing makes the match case-insensitive. The argument needs the leading dot,
            // as Path.GetExtension returns it, and a null argument throws.
            switch (extention.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                case ".bmp":
                case ".psd":
                case ".tif":
                case ".tiff":
                    // Each call creates a new BitmapImage from a resource built into the QuickMail
                    // assembly.
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/image_file-48w.png"));
                case ".rar":
                case ".7z":
                case ".7zip":
                case ".zip":
                case ".tar":
                case ".bz2":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/archive2-48w.png"));
                case ".txt":
                case ".bat":
                case ".cmd":
                case ".xml":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/document-48w.png"));
                case ".pdf":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/pdf-48w.png"));
                case ".doc":
                case ".docx":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/word_logo-48w.png"));
                case ".xls":
                case ".xlsx":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/excel_logo-48w.png"));
                case ".ppt":
                case ".pptx":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/powerpoint_logo-48w.png"));
                case ".pub":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/publisher-48w.png"));
                case ".mp3":
                case ".wav":
                case ".wma":
                case ".aac":
                case ".ac3":
                case ".midi":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/audio_file-48w.png"));
                case ".avi":
                case ".mkv":
                case ".flv":
                case ".ts":
                case ".mpg":
                case ".wmv":
                case ".mp4":
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/video_file-48w.png"));
                default:
                    // Any extension not listed, including an empty one, gets the generic file
                    // icon.
                    return new BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/file-48w.png"));
            }
        }

        public static SmtpEncryptedCommunication GetCryptType()
        {
            // The setting is stored as a number and cast to CryptTypes. A value outside the enum
            // falls to the default case and means no encryption.
            switch ((CryptTypes)Settings.Default.SendCryptType)
            {
                case CryptTypes.None:
                    return SmtpEncryptedCommunication.None;
                case CryptTypes.Ssl:
                    return SmtpEncryptedCommunication.SSL;
                case CryptTypes.Tls:
                    return SmtpEncryptedCommunication.TLS;
                default:
                    return SmtpEncryptedCommunication.None;
            }
        }

        public static SmtpAuthenticateMode GetAuthenticateMode()
        {
            // Uses the same mapping pattern for authentication, but an unknown stored value falls
            // back to Auto rather than None.
            switch ((AuthenticateTypes)Settings.Default.SendAutinfecationType)
            {
                case AuthenticateTypes.Auto:
                    return SmtpAuthenticateMode.Auto;
                case AuthenticateTypes.Cram_MD5:
                    return SmtpAuthenticateMode.CramMD5;
                case AuthenticateTypes.Login:
                    return SmtpAuthenticateMode.Login;
                case AuthenticateTypes.Plain:
                    return SmtpAuthenticateMode.Plain;
                case AuthenticateTypes.PopBeforeSmtp:
                    return SmtpAuthenticateMode.PopBeforeSmtp;
                case AuthenticateTypes.None:
                    return SmtpAuthenticateMode.None;
                default:
                    return SmtpAuthenticateMode.Auto;
            }
        }

        public static LanguageXml GetLocalisation(string path)
        {
            // With no path given, uses the English file in the Languages folder beside the
            // executable.
            if (string.IsNullOrEmpty(path)) path = AppDomain.CurrentDomain.BaseDirectory + @"Languages\English.xml";
            var pathToFileName = Path.GetDirectoryName(path);

            // A path with no directory part, such as a bare file name, returns in-memory defaults
            // and writes nothing.
            if (string.IsNullOrEmpty(pathToFileName)) return new LanguageXml();

            // A missing folder is created and given a default file. The object returned is a fresh
            // default, not read back from disk.
            if (!Directory.Exists(pathToFileName))
            {
                Directory.CreateDirectory(pathToFileName);
                XmlWorker.SerializeLang(path, new LanguageXml());
                return new LanguageXml();
            }

            if (File.Exists(path))
            {
                // Only this branch reads the file; every other branch returns LanguageXml's
                // English field defaults.
                return XmlWorker.DeserializeLang(path);
            }
            // The folder exists but the file does not, so the default template is written here.
            XmlWorker.SerializeLang(path, new LanguageXml());
            return new LanguageXml();
        }
    }
}
