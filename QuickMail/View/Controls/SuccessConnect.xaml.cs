/*
 * Shows the localized success message when a connection setup succeeds.
 */
using System.Windows.Controls;
using QuickMail.DataModels;

namespace QuickMail.View.Controls
{

    public partial class SuccessConnect
    {
        public SuccessConnect()
        {
            InitializeComponent();
            SuccessTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.SuccessSetup;
        }
    }
}
