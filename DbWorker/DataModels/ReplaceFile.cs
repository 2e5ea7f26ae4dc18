/*
 * Four choices, with Unknown at -1 and the rest numbered from zero.
 */
namespace DbWorker.DataModels
{
    public enum ReplaceFile
    {
        Unknown = -1,
        Rename = 0,
        Replace = 1,
        Skip = 2
    }
}
