/*
 * Shows the localized wait message while a connection is being set up.
 */
using System.Windows.Controls;
using QuickMail.DataModels;

namespace QuickMail.View.Controls
{

    public partial class WaitConnect
    {
        public WaitConnect()
        {
            InitializeComponent();
            WaitTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.WaitSetup;
        }
    }
}
