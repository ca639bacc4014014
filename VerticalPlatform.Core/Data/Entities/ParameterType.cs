namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of parameters (article type parameters and the other parameter tables); the value is a parameter_type_id.
    /// </summary>
    public enum ParameterType
    {
        ArticleCaptionText,
        ArticleCommentsAddInline,
        ArticleCommentsEnabled,
        ArticleCommentsInline,
        ArticleDatePublished,
        ArticleEnableNoFollow,
        ArticleRatingEnabled,
        ArticleShortTitleSettings,
        ArticleToolsSettings,
        ArticleTypeSettingsIsDefaultArticle,
        AuthorDisplaySettings,
        AutoPlayingVideoSetting,
        ClickThroughType,
        ClickthroughSetting,
        CustomPropertiesSetting,
        EnableNoFollowInTextResources,
        FixedProductsSetting,
        RegistrationRequiredToComment,
        RegistrationRequiredToRate,
        SynopsisSetting,
        UrlPrefix,

        // One setting under the names that its readers use: the article type parameters dialog saves the custom properties,
        // the short title and the synopsis settings that the article editor, the sections page and AddArticle read.
        CustomPropList = CustomPropertiesSetting,
        CustomPropertiesEnabled = CustomPropertiesSetting,
        ArticleTypeSettingsIsShortTitleRequired = ArticleShortTitleSettings,
        ArticleTypeSettingsIsSypnosisRequired = SynopsisSetting
    }
}
