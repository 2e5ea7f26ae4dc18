/*
 * Fields-only data holder for a letter, with Id and RuleId preset to -1 and other fields left
 * unset.
 */
using System;

namespace DbWorker.DataModels
{
    public class LetterDm
    {
        public long Id = -1;
        public long RuleId = -1;
        public LetterType Type;

        public string Uid;
        public string Subject;
        public string From;
        public string To;
        public string MessageText;
        public DateTime LetterDate;
    }
}
