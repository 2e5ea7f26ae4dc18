using System;
using System.Linq;

namespace DbWorker.DataModels
{
    public class RuleDm
    {
        /// <summary>
        /// -1 means no row yet; Insert returns the assigned id.
        /// </summary>
        public long Id = -1;

        /// <summary>
        /// ParentId of zero or less is written as NULL, making this a main rule.
        /// </summary>
        public long ParentId = -1;

        // name of master rule
        public string Title;

        // path of the folder
        public string DirectoryPath;

        // action
        public RuleAction Action;

        // for save, point addresses
        public string Addresses; 
        
        // for save, point file types
        public string FileTypes;

        // for save, file replace
        public ReplaceFile Replace;

        // for delete, point subject
        public string Subject;

        // for delete, point message text
        public string MessageText;

        // for delete, save or not message
        public bool SaveMessage;

        // for delete, message text string or from file
        public bool MessageFromFile;
    }
}
