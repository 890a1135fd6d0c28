// Stand-in for Aspose.Email.Mapi and Aspose.Email.Calendar (a paid library, not to be used here):
// MapiMessage holds one item of an export (a mail as MIME through MimeKit; a contact or an
// appointment as its vCard or iCalendar text, carried in a MIME message too). Only the members this
// program calls; members that are not done yet throw NotImplementedException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    using Aspose.Email.Calendar;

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
            var lines = ContentLines.Parse(itemText);
            string subject = ContentLines.Value(lines, "FN") ?? ContentLines.Value(lines, "SUMMARY") ?? ContentLines.Value(lines, "N") ?? "";
            var mime = new MimeMessage { Subject = subject };
            mime.Body = new TextPart("plain") { Text = itemText };
            return new MapiMessage(messageClass, mime, itemText);
        }

        public void Save(string path)
        {
            throw new NotImplementedException();
        }

        public void Save(string path, SaveOptions options)
        {
            throw new NotImplementedException();
        }

        public IMapiMessageItem ToMapiMessageItem()
        {
            throw new NotImplementedException();
        }
    }

    public class MapiContact : IMapiMessageItem
    {
        public void Save(string path, ContactSaveFormat format)
        {
            throw new NotImplementedException();
        }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        public void Save(string path, AppointmentSaveFormat format)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>The content lines of a vCard or iCalendar text (RFC 6350, RFC 5545), unfolded.</summary>
    internal static class ContentLines
    {
        public static List<KeyValuePair<string, string>> Parse(string text)
        {
            var result = new List<KeyValuePair<string, string>>();
            string unfolded = text.Replace("\r\n", "\n").Replace("\n ", "").Replace("\n\t", "");
            foreach (string line in unfolded.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;
                string name = line.Substring(0, colon).Split(';')[0].ToUpperInvariant();
                result.Add(new KeyValuePair<string, string>(name, Unescape(line.Substring(colon + 1))));
            }
            return result;
        }

        public static string Value(List<KeyValuePair<string, string>> lines, string name)
        {
            return Values(lines, name).FirstOrDefault();
        }

        public static IEnumerable<string> Values(List<KeyValuePair<string, string>> lines, string name)
        {
            return lines.Where(line => line.Key == name).Select(line => line.Value);
        }

        private static string Unescape(string value)
        {
            return value.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
        }
    }
}
