namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A setting of a part of a form (FormService hands its script type to the designers; the forms here keep none).
    /// </summary>
    public class FormElementSetting
    {
    }
}
