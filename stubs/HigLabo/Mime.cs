// Stand-in for HigLabo's received mail message: the parts of a MimeKit message that QuickMail reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace HigLabo.Mime
{
    public class MailAttachment
    {
        public string FileName { get; set; }
        public byte[] Data { get; set; }
    }

    public class MailMessage
    {
        internal MailMessage(MimeMessage message)
        {
            var sender = message.From.Mailboxes.FirstOrDefault();
            From = sender == null ? string.Empty : sender.Address;
            To = message.To.Mailboxes.Select(m => m.Address).ToList();
            Subject = message.Subject ?? string.Empty;
            BodyText = message.TextBody ?? message.HtmlBody ?? string.Empty;
            Date = message.Date.LocalDateTime;
            Attachments = message.Attachments.Select(ReadAttachment).ToList();
        }

        public string From { get; }
        public List<string> To { get; }
        public string Subject { get; }
        public string BodyText { get; }
        public DateTime Date { get; }
        public List<MailAttachment> Attachments { get; }

        private static MailAttachment ReadAttachment(MimeEntity entity)
        {
            using (var stream = new MemoryStream())
            {
                var part = entity as MimePart;
                var attachedLetter = entity as MessagePart;
                if (part != null) part.Content.DecodeTo(stream);
                else if (attachedLetter != null) attachedLetter.Message.WriteTo(stream);

                var name = entity.ContentDisposition?.FileName ?? entity.ContentType.Name ?? "attachment";
                return new MailAttachment { FileName = name, Data = stream.ToArray() };
            }
        }
    }
}
