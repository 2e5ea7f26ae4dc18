using System.Windows;
using System.Net.Mail;

using QuickMail.View.Windows;

namespace QuickMail
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
