/*
 * Holds resources shared across the application and created once, when any member of the static
 * class is first used. These are icon images from the packed Resources folder, brushes for
 * backgrounds and tab text, a logger, the current language, and one SQLite connection. The static
 * constructor opens that connection and runs the schema script, so the first touch of any member,
 * even an image, also opens the database. Other classes, such as RulesControl, read these shared
 * instances directly instead of creating their own.
 */
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using NLog;
using LogManager = NLog.LogManager;

namespace QuickMail.DataModels
{
    static class StaticFields
    {
        /// <summary>
        /// Pack URIs point at images compiled into the application's resources, so each icon is one
        /// instance reused by every view that shows it.
        /// </summary>
        public static readonly BitmapImage NoneImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/message-32.png", System.UriKind.Absolute));
        public static readonly BitmapImage SendImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/forward-arrow-32.png", System.UriKind.Absolute));
        public static readonly BitmapImage ReceiveImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/child_new_post-arrow-32.png", System.UriKind.Absolute));
        public static readonly BitmapImage OkImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/checkmark-32.png", System.UriKind.Absolute));
        public static readonly BitmapImage ErrorImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/error-32.png", System.UriKind.Absolute));

        public static readonly BitmapImage SendWhiteImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/forward-32w.png", System.UriKind.Absolute));
        public static readonly BitmapImage ReceiveWhiteImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/child_new_post-32w.png", System.UriKind.Absolute));
        public static readonly BitmapImage ErrorWhiteImage = new BitmapImage(new System.Uri("pack://application:,,,/Resources/error-32w.png", System.UriKind.Absolute));
        /// <summary>
        /// These are opaque ARGB values that serve only as sources for the public brushes below.
        /// </summary>
        private static readonly Color _normalColor = new Color() { A = 255, R = 255, G = 255, B = 255 };
        private static readonly Color _errorColor = new Color() { A = 255, R = 255, G = 192, B = 203 };

        private static readonly Color _turquoiseColor = new Color() { A = 255, R = 65, G = 177, B = 225 };   
        private static readonly Color _blueColor = new Color() { A = 255, R = 8, G = 111, B = 158 };
        private static readonly Color _greenColor = new Color() { A = 255, R = 0, G = 128, B = 0 };

        private static readonly Color _normalTextColor = new Color() { A = 255, R = 0, G = 0, B = 0 };
        private static readonly Color _successTextColor = new Color() { A = 255, R = 0, G = 141, B = 181 };
        private static readonly Color _errorTextColor = new Color() { A = 255, R = 178, G = 0, B = 0 };

        /// <summary>
        /// Each brush is one shared instance, and the brushes are not frozen here. A WPF brush that
        /// is not frozen belongs to the thread that first touches this class.
        /// </summary>
        public static readonly SolidColorBrush NormalColorBrush = new SolidColorBrush(_normalColor);
        public static readonly SolidColorBrush ErrorColorBrush = new SolidColorBrush(_errorColor);

        public static readonly SolidColorBrush TurquoiseColorBrush = new SolidColorBrush(_turquoiseColor);
        public static readonly SolidColorBrush BlueColorBrush = new SolidColorBrush(_blueColor);
        public static readonly SolidColorBrush GreenColorBrush = new SolidColorBrush(_greenColor);

        //Main window tab text member
        public static readonly SolidColorBrush NormalTextColorBrush = new SolidColorBrush(_normalTextColor);
        public static readonly SolidColorBrush SuccessTextColorBrush = new SolidColorBrush(_successTextColor);
        public static readonly SolidColorBrush ErrorTextColorBrush = new SolidColorBrush(_errorTextColor);

        /// <summary>
        /// BaseDirectory normally ends with a path separator, so plain concatenation gives the
        /// Resources folder beside the executable.
        /// </summary>
        private static readonly string _dbPath = System.AppDomain.CurrentDomain.BaseDirectory + "Resources\\qm.sqlite";
        /// <summary>
        /// One connection serves the whole application. RulesControl, for example, passes this same
        /// object to RuleAm instead of opening its own.
        /// </summary>
        public static readonly SQLiteConnection DbConnection = new SQLiteConnection(string.Format("Data Source={0};", _dbPath));
        public static readonly string ResourcesPath = System.AppDomain.CurrentDomain.BaseDirectory + "Resources\\";
        /// <summary>
        /// GetCurrentClassLogger names the logger after this class, whichever class writes to it.
        /// </summary>
        public static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Lang starts as null. The RulesControl constructor reads Lang.MainWindow, so Lang must be
        /// assigned before such a control is created, or a NullReferenceException follows.
        /// </summary>
        public static LanguageXml Lang = null;

        /// <summary>
        /// Runs after all field initializers above, so the connection string is already built; if
        /// the database file cannot be opened, first use of the class throws a
        /// TypeInitializationException. qm.sql, copied beside the database by the build, creates
        /// the tables that are missing.
        /// </summary>
        static StaticFields()
        {
            // The connection is opened once and is never closed in this class, so it stays open
            // for the life of the process.
            DbConnection.Open();
            using (var command = new SQLiteCommand(System.IO.File.ReadAllText(ResourcesPath + "qm.sql"), DbConnection))
            {
                // The whole script text runs as a single command, which may hold several
                // statements.
                command.ExecuteNonQuery();
            }
        }
    }
}
