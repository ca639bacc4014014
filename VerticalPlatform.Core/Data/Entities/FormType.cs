namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The kinds of forms whose required fields FormService.IsValidForm checks.
    /// </summary>
    public enum FormType
    {
        /// <summary>
        /// No member is 0, so a default FormType value names no form.
        /// </summary>
        Lead = 1,
        Registration = 2
    }
}
