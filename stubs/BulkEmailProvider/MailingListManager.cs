// Stand-in for the WiredMinds e-mail service (see WiredMindsProvider.cs): its mailing lists, one file a list.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using VerticalPlatform.BulkEmail;
using VerticalPlatform.BulkEmail.Interfaces;

namespace WiredMinds.BulkEmail
{
    /// <summary>
    /// The subscribers of the lists, kept in the folder as lines of e-mail, name, status, time of change and interests (tab
    /// separated; the interests separated by commas).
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
            string[] old = subscribers.FirstOrDefault(s => string.Equals(s[0], email, StringComparison.OrdinalIgnoreCase));
            subscribers.Remove(old);
            string[] line = Line(email, name, subscribe ? Subscribed : Unsubscribed);
            line[4] = old == null ? string.Empty : old[4];
            subscribers.Add(line);
            this.Write(listId, subscribers);
        }

        public void ListBatchSubscribe(string listId, BulkEmailUserCollection users)
        {
            List<string[]> subscribers = this.Read(listId);
            foreach (BulkEmailUser user in users)
            {
                string[] subscriber = subscribers.FirstOrDefault(s => string.Equals(s[0], user.Email, StringComparison.OrdinalIgnoreCase));
                string status = subscriber == null ? Subscribed : subscriber[2];
                subscribers.Remove(subscriber);
                string[] line = Line(user.Email, user.Name, status);
                line[4] = string.Join(",", user.Interests.Select(i => i.Value));
                subscribers.Add(line);
            }

            this.Write(listId, subscribers);
        }

        public StringCollection UnsubscribedAndBouncedList(string listId, DateTime since)
        {
            StringCollection emails = new StringCollection();
            foreach (string[] subscriber in this.Read(listId).Where(s => s[2] == Unsubscribed && DateTime.Parse(s[3], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) >= since.ToUniversalTime()))
            {
                emails.Add(subscriber[0]);
            }

            return emails;
        }

        /// <summary>
        /// The (e-mail, name) of the list's subscribed members who have the interest.
        /// </summary>
        internal IEnumerable<KeyValuePair<string, string>> SubscribersWithInterest(string listId, string interest)
        {
            return this.Read(listId)
                .Where(s => s[2] == Subscribed && s[4].Split(',').Contains(interest))
                .Select(s => new KeyValuePair<string, string>(s[0], s[1]));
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
            return new[] { email, name ?? string.Empty, status, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture), string.Empty };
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
            return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Length > 0).Select(l => l.Split('\t').Concat(new[] { string.Empty }).Take(5).ToArray()).ToList() : new List<string[]>();
        }

        private void Write(string listId, IEnumerable<string[]> subscribers)
        {
            File.WriteAllLines(this.ListFile(listId), subscribers.Select(s => string.Join("\t", s)));
        }
    }
}
