namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The kinds of content parameter (content_parameter.parameter_type): the content type's name without spaces, a dot and the
    /// parameter's name. The content parameter dialog lists the fields whose values start with the content type's name.
    /// </summary>
    public class ContentParameterType
    {
        public const string SpecificationTypeHelpLink = "SpecificationType.HelpLink";

        public const string SearchOptionChildren = "SearchOption.Children";
    }
}
