namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Applications an application message is shown in; the value is application_message.application_type_id.
    /// </summary>
    public enum ApplicationType
    {
        ADMINWEB = 1,
        Patient = 2,
        Physician = 3
    }
}
