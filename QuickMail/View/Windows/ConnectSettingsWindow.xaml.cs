/*
 * Drives a connection-setup dialog as a small state machine. One content presenter shows a
 * standard form, an extended form, a waiting view or a success view, and _currentState records
 * which one is shown. From the standard form, Accept validates the fields and asks
 * ConnectionSetupWorker.DetectServer to work out the servers from the address and password. It
 * then runs a test through TestConnectionController and waits for the completion event. If both
 * results are true, the dialog moves to the success view and then closes with a true DialogResult;
 * any false result drops to the extended form, which saves its own fields directly on Accept.
 */
using System.Windows;
using System.Windows.Controls;
using QuickMail.BusinessLogic;
using static QuickMail.DataModels.StaticFields;
using QuickMail.View.Controls;

namespace QuickMail.View.Windows
{
    /// <summary>
    /// Interaction logic for ConnectSettingsWindow.xaml
    /// </summary>
    public partial class ConnectSettingsWindow
    {
        private readonly ExtendedConnectSettings _extendedConnectSettings;
        private readonly StandartConnectSettings _standartConnectSettings = new StandartConnectSettings();
        private readonly WaitConnect _waitConnect = new WaitConnect();
        private readonly SuccessConnect _successConnect = new SuccessConnect();
        private readonly TestConnectionController _tcController;

        /// <summary>
        /// Decides which action Accept and the mode button take, so it is set every time
        /// ConnectContentPresenter.Content is swapped.
        /// </summary>
        private StateEnum _currentState;

        private enum StateEnum
        {
            Standart,
            Extention,
            Wait,
            Success
        }
        public ConnectSettingsWindow(TestConnectionController tcController)
        {
            InitializeComponent();

            Title = Lang.ConnectSettingsWindow.Title;
            SwitchModeButton.Content = Lang.ConnectSettingsWindow.ExtendedSetup;
            AcceptButton.Content = Lang.ConnectSettingsWindow.Next;
            CancelButton.Content = Lang.ConnectSettingsWindow.Cancel;

            _tcController = tcController;
            _extendedConnectSettings = new ExtendedConnectSettings(tcController);
            SwitchToStandartMode();
        }

        /// <summary>
        /// Wait has no case, so Accept does nothing while a test is running.
        /// </summary>
        private void Accept_OnClick(object sender, RoutedEventArgs e)
        {
            switch (_currentState)
            {
                case StateEnum.Standart:
                    SwitchToWaitConnect();
                    break;
                case StateEnum.Extention:
                    ExtendedApplySettings();
                    break;
                case StateEnum.Success:
                    DialogResult = true;
                    break;
            }
        }

        /// <summary>
        /// Every state except Extention goes to the extended form, Wait included. Leaving Wait this
        /// way keeps OnTestConnectionComplete subscribed, so the finished test still switches the
        /// view afterwards.
        /// </summary>
        private void ChangeType_OnClick(object sender, RoutedEventArgs e)
        {
            switch (_currentState)
            {
                case StateEnum.Standart:
                case StateEnum.Wait:
                case StateEnum.Success:
                    SwitchToExtendedMode();
                    break;
                case StateEnum.Extention:
                    SwitchToStandartMode();
                    break;
            }
        }

        private void SwitchToStandartMode()
        {
            SwitchModeButton.Content = Lang.ConnectSettingsWindow.ExtendedSetup;
            AcceptButton.Content = Lang.ConnectSettingsWindow.Next;

            _standartConnectSettings.LoadSettings();
            ConnectContentPresenter.Content = _standartConnectSettings;
            _currentState = StateEnum.Standart;
        }

        private void SwitchToExtendedMode()
        {
            // Servers are detected from the entered address and password only when one of the four
            // stored mail or server settings is empty and the standard fields pass validation. The
            // detection result is not checked here.
            if ((string.IsNullOrEmpty(Properties.Settings.Default.GetEmail)) || (string.IsNullOrEmpty(Properties.Settings.Default.GetServer)) ||
                (string.IsNullOrEmpty(Properties.Settings.Default.SendEmail)) || (string.IsNullOrEmpty(Properties.Settings.Default.SendServer)))
            {
                if (_standartConnectSettings.CheckingFields())
                {
                    ConnectionSetupWorker.DetectServer(string.Empty, _standartConnectSettings.EmailTextBox.Text.Trim(),
                                                        _standartConnectSettings.UserPasswordBox.Password);

                }
            }

            SwitchModeButton.Content = Lang.ConnectSettingsWindow.StandartSetup;
            AcceptButton.Content = Lang.ConnectSettingsWindow.Apply;

            _extendedConnectSettings.LoadSettings();
            ConnectContentPresenter.Content = _extendedConnectSettings;
            _currentState = StateEnum.Extention;
        }

        private void SwitchToWaitConnect()
        {
            // Invalid fields leave both the state and the view unchanged.
            if (!_standartConnectSettings.CheckingFields()) return;
            ConnectContentPresenter.Content = _waitConnect;
            _currentState = StateEnum.Wait;

            // The handler is subscribed before the test starts, so a completion raised during
            // RunTestConnection is not missed. The handler removes itself when it runs.
            _tcController.TestConnectionComplete += OnTestConnectionComplete;

            // The test is started whether or not detection reports success.
            if (ConnectionSetupWorker.DetectServer(string.Empty, _standartConnectSettings.EmailTextBox.Text.Trim(), _standartConnectSettings.UserPasswordBox.Password))
            {
                _tcController.RunTestConnection();
                return;
            }

            _tcController.RunTestConnection();
        }

        private void OnTestConnectionComplete(bool incomingResult, bool outgoingResult)
        {
            // Unsubscribing first means each Accept from the standard form handles exactly one
            // completion; without this, repeated attempts would stack handlers.
            _tcController.TestConnectionComplete -= OnTestConnectionComplete;
            // Success needs both results to be true. For example, incoming true and outgoing false
            // falls through to the extended form, with each result passed to its status display.
            if (incomingResult)
            {
                if (outgoingResult)
                {
                    SwitchToSuccessConnect();
                    return;
                }
            }

            SwitchToExtendedMode();
            _extendedConnectSettings.ShowIncomingStatus(incomingResult);
            _extendedConnectSettings.ShowOutgoingStatus(outgoingResult);
        }

        private void SwitchToSuccessConnect()
        {
            // The mode button keeps its text from the previous state; Accept now closes the dialog
            // with a true DialogResult.
            AcceptButton.Content = Lang.ConnectSettingsWindow.Finish;
            ConnectContentPresenter.Content = _successConnect;
            _currentState = StateEnum.Success;
        }

        private void ExtendedApplySettings()
        {
            // Settings are saved only after the extended fields validate; DialogResult true then
            // closes the dialog.
            if (!_extendedConnectSettings.CheckingFields()) return;
            _extendedConnectSettings.SaveSettings();
            DialogResult = true;
        }
    }
}
