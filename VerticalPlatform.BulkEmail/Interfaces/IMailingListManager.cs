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
    }
}
