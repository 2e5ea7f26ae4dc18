using System.ComponentModel;
using System.Windows.Forms;
using HigLabo.Net.Imap;
using HigLabo.Net.Pop3;
using HigLabo.Net.Smtp;
using QuickMail.Properties;

namespace QuickMail.BusinessLogic
{
  public class TestConnectionController
  {
    #region Fields

    /// <summary>
    /// The WinForms timer raises Tick on the thread that started it, so the ten-second timeout and
    /// its completion event arrive on the UI thread.
    /// </summary>
    private readonly Timer ConnectTimer = new Timer { Interval = 10000 };
    private BackgroundWorker ConnectBgw = new BackgroundWorker { WorkerSupportsCancellation = true };

    #endregion


    #region AdditionalTypes

    public delegate void TestConnectionHandler(bool incomingResult, bool outgoingResult);
    public event TestConnectionHandler TestConnectionComplete;

    #endregion


    #region Methods

    public bool CheckConnectSettings()
    {
      if (string.IsNullOrEmpty(Settings.Default.GetEmail) ||
          string.IsNullOrEmpty(Settings.Default.GetServer) ||
          Settings.Default.GetPort == 0 ||
          string.IsNullOrEmpty(Settings.Default.SendEmail) ||
          string.IsNullOrEmpty(Settings.Default.SendServer) ||
          Settings.Default.SendPort == 0)
      {
        return false;
      }
      return true;
    }

    public void RunTestConnection()
    {
      // Each test starts from failed results, so a timeout never reports an earlier run's success.
      IncomingTestResult = OutgoingTestResult = false;

      // A worker still running from an earlier test cannot be restarted, so it is cancelled, its
      // handlers are detached and a fresh worker takes its place; the old one keeps running but can
      // no longer report or write the results.
      if (ConnectBgw.IsBusy)
      {
        ConnectBgw.CancelAsync();
        ConnectBgw.DoWork -= ConnectBgwOnDoWork;
        ConnectBgw.RunWorkerCompleted -= ConnectBgwOnRunWorkerCompleted;
        ConnectBgw.Dispose();
        ConnectBgw = new BackgroundWorker { WorkerSupportsCancellation = true };
      }

      ConnectBgw.DoWork += ConnectBgwOnDoWork;
      ConnectBgw.RunWorkerCompleted += ConnectBgwOnRunWorkerCompleted;
      ConnectBgw.RunWorkerAsync();

      // Tick is detached again in both completion paths, so each run adds exactly one handler.
      ConnectTimer.Tick += ConnectTimerOnTick;
      ConnectTimer.Start();
    }

    #endregion


    #region PrivateMethods

    private void ConnectBgwOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
    {
      // A worker cancelled by a timeout or by a newer test writes no results, so they stay those of
      // the current run.
      var worker = (BackgroundWorker) sender;
      bool incomingResult;

      // Server type 0 is the first combo item (IMAP); any other index is treated as POP3.
      if (Settings.Default.GetServerType == 0)
      {
        using (
          var imapClient = new ImapClient(Settings.Default.GetServer)
                            {
                              Port = Settings.Default.GetPort,
                              UserName = Settings.Default.GetEmail,
                              Password = CryptWorker.Decrypt(Settings.Default.GetPassword),
                              Ssl = Settings.Default.GetUseSsl
                            })
          incomingResult = TestConnectionWorker.ImapTestConnection(imapClient);
      }
      else
      {
        using (
          var pop3Client = new Pop3Client(Settings.Default.GetServer)
                            {
                              Port = Settings.Default.GetPort,
                              UserName = Settings.Default.GetEmail,
                              Password = CryptWorker.Decrypt(Settings.Default.GetPassword),
                              Ssl = Settings.Default.GetUseSsl
                            })
          incomingResult = TestConnectionWorker.Pop3TestConnection(pop3Client);
      }
      if (!worker.CancellationPending) IncomingTestResult = incomingResult;
      
      // The outgoing test always runs after the incoming one, so both share the same ten-second
      // budget.
      using (
        var smtpClient = new SmtpClient(Settings.Default.SendServer)
                          {
                            AuthenticateMode = HelpWorker.GetAuthenticateMode(),
                            EncryptedCommunication = HelpWorker.GetCryptType(),
                            Port = Settings.Default.SendPort,
                            UserName = Settings.Default.SendEmail,
                            Password = CryptWorker.Decrypt(Settings.Default.SendPassword)
                          })
      {
        var outgoingResult = TestConnectionWorker.SmtpTestConnection(smtpClient);
        if (!worker.CancellationPending) OutgoingTestResult = outgoingResult;
      }
    }

    /// <summary>
    /// Runs when the work ends before the timer fires; it stops the timer so the result is reported
    /// only once.
    /// </summary>
    private void ConnectBgwOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
    {
      ConnectBgw.DoWork -= ConnectBgwOnDoWork;
      ConnectBgw.RunWorkerCompleted -= ConnectBgwOnRunWorkerCompleted;

      ConnectTimer.Tick -= ConnectTimerOnTick;
      ConnectTimer.Stop();

      if (TestConnectionComplete != null)
        TestConnectionComplete(IncomingTestResult, OutgoingTestResult);
    }

    /// <summary>
    /// On timeout the handlers are detached before reporting, so a late-finishing worker raises no
    /// second completion.
    /// </summary>
    private void ConnectTimerOnTick(object sender, System.EventArgs eventArgs)
    {
      // CancelAsync only sets a flag; the work checks it only before writing a result, so the
      // connection attempts go on in the background.
      ConnectBgw.CancelAsync();

      ConnectBgw.DoWork -= ConnectBgwOnDoWork;
      ConnectBgw.RunWorkerCompleted -= ConnectBgwOnRunWorkerCompleted;

      ConnectTimer.Tick -= ConnectTimerOnTick;
      ConnectTimer.Stop();

      // Results not yet written by the worker are reported as they stand, which is false.
      if (TestConnectionComplete != null)
        TestConnectionComplete(IncomingTestResult, OutgoingTestResult);
    }

    #endregion

    #region Fields

    public bool IncomingTestResult;
    public bool OutgoingTestResult;

    #endregion
  }
}
