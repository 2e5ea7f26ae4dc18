/*
 * View model for one letter: it copies the fields of a LetterDm, wraps each attached FileDm in a
 * FileVm, and can turn its letter fields back into a new LetterDm. The status icon is derived from
 * Type on every read, not stored.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using DbWorker.DataModels;
using QuickMail.DataModels;

namespace QuickMail.ViewModels
{
  public class LetterVm
  {
    #region AdditionalTypes

    public LetterVm() { }
    /// <summary>
    /// fileDms is enumerated once; a null sequence throws in the foreach, and an empty one leaves
    /// FileVms empty.
    /// </summary>
    public LetterVm(LetterDm letterDm, IEnumerable<FileDm> fileDms)
    {
      Subject = letterDm.Subject;
      From = letterDm.From;
      To = letterDm.To;
      LetterDate = letterDm.LetterDate;
      Type = letterDm.Type;

      Id = letterDm.Id;
      RuleId = letterDm.RuleId;
      Uid = letterDm.Uid;
      MessageText = letterDm.MessageText;

      foreach (var fileDm in fileDms)
      {
        FileVms.Add(new FileVm(fileDm));
      }
    }

    #endregion


    #region Methods

    /// <summary>
    /// The new LetterDm gets only the letter fields; the attachments in FileVms are not carried
    /// back.
    /// </summary>
    public LetterDm CreateDataModel()
    {
      return new LetterDm
      {
        Subject = Subject, From = From, To = To, LetterDate = LetterDate, Type = Type,
        Id = Id, RuleId = RuleId, Uid = Uid, MessageText = MessageText
      };
    }

    /// <summary>
    /// Incoming and outgoing letters both get the OK image, NotSent gets the error image, and any
    /// other value gets the neutral image.
    /// </summary>
    private BitmapImage GetStatusIcon(LetterType type)
    {
      switch (type)
      {
        case LetterType.Incoming:
          return StaticFields.OkImage;
        case LetterType.Outgoing:
          return StaticFields.OkImage;
        case LetterType.NotSent:
          return StaticFields.ErrorImage;
        default:
          return StaticFields.NoneImage;
      }
    }

    #endregion


    #region Properties

    public string Subject { get; set; }
    public string From { get; set; }
    public string To { get; set; }
    public System.DateTime LetterDate { get; set; }
    public LetterType Type { get; set; }
    public BitmapImage StatusImage { get { return GetStatusIcon(Type); } }

    #endregion

    #region Fields

    public List<FileVm> FileVms = new List<FileVm>();
    public long Id { get; set; }
    public long RuleId;
    public string Uid;
    public string MessageText;

    #endregion
  }
}
