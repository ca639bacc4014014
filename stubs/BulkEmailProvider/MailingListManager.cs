// Stand-in for the WiredMinds e-mail service (see WiredMindsProvider.cs): its mailing lists, one file a list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using VerticalPlatform.BulkEmail.Interfaces;

namespace WiredMinds.BulkEmail
{
    /// <summary>
    /// The subscribers of the lists, kept in the folder as lines of e-mail, name, status and time of change (tab separated).
    /// </summary>
    public class MailingListManager : IMailingListManager
    {
        private const string Subscribed = "subscribed";
        private const string Unsubscribed = "unsubscribed";

        private readonly string _folder;

        public MailingListManager(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(_folder);
        }

        public void ChangeUserSubscription(string listId, string email, string name, bool subscribe)
        {
            List<string[]> subscribers = this.Read(listId);
            subscribers.RemoveAll(s => string.Equals(s[0], email, StringComparison.OrdinalIgnoreCase));
            subscribers.Add(Line(email, name, subscribe ? Subscribed : Unsubscribed));
            this.Write(listId, subscribers);
        }

        public void UpdateSubscriberEmail(string listId, string oldEmail, string newEmail, string name)
        {
            List<string[]> subscribers = this.Read(listId);
            foreach (string[] subscriber in subscribers.Where(s => string.Equals(s[0], oldEmail, StringComparison.OrdinalIgnoreCase)))
            {
                subscriber[0] = newEmail;
                subscriber[1] = name;
            }

            this.Write(listId, subscribers);
        }

        private static string[] Line(string email, string name, string status)
        {
            return new[] { email, name ?? string.Empty, status, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) };
        }

        private string ListFile(string listId)
        {
            if (string.IsNullOrEmpty(listId) || listId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new VerticalPlatform.BulkEmail.BulkEmailException("No list " + listId + ".");
            }

            return Path.Combine(_folder, listId + ".txt");
        }

        private List<string[]> Read(string listId)
        {
            string file = this.ListFile(listId);
            return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToList() : new List<string[]>();
        }

        private void Write(string listId, IEnumerable<string[]> subscribers)
        {
            File.WriteAllLines(this.ListFile(listId), subscribers.Select(s => string.Join("\t", s)));
        }
    }
}
