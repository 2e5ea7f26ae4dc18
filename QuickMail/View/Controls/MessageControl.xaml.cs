/*
 * Shows one letter. Load fills the header text blocks, renders the HTML body in the browser and
 * rebuilds one button per attachment, each carrying its file path in CommandParameter.
 * OpenFile_OnClick starts that path with its associated program, and OpenFolder_OnClick opens the
 * letter's folder in Explorer. Both paths are built from StaticFields.ResourcesPath plus the
 * letter Id, so the folder button does nothing until Load has run.
 */
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.ViewModels;

namespace QuickMail.View.Controls
{
    /// <summary>
    /// Interaction logic for MessageControl.xaml
    /// </summary>
    public partial class MessageControl : UserControl
    {
        /// <summary>
        /// Set only by Load and null before it, which OpenFolder_OnClick checks.
        /// </summary>
        public LetterVm CurrentLetterVm;

        public MessageControl()
        {
            InitializeComponent();

            SetCurrentTranslate();
        }

        private void SetCurrentTranslate()
        {
            NextTextBlock.Text = StaticFields.Lang.MainWindow.Next;
            PreviousTextBlock.Text = StaticFields.Lang.MainWindow.Previous;
            DeleteTextBlock.Text = StaticFields.Lang.MainWindow.Delete;
            FromTitleTextBlock.Text = StaticFields.Lang.MainWindow.FromColumn;
            ToTitleTextBlock.Text = StaticFields.Lang.MainWindow.ToColumn;
        }

        public void Load(LetterVm letterVm)
        {
            this.CurrentLetterVm = letterVm;
            this.FromTextBlock.Text = letterVm.From;
            this.ToTextBlock.Text = letterVm.To;
            // The "f" format gives the full date with a short time in the current culture.
            this.DateTextBlock.Text = letterVm.LetterDate.ToString("f");
            this.SubjectTextBlock.Text = letterVm.Subject;
            BrowserBehavior.SetHtml(this.MessageBrowser, letterVm.MessageText);

            // Clearing first stops buttons from a previously loaded letter from piling up.
            this.AttachmentsWrapPanel.Children.Clear();
            foreach (var item in letterVm.FileVms)
            {
                // Tag holds the icon for the extension. The path is ResourcesPath\Id\FileName, so
                // Id 42 with "a.pdf" gives ResourcesPath\42\a.pdf.
                this.AttachmentsWrapPanel.Children.Add(new Button()
                {
                    Style = (Style)Resources["FileButtonStyle"],
                    Margin = new Thickness(5, 5, 5, 5),
                    Tag = HelpWorker.GetFileImage(item.Extention),
                    Content = item.FileName,
                    ToolTip = item.FileName,
                    CommandParameter = System.IO.Path.Combine(StaticFields.ResourcesPath, letterVm.Id.ToString(CultureInfo.InvariantCulture), item.FileName),
                });
            }
        }

        private void OpenFolder_OnClick(object sender, RoutedEventArgs e)
        {
            if (CurrentLetterVm == null) return;

            Process.Start("explorer.exe", System.IO.Path.Combine(StaticFields.ResourcesPath, this.CurrentLetterVm.Id.ToString(CultureInfo.InvariantCulture)));
        }

        private void OpenFile_OnClick(object sender, RoutedEventArgs e)
        {
            // Expects the sender to be an attachment button made by Load, whose CommandParameter
            // holds a full file path.
            Process.Start((string)((Button)sender).CommandParameter);
        }
    }
}
