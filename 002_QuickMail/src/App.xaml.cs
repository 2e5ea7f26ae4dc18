using System.Windows;
using System.Net.Mail;

using QuickMail.Model;
using QuickMail.View.Windows;
using QuickMail.ViewModel;

namespace QuickMail
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
