// Stand-in for Aspose.Email.Mapi and Aspose.Email.Calendar (a paid library, not to be used here):
// MapiMessage holds one item of an export (a mail as MIME through MimeKit; a contact or an
// appointment as its vCard or iCalendar text, carried in a MIME message too). Only the members this
// program calls. Outlook .msg files are written by MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Calendar;
using MimeKit;

namespace Aspose.Email.Calendar
{
    public enum AppointmentSaveFormat
    {
        Ics
    }
}

namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat
    {
        VCard
    }

    public interface IMapiMessageItem
    {
    }

    public class MapiMessage : IMapiMessageItem
    {
        private MapiMessage(string messageClass, MimeMessage mime, string itemText)
        {
            MessageClass = messageClass;
            Mime = mime;
            ItemText = itemText;
        }

        public string MessageClass { get; }

        public string Subject => Mime.Subject;

        internal MimeMessage Mime { get; }

        /// <summary>The vCard or iCalendar text of a contact or appointment; null for a mail.</summary>
        internal string ItemText { get; }

        public static MapiMessage FromMailMessage(MailMessage mail)
        {
            return new MapiMessage("IPM.Note", mail.Mime, null);
        }

        /// <summary>
        /// A contact (vCard) or appointment (iCalendar) item. Its subject is the contact's name or
        /// the appointment's summary; its MIME form carries the item's text as the body.
        /// </summary>
        public static MapiMessage FromItemText(string messageClass, string itemText)
        {
            var lines = new ContentLines(itemText);
            var mime = new MimeMessage { Subject = lines.Text("FN") ?? lines.Text("SUMMARY") ?? lines.Text("N") ?? "" };
            mime.Body = new TextPart("plain") { Text = itemText };
            return new MapiMessage(messageClass, mime, itemText);
        }

        /// <summary>Writes an Outlook .msg of the message (MsgKit).</summary>
        public void Save(string path)
        {
            using (var eml = new MemoryStream())
            using (var msg = File.Create(path))
            {
                Mime.WriteTo(eml);
                eml.Position = 0;
                MsgKit.Converter.ConvertEmlToMsg(eml, msg);
            }
        }

        public void Save(string path, SaveOptions options)
        {
            MessageWriter.Write(Mime, path, options.SaveType);
        }

        /// <summary>A MapiContact for a contact item, a MapiCalendar for an appointment, else the message.</summary>
        public IMapiMessageItem ToMapiMessageItem()
        {
            if (MessageClass == "IPM.Contact")
                return new MapiContact(new ContentLines(ItemText));
            if (MessageClass == "IPM.Appointment")
                return new MapiCalendar(new ContentLines(ItemText));
            return this;
        }
    }

    public class MapiContact : IMapiMessageItem
    {
        private readonly ContentLines lines;

        internal MapiContact(ContentLines lines)
        {
            this.lines = lines;
        }

        /// <summary>Writes a vCard 3.0 of the contact's name, e-mail addresses, phones and organisation.</summary>
        public void Save(string path, ContactSaveFormat format)
        {
            File.WriteAllText(path, "BEGIN:VCARD\r\nVERSION:3.0\r\n" + lines.Write("N", "FN", "ORG", "EMAIL", "TEL") + "END:VCARD\r\n");
        }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        private readonly ContentLines lines;

        internal MapiCalendar(ContentLines lines)
        {
            this.lines = lines;
        }

        /// <summary>Writes an iCalendar VEVENT of the appointment's summary, start, end, location and description.</summary>
        public void Save(string path, AppointmentSaveFormat format)
        {
            string uid = lines.Raw("UID") ?? Guid.NewGuid().ToString();
            File.WriteAllText(path, "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//PritaTra//EN\r\nBEGIN:VEVENT\r\nUID:" + uid +
                "\r\nDTSTAMP:" + DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'") + "\r\n" +
                lines.Write("SUMMARY", "DTSTART", "DTEND", "LOCATION", "DESCRIPTION") + "END:VEVENT\r\nEND:VCALENDAR\r\n");
        }
    }

    /// <summary>The content lines of a vCard or iCalendar text (RFC 6350, RFC 5545), unfolded.</summary>
    internal class ContentLines
    {
        // name (upper case), the name with its parameters as written, and the raw value
        private readonly List<Tuple<string, string, string>> lines = new List<Tuple<string, string, string>>();

        public ContentLines(string text)
        {
            string unfolded = text.Replace("\r\n", "\n").Replace("\n ", "").Replace("\n\t", "");
            foreach (string line in unfolded.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    string left = line.Substring(0, colon);
                    lines.Add(Tuple.Create(left.Split(';')[0].ToUpperInvariant(), left, line.Substring(colon + 1)));
                }
            }
        }

        public string Raw(string name) => lines.FirstOrDefault(line => line.Item1 == name)?.Item3;

        public string Text(string name) => Raw(name)?.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",")
            .Replace("\\;", ";").Replace("\\\\", "\\");

        /// <summary>The lines with these names, in that order, as they were written.</summary>
        public string Write(params string[] names)
        {
            var text = new StringBuilder();
            foreach (string name in names)
                foreach (var line in lines.Where(line => line.Item1 == name))
                    text.Append(line.Item2).Append(':').Append(line.Item3).Append("\r\n");
            return text.ToString();
        }
    }
}
