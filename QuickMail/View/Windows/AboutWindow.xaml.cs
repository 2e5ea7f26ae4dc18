/*
 * Shows the About dialog, filling its text blocks with localized strings from StaticFields.Lang
 * and appending the running assembly's version with a beta suffix, while hyperlink clicks are
 * handed to the operating system.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using MahApps.Metro.Controls;
using QuickMail.DataModels;

namespace QuickMail.View.Windows
{
    public partial class AboutWindow : MetroWindow
    {
        public AboutWindow()
        {
            // The named text blocks come from the XAML and exist only after this call, so every
            // assignment below must follow it.
            InitializeComponent();
            Title = StaticFields.Lang.AboutWindow.Title;
            DescriptionTextBlock.Text = StaticFields.Lang.AboutWindow.Description;
            DetailedInformationTextBlock.Text = StaticFields.Lang.AboutWindow.DetailedInformation;
            OtherResourcesTextBlock.Text = StaticFields.Lang.AboutWindow.OtherResources;
            GratitudeTextBlock.Text = StaticFields.Lang.AboutWindow.Gratitude;
            SoftwareVersionTextBlock.Text = StaticFields.Lang.AboutWindow.Version;
            AuthorTextBlock.Text = StaticFields.Lang.AboutWindow.Author;
            CurrentVersionTextBlock.Text = $"{Assembly.GetExecutingAssembly().GetName().Version} beta";
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled keeps the window from navigating to the link itself.
            e.Handled = true;
        }
    }
}
