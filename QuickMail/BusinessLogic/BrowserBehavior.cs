using System.Windows;
using System.Windows.Controls;

namespace QuickMail.BusinessLogic
{
    /// <summary>
    /// Attached Html property of a WebBrowser: setting it shows the text in that browser.
    /// </summary>
    public static class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowserBehavior),
                                                new FrameworkPropertyMetadata(OnHtmlChanged));

        public static string GetHtml(WebBrowser browser)
        {
            return (string)browser.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser browser, string value)
        {
            browser.SetValue(HtmlProperty, value);
        }

        private static void OnHtmlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a WebBrowser reacts; on any other element the value is stored and nothing is
            // shown.
            var browser = d as WebBrowser;
            // Null becomes an empty string, so clearing the property shows a blank page.
            if (browser != null) browser.NavigateToString((string)e.NewValue ?? string.Empty);
        }
    }
}
