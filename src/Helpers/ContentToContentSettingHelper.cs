using System.Web.Hosting;
using System.Xml;

namespace EvlaRix.Helpers
{
    /// <summary>
    /// The settings that an association of one content type with another can have, as ~/App_Data/ContentToContentSettings.xml
    /// describes them: an Association node (ContentType, AssociatedContentType: the types' names) holds Setting nodes (Name,
    /// DisplayName, Control, Values/Value, DataBoundMethod, DataTextField, DataValueField, ValidatorName, Dependency ...). The
    /// settings dialog calls a setting's BeforeSave and AfterSave methods here by name.
    /// </summary>
    public static class ContentToContentSettingHelper
    {
        private const string SettingsFile = "~/App_Data/ContentToContentSettings.xml";

        /// <summary>
        /// The Setting nodes of the association of the content type with the associated type (none when it has no settings).
        /// </summary>
        public static XmlNodeList GetSettingNodeList(string contentType, string associatedContentType)
        {
            XmlDocument document = new XmlDocument();
            document.Load(HostingEnvironment.MapPath(SettingsFile));
            return document.SelectNodes(
                "/ContentToContentSettings/Association[ContentType='" + contentType + "' and AssociatedContentType='" + associatedContentType + "']/Setting");
        }
    }
}
