/*
 * Fields-only holder for one file_metadata row; Id and LetterId start at -1.
 */
namespace DbWorker.DataModels
{
    public class FileDm
    {
        public long Id = -1;

        public long LetterId = -1;

        public string FileName;

        public string Extention;

        public string Hash;

        public long Size;
    }
}
