/*
 * Binds the connection-settings panel to Settings.Default and runs connection tests through a
 * TestConnectionController. LoadSettings fills the controls from the stored settings and decrypts
 * both passwords. SaveSettings writes the values back, encrypts the passwords and persists them. A
 * test click validates the fields and saves them before it starts the controller, because the
 * controller reads its server data from Settings.Default, not from the controls. While a test
 * runs, both status lines show the wait text and the button stays disabled until the controller's
 * completion event arrives.
 */
using System;
using System.Windows.Controls;
using System.Globalization;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;
using QuickMail.Properties;

namespace QuickMail.View.Controls
{
  public partial class ExtendedConnectSettings
  {
    #region Fields

    /// <summary>
    /// Supplied by the caller; this control subscribes to its completion event only while a test it
    /// started is pending.
    /// </summary>
    private readonly TestConnectionController _tcController;
    #endregion


    #region Ctor

    public ExtendedConnectSettings(TestConnectionController tcController)
    {
      InitializeComponent();
      // Labels are set after InitializeComponent, since the named controls exist only once it has
      // run.
      SetCurrentTranslate();
      _tcController = tcController;
    }

    #endregion


    #region Methods

    /// <summary>
    /// The server, port, e-mail and password labels use the same text in the incoming and outgoing
    /// sections; the server and port tooltips differ per section.
    /// </summary>
    private void SetCurrentTranslate()
    {
      GetServerTypeTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.GetServerType;
      GetServerTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Server;
      GetServerTextBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.GetServerTt;
      GetPortTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Port;
      GetPortTextBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.GetPortTt;
      GetSafetyConnectionCheckBox.Content = StaticFields.Lang.ConnectSettingsWindow.SafetyConnection;
      GetSafetyConnectionCheckBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.SafetyConnectionTt;
      GetEmailTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Email;
      GetEmailTextBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.EmailTt;
      GetPasswordTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Password;
      GetPasswordBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.PasswordTt;
      GetStatusTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Status;

      SendServerTypeTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.SendServerType;
      SendServerTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Server;
      SendServerTextBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.SendServerTt;
      SendPortTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Port;
      SendPortTextBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.SendPortTt;
      SendCryptTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Encryption;
      SendAuthenticationTypeTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Authentication;
      SendEmailTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Email;
      SendEmailTextBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.EmailTt;
      SendPasswordTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Password;
      SendPasswordBox.ToolTip = StaticFields.Lang.ConnectSettingsWindow.PasswordTt;
      SendStatusTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.Status;
      TestConnectionButton.Content = StaticFields.Lang.ConnectSettingsWindow.TestConnection;
    }

    /// <summary>
    /// The combo boxes take the stored indexes directly, so item order in the markup must match the
    /// stored values; for example, GetServerType 0 selects the first item, which the controller
    /// tests as IMAP.
    /// </summary>
    public void LoadSettings()
    {
      GetServerTypeComboBox.SelectedIndex = Settings.Default.GetServerType;
      GetServerTextBox.Text = Settings.Default.GetServer;
      GetPortTextBox.Text = Settings.Default.GetPort.ToString(CultureInfo.InvariantCulture);
      GetSafetyConnectionCheckBox.IsChecked = Settings.Default.GetUseSsl;
      GetEmailTextBox.Text = Settings.Default.GetEmail;
      GetPasswordBox.Password = CryptWorker.Decrypt(Settings.Default.GetPassword);

      SendServerTextBox.Text = Settings.Default.SendServer;
      SendPortTextBox.Text = Settings.Default.SendPort.ToString(CultureInfo.InvariantCulture);
      SendCryptTypeComboBox.SelectedIndex = Settings.Default.SendCryptType;
      SendAuthenticationTypeComboBox.SelectedIndex = Settings.Default.SendAutinfecationType;
      SendEmailTextBox.Text = Settings.Default.SendEmail;
      SendPasswordBox.Password = CryptWorker.Decrypt(Settings.Default.SendPassword);
    }

    /// <summary>
    /// UInt16.Parse throws on an empty, non-numeric or out-of-range port such as 70000, so
    /// CheckingFields must pass first, as in TestConnect_OnClick. SelectedIndex is stored as is,
    /// which is -1 when nothing is selected.
    /// </summary>
    public void SaveSettings()
    {
      Settings.Default.GetServer = GetServerTextBox.Text.Trim();
      Settings.Default.GetServerType = GetServerTypeComboBox.SelectedIndex;
      Settings.Default.GetPort = UInt16.Parse(GetPortTextBox.Text.Trim());
      Settings.Default.GetUseSsl = GetSafetyConnectionCheckBox.IsChecked.GetValueOrDefault();
      Settings.Default.GetEmail = GetEmailTextBox.Text.Trim();
      Settings.Default.GetPassword = CryptWorker.Encrypt(GetPasswordBox.Password);

      Settings.Default.SendServer = SendServerTextBox.Text.Trim();
      Settings.Default.SendPort = UInt16.Parse(SendPortTextBox.Text.Trim());
      Settings.Default.SendCryptType = SendCryptTypeComboBox.SelectedIndex;
      Settings.Default.SendAutinfecationType = SendAuthenticationTypeComboBox.SelectedIndex;
      Settings.Default.SendEmail = SendEmailTextBox.Text.Trim();
      Settings.Default.SendPassword = CryptWorker.Encrypt(SendPasswordBox.Password);
      // The controller's worker reads these same Settings.Default values, so a test started right
      // after this call uses what was just entered.
      Settings.Default.Save();
    }

    /// <summary>
    /// Every check runs even after one fails, so all bad fields are marked in one pass. A port
    /// passes anywhere from 0 to 65535, so 0 is accepted here although CheckConnectSettings treats
    /// port 0 as missing.
    /// </summary>
    public bool CheckingFields()
    {
      bool result = true;
      if (string.IsNullOrEmpty(GetServerTextBox.Text.Trim()))
      {
        GetServerTextBox.Background = StaticFields.ErrorColorBrush;
        result = false;
      }

      if (!UInt16.TryParse(GetPortTextBox.Text.Trim(), out _))
      {
        GetPortTextBox.Background = StaticFields.ErrorColorBrush;
        result = false;
      }

      if (string.IsNullOrEmpty(GetEmailTextBox.Text.Trim()))
      {
        GetEmailTextBox.Background = StaticFields.ErrorColorBrush;
        result = false;
      }
      
      if (string.IsNullOrEmpty(SendServerTextBox.Text.Trim()))
      {
        SendServerTextBox.Background = StaticFields.ErrorColorBrush;
        result = false;
      }
      // Only the two outgoing checks move focus; the e-mail check comes last, so when both fail,
      // focus ends on the e-mail box.
      if (!UInt16.TryParse(SendPortTextBox.Text.Trim(), out _))
      {
        SendPortTextBox.Background = StaticFields.ErrorColorBrush;
        SendPortTextBox.Focus();
        result = false;
      }

      if (string.IsNullOrEmpty(SendEmailTextBox.Text.Trim()))
      {
        SendEmailTextBox.Background = StaticFields.ErrorColorBrush;
        SendEmailTextBox.Focus();
        result = false;
      }
      return result;
    }

    public void ShowIncomingStatus(bool status)
    {
      if (status)
      {
        GetConnectionStatusTextBlock.Foreground = StaticFields.SuccessTextColorBrush;
        GetConnectionStatusTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.SuccessConnection;
      }
      else
      {
        GetConnectionStatusTextBlock.Foreground = StaticFields.ErrorTextColorBrush;
        GetConnectionStatusTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.ErrorConnection;
      }
    }

    public void ShowOutgoingStatus(bool status)
    {
      if (status)
      {
        SendConnectionStatusTextBlock.Foreground = StaticFields.SuccessTextColorBrush;
        SendConnectionStatusTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.SuccessConnection;
      }
      else
      {
        SendConnectionStatusTextBlock.Foreground = StaticFields.ErrorTextColorBrush;
        SendConnectionStatusTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.ErrorConnection;
      }
    }

    /// <summary>
    /// The button stays disabled until OnTestConnectionComplete, so a second click cannot subscribe
    /// the handler again and start another test while one is pending.
    /// </summary>
    private void ShowWaitStatus()
    {
      GetConnectionStatusTextBlock.Foreground = SendConnectionStatusTextBlock.Foreground = StaticFields.NormalTextColorBrush;
      GetConnectionStatusTextBlock.Text = SendConnectionStatusTextBlock.Text = StaticFields.Lang.ConnectSettingsWindow.WaitConnection;
      TestConnectionButton.IsEnabled = false;
    }

    #endregion


    #region Events

    /// <summary>
    /// If validation fails, nothing is saved and no test runs.
    /// </summary>
    private void TestConnect_OnClick(object sender, System.Windows.RoutedEventArgs e)
    {
      if(!CheckingFields()) return;
      SaveSettings();
      ShowWaitStatus();

      // Subscribed per test and removed in OnTestConnectionComplete, so each completion runs this
      // handler once and the shared controller does not hold the control.
      _tcController.TestConnectionComplete += OnTestConnectionComplete;
      _tcController.RunTestConnection();
    }

    /// <summary>
    /// The controller raises this once per test, either when its worker completes or when its
    /// 10-second timer fires first; in the timer case, results the worker has not yet written
    /// arrive as false.
    /// </summary>
    private void OnTestConnectionComplete(bool incomingResult, bool outgoingResult)
    {
      _tcController.TestConnectionComplete -= OnTestConnectionComplete;
      ShowIncomingStatus(incomingResult);
      ShowOutgoingStatus(outgoingResult);
      TestConnectionButton.IsEnabled = true;
    }

    #endregion
  }
}
