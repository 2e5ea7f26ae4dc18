/*
 * Code-behind for the main mail window. It builds two reusable views, a letter list and a
 * single-message view, and swaps them in DataPresenter in response to rule selection, search,
 * clicks, routed navigation commands and notification balloons. At start it picks a localisation
 * file, then after loading either tests the saved connection or runs a first-run wizard of MahApps
 * dialogs that detects the server from an email and password. Both paths report through
 * TestConnectionComplete, and a passed test starts mail checking; events from the mails controller
 * refresh the visible list and show tray balloons on the UI thread. Minimizing hides the window,
 * and the tray icon and its menu bring it back.
 */
namespace QuickMail.View.Windows
{
    #region Using Directives

    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using QuickMail.BusinessLogic;
    using QuickMail.DataModels;
    using QuickMail.Properties;
    using QuickMail.View.Controls;
    using QuickMail.ViewModels;

    #endregion

    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region Static Fields

        /// <summary>
        /// Routed commands registered with MessageControl as owner type. Controls raise them and
        /// they route up to this window, where the CommandBindings added in the constructor handle
        /// them.
        /// </summary>
        private static readonly RoutedCommand _backCommand = new RoutedCommand("Back", typeof(MessageControl));

        private static readonly RoutedCommand _nextMessageCommand = new RoutedCommand("NextMessage",
                                                                                      typeof(MessageControl));

        private static readonly RoutedCommand _previousMessageCommand = new RoutedCommand("PreviousMessage",
                                                                                          typeof(MessageControl));

        private static readonly RoutedCommand _deleteMessageCommand = new RoutedCommand("DeleteMessage",
                                                                                        typeof(MessageControl));

        #endregion

        #region Fields

        /// <summary>
        /// Shared with ConnectSettingsWindow. Its TestConnectionComplete event is subscribed again
        /// before each RunTestConnection, and each handler removes itself when it fires.
        /// </summary>
        private readonly TestConnectionController _tcController = new TestConnectionController();

        /// <summary>
        /// Raises LetterSended, LetterNotSended and LetterReceived. Their handlers do UI work
        /// through Dispatcher.Invoke, so they can be raised from another thread.
        /// </summary>
        private readonly MailsController _mailsController = new MailsController();

        /// <summary>
        /// One instance is reused for every opened letter; DataPresenter.Content switches between
        /// it and _lettersControl, which decides which view is visible.
        /// </summary>
        private readonly MessageControl _messageControl;

        private readonly LettersControl _lettersControl;

        /// <summary>
        /// Position of the shown letter in _lettersControl.CurrentLetters. It is set when a letter
        /// is clicked and moved by the next and previous commands, and both navigation buttons are
        /// enabled from it.
        /// </summary>
        private int _messageIndex;

        /// <summary>
        /// Result of the login dialog; null when the user cancels it.
        /// </summary>
        private LoginDialogData _loginDialogData;

        /// <summary>
        /// Opened in ShowAuthorizationDialog before the test run, and closed by
        /// OnTestConnectionCompleteAsync, which therefore depends on it being set first.
        /// </summary>
        private ProgressDialogController _progressDialogController;

        /// <summary>
        /// Last status passed to SetConnectionStatus, so SetCurrentTranslate can rebuild the text;
        /// it starts as Wait, the enum value 0.
        /// </summary>
        private CurrentConnectionStatus _connectionStatus;

        #endregion

        #region Properties

        /// <summary>
        /// Назад
        /// </summary>
        public static RoutedCommand BackCommand
        {
            get
            {
                return _backCommand;
            }
        }

        /// <summary>
        /// Следующее сообщение
        /// </summary>
        public static RoutedCommand NextMessageCommand
        {
            get
            {
                return _nextMessageCommand;
            }
        }

        /// <summary>
        /// Предыдущее сообщение
        /// </summary>
        public static RoutedCommand PreviousMessageCommand
        {
            get
            {
                return _previousMessageCommand;
            }
        }

        /// <summary>
        /// Удалить сообщение
        /// </summary>
        public static RoutedCommand DeleteMessageCommand
        {
            get
            {
                return _deleteMessageCommand;
            }
        }

        #endregion

        #region ConstructorAndDestructor

        /// <summary>
        /// Конструктор
        /// </summary>
        public MainWindow()
        {
            // The language must be loaded before the window content is translated below.
            CheckingFirstStart();
            
            InitializeComponent();
            // Needs both the named elements created by InitializeComponent and the
            // StaticFields.Lang loaded by CheckingFirstStart, hence this order.
            SetCurrentTranslate();

            CommandBindings.Add(new CommandBinding(BackCommand, OnBackCommandExecute));
            CommandBindings.Add(new CommandBinding(NextMessageCommand, OnNextMessageExecute));
            CommandBindings.Add(new CommandBinding(PreviousMessageCommand, OnPreviousMessageExecute));
            CommandBindings.Add(new CommandBinding(DeleteMessageCommand, OnDeleteMessageExecute));

            _messageControl = new MessageControl();

            _lettersControl = new LettersControl();           
            // A click on a letter in the list opens it in the message view.
            _lettersControl.MessageClicked += LettersControlOnMessageClicked;
            // The letter list is the first view shown.
            DataPresenter.Content = _lettersControl;

            // Selecting a rule in the tree loads its letters into the list.
            MainRulesControl.RulesTreeView.SelectedItemChanged += RulesTreeView_SelectedItemChanged;
            MainRulesControl.Load();

            // All three mail events refresh the list for the letter's rule and may show a balloon.
            _mailsController.LetterSended += MailsControllerOnLetterSended;
            _mailsController.LetterNotSended += MailsControllerOnLetterNotSended;
            _mailsController.LetterReceived += MailsControllerOnLetterReceived;

            // Connection checking waits for Loaded, so any test or dialog starts once the window
            // is shown.
            Loaded += OnLoaded;            

            // The stored check period is given a floor of 30000 and saved when raised. For
            // example, a saved 10000 becomes 30000.
            if (Settings.Default.CheckFoldersPeriod < 30000)
            {
                Settings.Default.CheckFoldersPeriod = 30000;
                Settings.Default.Save();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Проверка: запускается Программа в первый раз или нет
        /// </summary>
        private void CheckingFirstStart()
        {
            // English is loaded first so StaticFields.Lang is set in every case; one of the
            // branches below then replaces it.
            var pathToFirstLanguage = System.AppDomain.CurrentDomain.BaseDirectory + @"Languages\English.xml";
            StaticFields.Lang = HelpWorker.GetLocalisation(pathToFirstLanguage);

            if (Settings.Default.IsFirstStart)
            {
                var path = System.AppDomain.CurrentDomain.BaseDirectory + @"Languages\English.xml";

                // Only the two-letter culture code picks the file: "ru" gives Russian, "de" gives
                // Deutsch, and any other code, such as "fr", keeps English.
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ru":
                        path = System.AppDomain.CurrentDomain.BaseDirectory + @"Languages\Russian.xml";
                        break;
                    case "de":
                        path = System.AppDomain.CurrentDomain.BaseDirectory + @"Languages\Deutsch.xml";
                        break;
                }

                StaticFields.Lang = HelpWorker.GetLocalisation(path);
                // The chosen path is saved and IsFirstStart cleared, so this branch runs once and
                // later starts load the saved path instead.
                Settings.Default.LanguagePath = path;
                Settings.Default.IsFirstStart = false;
                Settings.Default.Save();

                return;
            }

            StaticFields.Lang = HelpWorker.GetLocalisation(Settings.Default.LanguagePath);
        }

        /// <summary>
        /// Установка текушего переводта
        /// </summary>
        private void SetCurrentTranslate()
        {
            // Called at construction and again after common settings are confirmed, so every text
            // in the window follows the current StaticFields.Lang.
            QuickMailWindow.Title = StaticFields.Lang.MainWindow.Title;

            ConnectSettingsButton.ToolTip = StaticFields.Lang.MainWindow.ConnectSettings;
            CommonSettingsButton.ToolTip = StaticFields.Lang.MainWindow.CommonSettings;
            AboutButton.ToolTip = StaticFields.Lang.MainWindow.About;

            RulesGroupBox.Header = StaticFields.Lang.MainWindow.RulesForFolders;
            ListOfLettersGroupBox.Header = StaticFields.Lang.MainWindow.ListOfMails;

            ShowMenuItem.Header = StaticFields.Lang.TaskbarIconMenu.Show;
            HideMenuItem.Header = StaticFields.Lang.TaskbarIconMenu.Hide;
            ExitMenuItem.Header = StaticFields.Lang.TaskbarIconMenu.Exit;

            // The text is rebuilt from _connectionStatus, so after a language change the status line
            // matches the current connection state. The image is left as it is.
            switch (_connectionStatus)
            {
                case CurrentConnectionStatus.Wait:
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.WaitConnect;
                    break;
                case CurrentConnectionStatus.Configure:
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.ConfigureConnect;
                    break;
                case CurrentConnectionStatus.Success:
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.SuccessConnect;
                    break;
                case CurrentConnectionStatus.Error:
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.ErrorConnect;
                    break;
            }
        }

        /// <summary>
        /// Установка иконки и текста статусной строки подключения к почтовому серверу
        /// </summary>
        /// <param name="status">Статус подключения</param>
        private void SetConnectionStatus(CurrentConnectionStatus status)
        {
            // Configure and Error use the same image and differ only in their text.
            switch (status)
            {
                case CurrentConnectionStatus.Wait:
                    StatusImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/disconnected-32.png"));
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.WaitConnect;
                    break;
                case CurrentConnectionStatus.Configure:
                    StatusImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/disconnected2-32.png"));
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.ConfigureConnect;
                    break;
                case CurrentConnectionStatus.Success:
                    StatusImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/connected2-32.png"));
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.SuccessConnect;
                    break;
                case CurrentConnectionStatus.Error:
                    StatusImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/QuickMail;component/Resources/disconnected2-32.png"));
                    StatusTextBlock.Text = StaticFields.Lang.MainWindow.Status.ErrorConnect;
                    break;
            }

            // Stored after the UI is updated, so a later language change rebuilds the matching
            // text.
            _connectionStatus = status;
        }

        private void OnTestConnectionComplete(bool incomingResult, bool outgoingResult)
        {
            // The handler unsubscribes itself before anything else, so one test run gives one
            // reply. Every caller subscribes again before each RunTestConnection, so handlers do
            // not pile up when settings are opened many times.
            _tcController.TestConnectionComplete -= OnTestConnectionComplete;
            // Success needs both the incoming and the outgoing test to pass; only then does mail
            // checking start with the rules held by MainRulesControl.
            if (incomingResult && outgoingResult)
            {
                SetConnectionStatus(CurrentConnectionStatus.Success);
                _mailsController.RunCheckMails(MainRulesControl.RuleVms);
            }
            else
            {
                SetConnectionStatus(CurrentConnectionStatus.Error);
            }
        }
               
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // With saved settings that pass CheckConnectSettings the connection is tested at once;
            // otherwise the setup wizard runs and the status shows Configure.
            if (_tcController.CheckConnectSettings())
            {                
                _tcController.TestConnectionComplete += OnTestConnectionComplete;
                _tcController.RunTestConnection();
            }
            else
            {
                // ShowAuthorizationDialog is async void and returns at its first await, so the
                // status below is set while the welcome dialog is still open.
                ShowAuthorizationDialog();               
                SetConnectionStatus(CurrentConnectionStatus.Configure);
            }
        }

        private async void ShowAuthorizationDialog()
        {
            // The accented scheme is set on the window's dialog options, which the welcome and
            // login dialogs then copy.
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            var messageDialogResult = await ShowWelcomeDialog();
            // Declining the welcome question ends the wizard, leaving the status at Configure.
            if (messageDialogResult == MessageDialogResult.Negative)
            {
                return;
            }
     
            // The login dialog is shown again until CheckingFields accepts it: either the user
            // cancelled (null) or the username is a valid email.
            do
            {
                _loginDialogData = null;

                // Show the Login Dialog
                this._loginDialogData = await this.ShowLoginAsync(
                                            StaticFields.Lang.WelcomeDialog.Title,
                                            StaticFields.Lang.WelcomeDialog.Configure,
                                            new LoginDialogSettings
                                            {
                                                ColorScheme = this.MetroDialogOptions.ColorScheme,
                                                UsernameWatermark = StaticFields.Lang.WelcomeDialog.EmailWatermark,
                                                PasswordWatermark = StaticFields.Lang.WelcomeDialog.PasswordWatermark
                                            });
            }
            while (!CheckingFields());

            // A null result means the login dialog was cancelled, so nothing more happens.
            if (_loginDialogData != null)
            {
                // Show the progress dialog...
                _progressDialogController =
                    await
                    this.ShowProgressAsync(
                        StaticFields.Lang.WelcomeDialog.Wait,
                        StaticFields.Lang.WelcomeDialog.ConfiguringTheConnection);

                // The server is detected from the entered email and password with an empty first
                // argument, and the connection is then tested.
                ConnectionSetupWorker.DetectServer(string.Empty, _loginDialogData.Username, _loginDialogData.Password);
               
                // The async handler is used here because it must close the progress dialog opened
                // above.
                _tcController.TestConnectionComplete += OnTestConnectionCompleteAsync;
                _tcController.RunTestConnection();
            }         
        }

        private async void OnTestConnectionCompleteAsync(bool incomingResult, bool outgoingResult)
        {
            // The progress dialog is closed before any result dialog, so the two never overlap.
            await _progressDialogController.CloseAsync();
            
            // Removed so that later runs started from settings or Loaded do not also reach this
            // handler.
            _tcController.TestConnectionComplete -= OnTestConnectionCompleteAsync;
            if (incomingResult && outgoingResult)
            {
                SetConnectionStatus(CurrentConnectionStatus.Success);
                _mailsController.RunCheckMails(MainRulesControl.RuleVms);
                await ShowMessageAsync(StaticFields.Lang.WelcomeDialog.Congratulations, StaticFields.Lang.WelcomeDialog.SuccessComplete);

                _mailsController.RunCheckMails(MainRulesControl.RuleVms);
            }
            else
            {
                SetConnectionStatus(CurrentConnectionStatus.Error);
                await ShowMessageAsync(StaticFields.Lang.WelcomeDialog.Sorry, StaticFields.Lang.WelcomeDialog.FailureComplete);
            } 
        }

        /// <summary>
        /// Returns true for a cancelled dialog so the wizard's loop can end. It returns false when
        /// the username is null, blank after Trim, or not a valid email by HelpWorker.IsValidMail;
        /// the password is not checked. For example, "  " fails, while a valid address with
        /// surrounding spaces passes because it is trimmed.
        /// </summary>
        private bool CheckingFields()
        {
            if (_loginDialogData == null)
            {
                return true;
            }

            if (_loginDialogData.Username == null || string.IsNullOrEmpty(_loginDialogData.Username.Trim()) || !HelpWorker.IsValidMail(_loginDialogData.Username.Trim()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Two-button question with localised captions; its result is Affirmative or Negative.
        /// </summary>
        private async Task<MessageDialogResult> ShowWelcomeDialog()
        {
            var settings = new MetroDialogSettings()
                {
                    AffirmativeButtonText = StaticFields.Lang.WelcomeDialog.Affirmative,
                    NegativeButtonText = StaticFields.Lang.WelcomeDialog.Negative,
                    ColorScheme = this.MetroDialogOptions.ColorScheme
                };

            return await this.ShowMessageAsync(StaticFields.Lang.WelcomeDialog.Title, StaticFields.Lang.WelcomeDialog.QuestionConnectionSettings,
                                               MessageDialogStyle.AffirmativeAndNegative,
                                               settings);
        }

        private void ConnectSettings_OnClick(object sender, RoutedEventArgs e)
        {
            // Checking stops before the settings window opens; it starts again only through
            // OnTestConnectionComplete after the dialog returns true and the test passes.
            _mailsController.StopCheckMails();
            // The window gets the shared controller, so a test it runs uses the same instance and
            // event.
            var connectSettingsWindow = new ConnectSettingsWindow(_tcController) { Owner = this };
            var dialogResult = connectSettingsWindow.ShowDialog();

            if (dialogResult == true)
            {
                // Wait is shown until OnTestConnectionComplete sets Success or Error.
                SetConnectionStatus(CurrentConnectionStatus.Wait);
                _tcController.TestConnectionComplete += OnTestConnectionComplete;
                _tcController.RunTestConnection();
            }
        }

        private void CommonSettings_OnClick(object sender, RoutedEventArgs e)
        {
            var commonSettingsWindow = new CommonSettingsWindow() { Owner = this };
            var dialogResult = commonSettingsWindow.ShowDialog();

            if (dialogResult == true)
            {
                // The language is reloaded from the saved path, and then the window, the letter
                // list and the rules control are each translated again.
                StaticFields.Lang = XmlWorker.DeserializeLang(Settings.Default.LanguagePath);
                SetCurrentTranslate();
                _lettersControl.SetCurrentTranslate();
                MainRulesControl.SetCurrentTranslate();
            }
        }

        private void About_OnClick(object sender, RoutedEventArgs e)
        {
            var aboutWindow = new AboutWindow() { Owner = this };
            aboutWindow.ShowDialog();
        }

        /// <summary>
        /// Empty or whitespace-only text is ignored, and the list keeps its last content. Any other
        /// text searches with trimmed text and switches back to the list, even from an open
        /// message.
        /// </summary>
        private void SearchTextBox_OnTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(SearchTextBox.Text.Trim()))
            {
                return;
            }

            _lettersControl.Search(SearchTextBox.Text.Trim());
            DataPresenter.Content = _lettersControl;
        }

        /// <summary>
        /// Same search as typing, run on button click.
        /// </summary>
        private void Search_OnClick(object sender, RoutedEventArgs e)
        {   
            if (string.IsNullOrEmpty(SearchTextBox.Text.Trim()))
            {
                return;
            }

            _lettersControl.Search(SearchTextBox.Text.Trim());
            DataPresenter.Content = _lettersControl;
        }

        /// <summary>
        /// Minimizing hides the window so it lives only in the tray; the tray double click and the
        /// Show menu item restore it.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                Hide();
            }

            base.OnStateChanged(e);
        }

        /// <summary>
        /// A selection that is not a RuleVm is ignored; otherwise the letters of that rule's Id are
        /// loaded and the list is shown.
        /// </summary>
        private void RulesTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var ruleVm = MainRulesControl.RulesTreeView.SelectedItem as RuleVm;
            if (ruleVm == null)
            {
                return;
            }

            _lettersControl.Load(ruleVm.Id);
            DataPresenter.Content = _lettersControl;
        }

        /// <summary>
        /// Back always returns to the list view; the list itself is not reloaded.
        /// </summary>
        private void OnBackCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            DataPresenter.Content = _lettersControl;
        }

        /// <summary>
        /// The index moves first, then the buttons follow it. With 3 letters and index 1, the index
        /// becomes 2, Next is disabled because 2 equals 3 - 1, and Previous is enabled.
        /// </summary>
        private void OnNextMessageExecute(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            _messageIndex++;
            _messageControl.PreviousButton.IsEnabled = _messageIndex != 0;
            _messageControl.NextButton.IsEnabled = _messageIndex != (_lettersControl.CurrentLetters.Count - 1);
            _messageControl.Load(_lettersControl.CurrentLetters[_messageIndex]);
        }

        /// <summary>
        /// Mirror of next: with index 1 the index becomes 0, Previous is disabled and Next is
        /// enabled when the list has more than one letter.
        /// </summary>
        private void OnPreviousMessageExecute(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            _messageIndex--;
            _messageControl.PreviousButton.IsEnabled = _messageIndex != 0;
            _messageControl.NextButton.IsEnabled = _messageIndex != (_lettersControl.CurrentLetters.Count - 1);
            _messageControl.Load(_lettersControl.CurrentLetters[_messageIndex]);
        }

        /// <summary>
        /// The letter shown in the message view is deleted through the list control, and the list
        /// is shown again.
        /// </summary>
        private void OnDeleteMessageExecute(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            _lettersControl.DeleteLetter(_messageControl.CurrentLetterVm);
            DataPresenter.Content = _lettersControl;
        }

        private void LettersControlOnMessageClicked(LetterVm letterVm)
        {
            // The clicked letter's position sets the index, and the buttons follow from it. For
            // example, the first of 4 letters gives index 0, so Previous is disabled and Next
            // enabled.
            _messageIndex = _lettersControl.CurrentLetters.IndexOf(letterVm);
            _messageControl.PreviousButton.IsEnabled = _messageIndex != 0;
            _messageControl.NextButton.IsEnabled = _messageIndex != (_lettersControl.CurrentLetters.Count - 1);
            _messageControl.Load(letterVm);
            DataPresenter.Content = _messageControl;
        }

        /// <summary>
        /// Opens a letter from a balloon. The window is restored if minimized, both navigation
        /// buttons are disabled, and _messageIndex is left as it was, because the letter is shown
        /// outside the list's order.
        /// </summary>
        private void BalloonOnReadLetterOnClick(LetterVm letterVm)
        {
            if (WindowState == WindowState.Minimized)
            {
                Show();
                WindowState = WindowState.Normal;
            }

            _messageControl.PreviousButton.IsEnabled = false;
            _messageControl.NextButton.IsEnabled = false;
            _messageControl.Load(letterVm);
            DataPresenter.Content = _messageControl;
        }

        /// <summary>
        /// Refreshes the list for the letter's rule, and shows a balloon only when
        /// ShowNotifications is set; the other two mail handlers do the same.
        /// </summary>
        private void MailsControllerOnLetterSended(LetterVm letterVm)
        {
            UpdateLettersList(letterVm.RuleId);

            if (Settings.Default.ShowNotifications)
            {
                ShowQmBalloon(letterVm);
            }
        }

        private void MailsControllerOnLetterNotSended(LetterVm letterVm)
        {
            UpdateLettersList(letterVm.RuleId);

            if (Settings.Default.ShowNotifications)
            {
                ShowQmBalloon(letterVm);
            }
        }

        private void MailsControllerOnLetterReceived(LetterVm letterVm)
        {
            UpdateLettersList(letterVm.RuleId);

            if (Settings.Default.ShowNotifications)
            {
                ShowQmBalloon(letterVm);
            }
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke. The list is reloaded only when the
        /// letter's rule is the selected one and the list is the visible view, so an open message
        /// is never replaced. For example, a letter for rule 7 while rule 3 is selected changes
        /// nothing.
        /// </summary>
        private void UpdateLettersList(long ruleId)
        {
            this.Dispatcher.Invoke(
                () =>
                {
                    var ruleVm = MainRulesControl.RulesTreeView.SelectedItem as RuleVm;
                    if (ruleVm != null && ruleId == ruleVm.Id && Equals(DataPresenter.Content, _lettersControl))
                    {
                        _lettersControl.Load(ruleVm.Id);
                    }
                });
        }

        /// <summary>
        /// The balloon is built on the UI thread, and its click opens the letter through
        /// BalloonOnReadLetterOnClick. 5000 is the timeout passed to ShowCustomBalloon.
        /// </summary>
        private void ShowQmBalloon(LetterVm letterVm)
        {
            this.Dispatcher.Invoke(
                () =>
                    {
                        var balloon = new QmBalloon(letterVm);
                        balloon.ReadLetterOnClick += BalloonOnReadLetterOnClick;
                        QmNotifyIcon.ShowCustomBalloon(balloon, System.Windows.Controls.Primitives.PopupAnimation.Slide, 5000);
                    });
        }

        private void QmNotifyIcon_OnTrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            Show();
            WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Only the item that applies to the current state is enabled: Show when minimized, Hide
        /// otherwise.
        /// </summary>
        private void ContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {
            HideMenuItem.IsEnabled = WindowState != WindowState.Minimized;
            ShowMenuItem.IsEnabled = WindowState == WindowState.Minimized;
        }

        private void ShowMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            Show();
            WindowState = WindowState.Normal;
        }

        private void HideMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting Minimized leads OnStateChanged to hide the window to the tray.
            WindowState = WindowState.Minimized;
        }

        private void ExitMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Wait is 0, the default value, so _connectionStatus starts as Wait before any status is
        /// set.
        /// </summary>
        private enum CurrentConnectionStatus
        {
            Wait = 0,
            Configure = 1,
            Success = 2,
            Error = 3
        }
    }
}
