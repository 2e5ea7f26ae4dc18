/*
 * Letter categories that LetterAm writes to and reads from the type column.
 */
namespace DbWorker.DataModels
{
    public enum LetterType
    {
        Unknown = 0,
        Outgoing = 1,
        Incoming = 2,
        Draft =  3,
        Spam = 4,
        NotSent = 5
    }
}
