/*
 * Wraps a stored mail rule (RuleDm) for a bindable tree view. The RuleDm constructor copies its
 * fields and splits the address and file-type strings into lists, and CreateDataModel copies the
 * editable fields back into a new RuleDm. Rules nest through Childrens, which both constructors
 * start empty, so the caller builds the tree. Only Title and ActionImage raise PropertyChanged;
 * setting Action refreshes ActionImage with the matching icon.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using DbWorker.DataModels;
using QuickMail.BusinessLogic;
using QuickMail.DataModels;


namespace QuickMail.ViewModels
{
    public class RuleVm:INotifyPropertyChanged
    {
        public long Id;
        public long ParentId;
        public string Title { get { return _title; } set { _title = value; OnPropertyChanged("Title"); } }
        public string DirectoryPath;
        public RuleAction Action
        {
            get { return _action; }
            set
            {
                _action = value;
                SetActionIcon(_action);
            }
        }

        public BitmapImage ActionImage
        {
            get { return _actionImage; }
            set { _actionImage = value; OnPropertyChanged("ActionImage"); }
        }

        public string Addresses;
        public string Subject;
        /// <summary>
        /// Filled from Addresses only in the RuleDm constructor, so later edits to Addresses do not
        /// update it.
        /// </summary>
        public List<string> AddressList;
        public string FilesTypes;
        public List<string> FilesTypeList;
        public ReplaceFile Replace;
        public ObservableCollection<RuleVm> Childrens { get;  set; }
        public string MessageText;

        public bool SaveMessage; 
        public bool MessageFromFile;
        private string _title;
        private RuleAction _action;
        /// <summary>
        /// Starts as the None icon, so a rule made with the parameterless constructor shows that
        /// icon until Action is set.
        /// </summary>
        private BitmapImage _actionImage = StaticFields.NoneImage;
        public RuleVm()
        {
            Childrens = new ObservableCollection<RuleVm>();
        }

        public RuleVm(RuleDm rule)
        {
            Id = rule.Id;
            ParentId = rule.ParentId;
            Title = rule.Title;
            DirectoryPath = rule.DirectoryPath;
            Action = rule.Action;
            Subject = rule.Subject;
            Addresses = rule.Addresses;
            AddressList = HelpWorker.DivideWords(rule.Addresses);
            FilesTypes = rule.FileTypes;
            FilesTypeList = HelpWorker.DivideWords(rule.FileTypes);
            Replace = rule.Replace;
           SaveMessage = rule.SaveMessage;
            MessageText = rule.MessageText;
            MessageFromFile = rule.MessageFromFile;
            Childrens = new ObservableCollection<RuleVm>();
        }

        /// <summary>
        /// Only the raw Addresses and FilesTypes strings go back; AddressList, FilesTypeList and
        /// Childrens are not included.
        /// </summary>
        public RuleDm CreateDataModel()
        {
            return new RuleDm()
                {Id=Id,Title = Title,DirectoryPath = DirectoryPath,Action = Action,Subject = Subject,Addresses = Addresses,
                FileTypes = FilesTypes,Replace = Replace,SaveMessage = SaveMessage,MessageText = MessageText,
                MessageFromFile = MessageFromFile,ParentId =ParentId
                };
        }
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName = null)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        private void SetActionIcon(RuleAction action)
        {
            // An action outside these three cases leaves the previous image in place.
            switch (action)
            {
                case RuleAction.None:
                    ActionImage = StaticFields.NoneImage;
                    break;
                case RuleAction.Send:
                    ActionImage = StaticFields.SendImage;
                    break;
                case RuleAction.Receive:
                    ActionImage = StaticFields.ReceiveImage;
                    break;
            }
        }
    }
}
