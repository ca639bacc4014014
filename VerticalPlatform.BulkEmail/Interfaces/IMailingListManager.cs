using System;
using System.Collections.Specialized;

namespace VerticalPlatform.BulkEmail.Interfaces
{
    /// <summary>
    /// The subscribers of the mailing lists that a provider keeps.
    /// </summary>
    public interface IMailingListManager
    {
        /// <summary>
        /// Subscribes the e-mail to the list, or unsubscribes it.
        /// </summary>
        void ChangeUserSubscription(string listId, string email, string name, bool subscribe);

        /// <summary>
        /// Changes a subscriber's e-mail in the list.
        /// </summary>
        void UpdateSubscriberEmail(string listId, string oldEmail, string newEmail, string name);

        /// <summary>
        /// Adds the users to the list, or updates them (name, interests); an unsubscribed user stays unsubscribed.
        /// </summary>
        void ListBatchSubscribe(string listId, BulkEmailUserCollection users);

        /// <summary>
        /// The e-mails of the list that unsubscribed or bounced since the date.
        /// </summary>
        StringCollection UnsubscribedAndBouncedList(string listId, DateTime since);
    }
}
