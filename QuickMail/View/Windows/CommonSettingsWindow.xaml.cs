/*
 * A settings dialog that fills its labels from the current language strings, loads stored values
 * into its input fields and lists the language files found beside the program. Apply validates
 * both numbers, converts them back to their stored units, saves Settings.Default and closes with
 * DialogResult true. Cancel closes with DialogResult false and saves nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.Properties;

namespace QuickMail.View.Windows
{
    /// <summary>
    /// Логика взаимодействия для CommonSettingsWindow.xaml
    /// </summary>
    public partial class CommonSettingsWindow
    {
        /// <summary>
        /// Plain concatenation assumes BaseDirectory ends with a path separator.
        /// </summary>
        private readonly string _path = AppDomain.CurrentDomain.BaseDirectory + "Languages";
        /// <summary>
        /// Full paths of the .xml files, kept in the same order as the LanguageComboBox items so a
        /// selected index maps straight to a path. It stays null if the folder does not exist.
        /// </summary>
        private string[] _languageFiles;
        public CommonSettingsWindow()
        {
            InitializeComponent();
            SetCurrentTranslate();
            // The period is stored in milliseconds and shown in seconds, so 60000 is shown as 60;
            // integer division drops any remainder.
            PeriodTextBox.Text = (Settings.Default.CheckFoldersPeriod/1000).ToString(CultureInfo.InvariantCulture);
            // The size is stored in bytes and shown in megabytes of 1048576 bytes, so 10485760 is
            // shown as 10.
            MaxLetterSizeTextBox.Text = (Settings.Default.MailSize/1048576).ToString(CultureInfo.InvariantCulture);
            ShowNotificationsCheckBox.IsChecked = Settings.Default.ShowNotifications;
            SignedLettersTextBox.Text = Settings.Default.SignedLetters;
            GetLangFiles();
        }
        private void SetCurrentTranslate()
        {
            Title = StaticFields.Lang.CommonSettingsWindow.Title;
            SelectLangTextBlock.Text = StaticFields.Lang.CommonSettingsWindow.SelectLang;
            PeriodTextBlock.Text = StaticFields.Lang.CommonSettingsWindow.Period;
            PeriodTextBox.ToolTip = StaticFields.Lang.CommonSettingsWindow.PeriodTt;
            MaxLetterSizeTextBlock.Text = StaticFields.Lang.CommonSettingsWindow.MaxLetterSize;
            MaxLetterSizeTextBox.ToolTip = StaticFields.Lang.CommonSettingsWindow.MaxLetterSizeTt;
            ShowNotificationsTextBlock.Text = StaticFields.Lang.CommonSettingsWindow.ShowNotifications;
            ShowNotificationsCheckBox.ToolTip = StaticFields.Lang.CommonSettingsWindow.ShowNotificationsTt;
            SignedLettersTextBlock.Text = StaticFields.Lang.CommonSettingsWindow.SignedLetters;
            SignedLettersTextBox.ToolTip = StaticFields.Lang.CommonSettingsWindow.SignedLettersTt;
            ApplyButton.Content = StaticFields.Lang.CommonSettingsWindow.Apply;
            CancelButton.Content = StaticFields.Lang.CommonSettingsWindow.Cancel;
        }
        private void Apply_OnClick(object sender, RoutedEventArgs e)
        {
            int period;
            // The upper bound, int.MaxValue / 1000 (2147483), keeps period*1000 below from
            // overflowing int.
            if (!int.TryParse(PeriodTextBox.Text, out period) || period < 30 || period > int.MaxValue / 1000)
            {
                PeriodTextBox.Background = StaticFields.ErrorColorBrush;
                PeriodTextBox.Focus();
                return;
            }
            int maxSize;
            // The 1 to 500 limit keeps maxSize*1048576 within int; 500 gives 524288000.
            if (!int.TryParse(MaxLetterSizeTextBox.Text, out maxSize) || maxSize<1||maxSize>500)
            {
                MaxLetterSizeTextBox.Background = StaticFields.ErrorColorBrush;
                MaxLetterSizeTextBox.Focus();
                return;
            }
            // When no language file is listed, the count is zero, so the null _languageFiles is
            // never indexed and the stored path is kept.
            if (LanguageComboBox.Items.Count > 0 && LanguageComboBox.SelectedIndex!=-1)
            {
                Settings.Default.LanguagePath = _languageFiles[LanguageComboBox.SelectedIndex];
            }

            // Converts back to stored units, for example 45 seconds to 45000 ms.
            Settings.Default.CheckFoldersPeriod = period*1000;
            Settings.Default.MailSize = maxSize*1048576;            
            Settings.Default.ShowNotifications = ShowNotificationsCheckBox.IsChecked == true;
            Settings.Default.SignedLetters = SignedLettersTextBox.Text;
            Settings.Default.Save();
            DialogResult = true;
            Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void GetLangFiles()
        {
            // With no folder, the combo box stays empty and _languageFiles stays null.
            if (!Directory.Exists(_path)) return;
            
            var languageFiles = new List<string>();
            foreach (var file in Directory.GetFiles(_path))
            {
                var extension = Path.GetExtension(file);
                // The extension comparison ignores case, so .XML files are listed too.
                if (extension==null || extension.ToLower() != ".xml") continue;
                languageFiles.Add(file);
                LanguageComboBox.Items.Add(Path.GetFileNameWithoutExtension(file));
            }
            _languageFiles = languageFiles.ToArray();
            LanguageComboBox.SelectedIndex = 0;
            // After the first entry is selected, this selects the entry whose name matches the
            // saved language file's name without its extension.
            LanguageComboBox.SelectedItem = Path.GetFileNameWithoutExtension(Settings.Default.LanguagePath);
        }
    }
}
