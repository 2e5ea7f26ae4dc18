/*
 * Holds one file record's fields. The second constructor copies each value from a FileDm, while
 * the empty one leaves every field at its default for the caller to fill.
 */
using System.Runtime.CompilerServices;
using DbWorker.DataModels;
using HigLabo.Mime;
using QuickMail.DataModels;

namespace QuickMail.ViewModels
{
    public class FileVm
    {
        public long Id;
        public long LetterId;
        public string FileName;
        public string Extention;
        public string Hash;
        public long Size;

        public FileVm()
        {

        }

        public FileVm(FileDm fileDm)
        {
            Id = fileDm.Id;
            LetterId = fileDm.LetterId;
            FileName = fileDm.FileName;
            Extention = fileDm.Extention;
            Hash = fileDm.Hash;
            Size = fileDm.Size;
        }
    }
}
