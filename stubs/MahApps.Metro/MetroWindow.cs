// Stand-in for the MahApps.Metro toolkit, which no package registry serves: a plain WPF Window
// with the dialog methods that QuickMail calls, not a rebuild of the toolkit.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using MahApps.Metro.Controls.Dialogs;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public MetroDialogSettings MetroDialogOptions { get; } = new MetroDialogSettings();

        /// <summary>
        /// A WPF message box: Yes/No for AffirmativeAndNegative, OK otherwise.
        /// </summary>
        public Task<MessageDialogResult> ShowMessageAsync(string title, string message,
                                                         MessageDialogStyle style = MessageDialogStyle.Affirmative,
                                                         MetroDialogSettings settings = null)
        {
            var buttons = style == MessageDialogStyle.AffirmativeAndNegative ? MessageBoxButton.YesNo : MessageBoxButton.OK;
            var answer = MessageBox.Show(this, message, title, buttons);
            return Task.FromResult(answer == MessageBoxResult.No ? MessageDialogResult.Negative : MessageDialogResult.Affirmative);
        }

        /// <summary>
        /// Null when the dialog is cancelled.
        /// </summary>
        public Task<LoginDialogData> ShowLoginAsync(string title, string message, LoginDialogSettings settings)
        {
            var window = new LoginWindow(title, message, settings) { Owner = this };
            return Task.FromResult(window.ShowDialog() == true ? window.Data : null);
        }

        public Task<ProgressDialogController> ShowProgressAsync(string title, string message)
        {
            var window = new Window
            {
                Title = title,
                Owner = this,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new TextBlock { Text = message, Margin = new Thickness(20) }
            };
            window.Show();
            return Task.FromResult(new ProgressDialogController(window));
        }
    }
}
