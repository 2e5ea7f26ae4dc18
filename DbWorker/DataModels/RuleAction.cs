/*
 * Four actions, with Unknown at -1 and the rest numbered from zero.
 */
namespace DbWorker.DataModels
{
    public enum RuleAction
    {
        Unknown = -1,
        None = 0,
        Send = 1,
        Receive = 2
    }
}
