namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Parameter types of sites and other contents; the value is the parameter_type_id of their parameter tables.
    /// </summary>
    public enum ParameterType
    {
        ApplicationRegistrationFormDefinition = 201,
        UserRegistrationEmailRubyScript = 202
    }
}
