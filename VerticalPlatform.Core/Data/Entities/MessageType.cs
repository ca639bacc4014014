namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of application messages; the value is application_message.message_type_id.
    /// </summary>
    public enum MessageType
    {
        CHANGEPASSWORD = 1,
        Error = 2,
        Information = 3,
        Warning = 4
    }
}
