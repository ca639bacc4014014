using System.ComponentModel;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The parts of a category's description that a category detail module shows (setting CategoryDescriptionDisplaySettings:
    /// the chosen values, comma separated, in their order).
    /// </summary>
    public enum CategoryDescriptionDisplaySetting
    {
        [Description("Short Description")]
        ShortDescription = 1,
        [Description("Description")]
        Description = 2,
        [Description("Image")]
        Image = 3
    }
}
