/*
 * Shows a tray balloon for one letter, with its direction, sender, recipient, subject and
 * attachments. The constructor sets localized labels, hooks the taskbar icon's closing event and
 * the FadeOut storyboard, then calls Load to fill in the letter. When the icon asks to close, the
 * request is held back and isClosing is set. The hosting popup shuts only when FadeOut completes.
 * The buttons open the letter's folder or a file, or raise ReadLetterOnClick for a subscriber.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using H.NotifyIcon;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.ViewModels;

namespace QuickMail.View.Controls
{
    public partial class QmBalloon
    {
        /// <summary>
        /// Letter behind this balloon; its Id names the attachment folder under ResourcesPath, used
        /// by both the file buttons and OpenFolder_OnClick.
        /// </summary>
        private readonly LetterVm _letterVm;
        /// <summary>
        /// Becomes true once the icon starts closing the balloon; nothing shown sets it back to
        /// false.
        /// </summary>
        private bool isClosing;

        #region event

        /// <summary>
        /// Raised with the shown letter when the read button is clicked.
        /// </summary>
        public event ReadLetterHandler ReadLetterOnClick;
        public delegate void ReadLetterHandler(LetterVm letterVm);

        #endregion

        public QmBalloon(LetterVm letterVm)
        {
            InitializeComponent();

            TitleFromTextBlock.Text = StaticFields.Lang.LetterBalloon.From;
            TitleToTextBlock.Text = StaticFields.Lang.LetterBalloon.To;
            ReadLetterTextBlock.Text = StaticFields.Lang.LetterBalloon.ReadLetter;
            OpenFolderTextBlock.Text = StaticFields.Lang.LetterBalloon.OpenFolder;
            // Lets OnBalloonClosing hold off the icon's immediate close.
            TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);
            var animation = (System.Windows.Media.Animation.Storyboard)Resources["FadeOut"];
            // The popup is closed from here, so it only disappears after the fade finishes.
            animation.Completed += OnFadeOutCompleted;
            // Must be assigned before Load, which builds attachment paths from _letterVm rather
            // than from its parameter.
            _letterVm = letterVm;
            Load(letterVm);
        }
        private void Load(LetterVm letterVm)
        {
            // For a type outside these three cases, the image, title and header background keep
            // their markup values.
            switch (letterVm.Type)
            {
                case DbWorker.DataModels.LetterType.Outgoing:
                    StatusImage.Source = StaticFields.SendWhiteImage;
                    TitleTextBlock.Text = StaticFields.Lang.LetterBalloon.Sent;
                    HeaderGrid.Background = StaticFields.GreenColorBrush;
                    break;
                case DbWorker.DataModels.LetterType.Incoming:
                    StatusImage.Source = StaticFields.ReceiveWhiteImage;
                    TitleTextBlock.Text = StaticFields.Lang.LetterBalloon.Received;
                    HeaderGrid.Background = StaticFields.GreenColorBrush;
                    break;
                case DbWorker.DataModels.LetterType.NotSent:
                    StatusImage.Source = StaticFields.ErrorWhiteImage;
                    TitleTextBlock.Text = StaticFields.Lang.LetterBalloon.NotSent;
                    HeaderGrid.Background = StaticFields.ErrorTextColorBrush;
                    break;
            }
            FromTextBlock.Text = letterVm.From;
            ToTextBlock.Text = letterVm.To;
            SubjectTextBlock.Text = letterVm.Subject;
          
            // Removes any existing children so the panel lists only this letter's attachments.
            AttachmentsStackPanel.Children.Clear();
            foreach (var f in letterVm.FileVms)
            {
                // One button per attachment; for example, Id 42 and file a.pdf give
                // ResourcesPath\42\a.pdf, and the invariant culture keeps the folder name's digit
                // format fixed.
                AttachmentsStackPanel.Children.Add(new Button
                {
                    Style = (System.Windows.Style)Resources["FileButtonStyle"],
                    Tag = HelpWorker.GetFileImage(f.Extention),
                    Content = f.FileName,
                    ToolTip = f.FileName,
                    CommandParameter = Path.Combine(StaticFields.ResourcesPath, _letterVm.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), f.FileName)
                });
            }
        }

        private void OnBalloonClosing(object sender, RoutedEventArgs e)
        {
            e.Handled = true; //suppresses the popup from being closed immediately
            // From now on, hovering no longer restarts the close timer.
            isClosing = true;
        }

        private void CloseBalloon_OnClick(object sender, RoutedEventArgs e)
        {
            // Finds the taskbar icon hosting this balloon and asks it to close the balloon.
            var tbi = TaskbarIcon.GetParentTaskbarIcon(this);
            tbi.CloseBalloon();
        }

        private void BalloonGrid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Skipping the reset while closing keeps a hover from stretching out the close already
            // under way.
            if (isClosing)
                return;
            var tbi = TaskbarIcon.GetParentTaskbarIcon(this);
            tbi.ResetBalloonCloseTimer();
        }

        private void OnFadeOutCompleted(object sender, EventArgs e)
        {
            // Closes the popup hosting the balloon once the fade-out ends.
            var popup = (System.Windows.Controls.Primitives.Popup)Parent;
            popup.IsOpen = false;
        }

        private void OpenFolder_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the letter's attachment folder, ResourcesPath\Id, in Explorer.
            Process.Start("explorer.exe", Path.Combine(StaticFields.ResourcesPath, _letterVm.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        private void OpenFile_OnClick(object sender, RoutedEventArgs e)
        {
            // Starts the full path that Load stored in this button's CommandParameter.
            Process.Start((string)((Button)sender).CommandParameter);
        }

        private void ReadLetter_OnClick(object sender, RoutedEventArgs e)
        {
            // With no subscriber, clicking read does nothing.
            if (ReadLetterOnClick != null)
            {
                ReadLetterOnClick(_letterVm);
            }
        }
      
    }
}
