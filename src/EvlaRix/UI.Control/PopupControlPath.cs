/*
 * Maps admin popup identifiers to the user-control (.ascx) files that render them, and maps
 * scheduled task types to the popup that edits each task's settings. GetControlPath is one switch
 * that returns a fixed path string. Its ModuleSetting case is the exception: it builds the path
 * from the current request's "mn" query value, after IsSinglePathSegment has checked that value.
 * GetTaskSettingsDialogPopupControl returns a PopupControl, and passing that result to
 * GetControlPath gives the settings control's file. Values without a case come back as
 * string.Empty or PopupControl.None, so callers must handle both.
 */
using System.Web;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix
{
    /// <summary>
    /// Used to create the correct paths for each control known in the cms
    /// </summary>
    public static class PopupControlPath
    {
        /// <summary>
        /// This method will return a control's relative path
        /// </summary>
        /// <param name="control">Popup control emum to retrieve a path for</param>
        public static string GetControlPath(PopupControl control)
        {
            // The switch below has no default branch, so any PopupControl value without a case is
            // returned as this empty string. None of the cases match PopupControl.None, so it is
            // one such value. Callers must treat an empty result as "no control" before trying to
            // load anything.
            string controlPath = string.Empty;
            // The switch only assigns strings; nothing here checks that a file exists. Renaming or
            // moving an .ascx therefore means editing its case by hand. Many file names differ
            // from the enum name, so look up the case instead of deriving a file name from the
            // enum.
            switch (control)
            {
                // Paths that begin with "~/" are application-root relative in ASP.NET, so they
                // resolve to the same file whichever page uses them. Article administration
                // controls sit under ~/ModuleAdmin/Article.
                case PopupControl.ArticleComment:
                    controlPath = "~/ModuleAdmin/Article/ArticleComment.ascx";
                    break;
                case PopupControl.ArticleList:
                    controlPath = "~/ModuleAdmin/Article/ArticleList.ascx";
                    break;
                // ArticleType opens ArticleTypes.ascx (plural) in the Article folder.
                // ArticleTypePopUp, further down, is a different control under ~/Platform.
                case PopupControl.ArticleType:
                    controlPath = "~/ModuleAdmin/Article/ArticleTypes.ascx";
                    break;
                case PopupControl.ArticleTypeParameters:
                    controlPath = "~/ModuleAdmin/Article/ArticleTypeParameters.ascx";
                    break;
                // Site-level dialogs are kept under ~/Platform/Site, not under ~/ModuleAdmin. The
                // folder written in each path, not where the case sits in this switch, decides
                // which file is loaded.
                case PopupControl.AddHttpAlias:
                    controlPath = "~/Platform/Site/AddHttpAlias.ascx";
                    break;
                // AddModuleInstance and AddModule sit directly under ~/Platform with no subfolder,
                // unlike most platform dialogs.
                case PopupControl.AddModuleInstance:
                    controlPath = "~/Platform/AddModuleInstance.ascx";
                    break;
                case PopupControl.AddModule:
                    controlPath = "~/Platform/AddModule.ascx";
                    break;
                // SpecificationType and AddSpecificationType live in the Category folder, while
                // AddSpecification, a few cases below, lives in Product. They are separate
                // controls and are not interchangeable.
                case PopupControl.SpecificationType:
                    controlPath = "~/ModuleAdmin/Category/SpecificationType.ascx";
                    break;
                // AuthorList opens Authors.ascx and VendorSpecification opens Vendors.ascx, so
                // neither enum name matches its file name.
                case PopupControl.AuthorList:
                    controlPath = "~/ModuleAdmin/Article/Authors.ascx";
                    break;
                case PopupControl.VendorSpecification:
                    controlPath = "~/ModuleAdmin/Vendors/Vendors.ascx";
                    break;
                case PopupControl.AddSpecificationType:
                    controlPath = "~/ModuleAdmin/Category/AddSpecificationType.ascx";
                    break;
                // AddVendorToProduct opens AddVendor.ascx in the Product folder, not a file in the
                // Vendors folder.
                case PopupControl.AddVendorToProduct:
                    controlPath = "~/ModuleAdmin/Product/AddVendor.ascx";
                    break;
                case PopupControl.AddSpecification:
                    controlPath = "~/ModuleAdmin/Product/AddSpecification.ascx";
                    break;
                case PopupControl.AddMultimediaItem:
                    controlPath = "~/ModuleAdmin/Product/AddMultimediaItem.ascx";
                    break;
                // AddFile opens FileControl.ascx from its own Files folder.
                case PopupControl.AddFile:
                    controlPath = "~/ModuleAdmin/Files/FileControl.ascx";
                    break;
                // ContentToContentSetting and ContentToContentProductSetting both return a file
                // named ContentToContentSetting.ascx, one in Content and one in Product. Editing
                // one of those files does not change the other popup.
                case PopupControl.ContentToContentSetting:
                    controlPath = "~/ModuleAdmin/Content/ContentToContentSetting.ascx";
                    break;
                case PopupControl.AddEditCustomProperty:
                    controlPath = "~/Platform/Site/AddEditCustomProperty.ascx";
                    break;
                // SiteParameters and AddEditCustomProperty share the ~/Platform/Site folder with
                // AddHttpAlias above.
                case PopupControl.SiteParameters:
                    controlPath = "~/Platform/Site/SiteParameters.ascx";
                    break;
                case PopupControl.AssociateVendorsToCategory:
                    controlPath = "~/ModuleAdmin/Category/AssociateVendors.ascx";
                    break;
                case PopupControl.ContentSelector:
                    controlPath = "~/ModuleAdmin/Content/ContentSelector.ascx";
                    break;
                // ModuleSetting is the only case whose result depends on the request. The module
                // name from the "mn" query string is placed between the ModuleInstanceSettings
                // folder and the "Settings.ascx" suffix, so each module's settings control must
                // follow that naming.
                case PopupControl.ModuleSetting:
                    // HttpContext.Current is set only while ASP.NET is processing a request.
                    // Outside a request it is null, and reading Request throws here, so this case
                    // must be reached from request code.
                    string moduleName = HttpContext.Current.Request.QueryString["mn"];
                    // The name is checked before it is used, so a query value cannot leave the
                    // ModuleInstanceSettings folder. For example, mn=../Admin fails the check,
                    // nothing is assigned, and the method returns the empty string.
                    if (IsSinglePathSegment(moduleName))
                    {
                        // mn=Forum gives "~/Platform/ModuleInstanceSettings/ForumSettings.ascx".
                        // The name is used exactly as typed. A null or empty mn passes the check
                        // and adds nothing, giving ".../ModuleInstanceSettings/Settings.ascx".
                        controlPath = "~/Platform/ModuleInstanceSettings/" + moduleName + "Settings.ascx";
                    }
                    // The break sits outside the if, so a rejected name leaves controlPath at its
                    // empty starting value. It does not fall through into another case.
                    break;
                // The two advertisement popups share ~/Platform/Advertisement.
                case PopupControl.AdvertisementSlotPopup:
                    controlPath = "~/Platform/Advertisement/AdvertisementSlotPopup.ascx";
                    break;
                case PopupControl.AdvertisementTypePopup:
                    controlPath = "~/Platform/Advertisement/AdvertisementTypePopup.ascx";
                    break;
                case PopupControl.PredefinedPage:
                    controlPath = "~/Platform/PredefinedPage.ascx";
                    break;
                case PopupControl.DefaultModuleList:
                    controlPath = "~/Platform/DefaultModuleList.ascx";
                    break;
                case PopupControl.Tag:
                    controlPath = "~/ModuleAdmin/Tag/Tag.ascx";
                    break;
                // VendorEmail opens a control in the Lead folder, not in the Vendors folder.
                case PopupControl.VendorEmail:
                    controlPath = "~/ModuleAdmin/Lead/VendorEmail.ascx";
                    break;
                // Several paths from here on have no "~/" prefix, for example
                // "Platform/User/AddUser.ascx". They are returned as written, so they resolve
                // against whatever base path the caller uses rather than the application root.
                // Keep the form an existing case already uses when you edit it.
                case PopupControl.AddUser:
                    controlPath = "Platform/User/AddUser.ascx";
                    break;
                case PopupControl.EditUser:
                    controlPath = "Platform/User/EditUser.ascx";
                    break;
                case PopupControl.AdminUserRole:
                    controlPath = "Platform/User/AdminUserRole.ascx";
                    break;
                case PopupControl.UserRoles:
                    controlPath = "Platform/User/UserRoles.ascx";
                    break;
                // AddLeadType is relative like the user cases, even though AddHttpAlias, in the
                // same Platform/Site folder, uses "~/".
                case PopupControl.AddLeadType:
                    controlPath = "Platform/Site/AddLeadType.ascx";
                    break;

                // Every exhibition dialog below is returned as a relative
                // "ModuleAdmin/Exhibition/..." path, without "~/".
                case PopupControl.ExhibitionManagement:
                    controlPath = "ModuleAdmin/Exhibition/ExhibitionManagement.ascx";
                    break;

                case PopupControl.ExhibitionCategory:
                    controlPath = "ModuleAdmin/Exhibition/ExhibitionCategory.ascx";
                    break;

                case PopupControl.ExhibitionVendorSpecial:
                    controlPath = "ModuleAdmin/Exhibition/ExhibitionVendorSpecial.ascx";
                    break;

                case PopupControl.ExhibitionVendor:
                    controlPath = "ModuleAdmin/Exhibition/ExhibitionVendor.ascx";
                    break;

                // SelectSite is a bare file name with no folder, so only the caller's base
                // location decides which SelectSiteDialog.ascx is found.
                case PopupControl.SelectSite:
                    controlPath = "SelectSiteDialog.ascx";
                    break;

                case PopupControl.ExhibitionVendorSort:
                    controlPath = "ModuleAdmin/Exhibition/ExhibitionVendorSort.ascx";
                    break;

                // CloneCategory and the two FixedUrls cases below are also relative, even though
                // other Category cases use "~/".
                case PopupControl.CloneCategory:
                    controlPath = "ModuleAdmin/Category/CloneCategory.ascx";
                    break;

                case PopupControl.FixedUrlControl:
                    controlPath = "ModuleAdmin/FixedUrls/FixedUrlControl.ascx";
                    break;

                case PopupControl.FixedUrlSettingControl:
                    controlPath = "ModuleAdmin/FixedUrls/FixedUrlSettingControl.ascx";
                    break;

                // PasswordReset follows the relative Platform/User form of the other user dialogs
                // above.
                case PopupControl.PasswordReset:
                    controlPath = "Platform/User/PasswordReset.ascx";
                    break;

                // The bulk email cases use both forms. BulkEmailType, CampaignContentData,
                // EmailTemplate and EmailTemplatePane are relative, while CampaignType and the
                // bulk email cases after EmailTemplatePane start with "~/".
                case PopupControl.BulkEmailType:
                    controlPath = "ModuleAdmin/BulkEmail/AddBulkEmailType.ascx";
                    break;
                case PopupControl.CampaignContentData:
                    controlPath = "ModuleAdmin/BulkEmail/AddCampaignContentData.ascx";
                    break;
                case PopupControl.CampaignType:
                    controlPath = "~/ModuleAdmin/BulkEmail/AddCampaignType.ascx";
                    break;
                case PopupControl.EmailTemplate:
                    controlPath = "ModuleAdmin/BulkEmail/AddEmailTemplate.ascx";
                    break;
                case PopupControl.EmailTemplatePane:
                    controlPath = "ModuleAdmin/BulkEmail/EmailTemplatePane.ascx";
                    break;
                case PopupControl.CampaignTypeEmailTemplates:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignTypeEmailTemplates.ascx";
                    break;
                // BulkEmailSponsor opens AddSponsor.ascx and CampaignSponsor opens
                // CampaignSponsors.ascx. These are two files in the same folder.
                case PopupControl.BulkEmailSponsor:
                    controlPath = "~/ModuleAdmin/BulkEmail/AddSponsor.ascx";
                    break;
                case PopupControl.CampaignContent:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignContent.ascx";
                    break;
                case PopupControl.CampaignSchedule:
                    controlPath = "~/ModuleAdmin/BulkEmail/AddCampaignSchedule.ascx";
                    break;
                case PopupControl.CampaignTypeContentGroup:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignTypeContentGroup.ascx";
                    break;
                // MediaOwner opens CampaignOwners.ascx, whose file name does not match the enum
                // name.
                case PopupControl.MediaOwner:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignOwners.ascx";
                    break;
                case PopupControl.AddCampaign:
                    controlPath = "~/ModuleAdmin/BulkEmail/AddCampaign.ascx";
                    break;
                case PopupControl.CampaignSponsor:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignSponsors.ascx";
                    break;

                // Scheduled-task dialogs are in ~/Platform/Task. SchedulerTask and
                // SchedulerTrigger return the AddEditTask and AddEditTriggers files, which sit
                // beside the per-task setting controls.
                case PopupControl.SchedulerTask:
                    controlPath = "~/Platform/Task/AddEditTask.ascx";
                    break;

                case PopupControl.SchedulerTrigger:
                    controlPath = "~/Platform/Task/AddEditTriggers.ascx";
                    break;
                // TaskType.CreateSiteMapTask maps to this value in
                // GetTaskSettingsDialogPopupControl. That chain ends in
                // "~/Platform/Task/CreateSitemapTaskSetting.ascx"; note the lower-case "m" in the
                // file name.
                case PopupControl.CreateSiteMapTaskSetting:
                    controlPath = "~/Platform/Task/CreateSitemapTaskSetting.ascx";
                    break;
                // The Daily, Hourly, Weekly, Onetime and Minutely trigger setting values are not
                // among the values GetTaskSettingsDialogPopupControl returns, so callers must pass
                // them here directly.
                case PopupControl.DailyTriggerSetting:
                    controlPath = "~/Platform/Task/DailyTriggerSetting.ascx";
                    break;
                case PopupControl.DeployCampaignTaskSetting:
                    controlPath = "~/Platform/Task/DeployCampaignTaskSetting.ascx";
                    break;
                case PopupControl.HourlyTriggerSetting:
                    controlPath = "~/Platform/Task/HourlyTriggerSetting.ascx";
                    break;
                case PopupControl.RecreateCategoryProductCountTaskSetting:
                    controlPath = "~/Platform/Task/RecreateCategoryProductCountTaskSetting.ascx";
                    break;
                case PopupControl.RecreateFullTextCatalogTaskSetting:
                    controlPath = "~/Platform/Task/RecreateFullTextCatalogTaskSetting.ascx";
                    break;
                case PopupControl.RetrieveCampaignStatisticsTaskSetting:
                    controlPath = "~/Platform/Task/RetrieveCampaignStatisticsTaskSetting.ascx";
                    break;
                case PopupControl.ManageCampaignsTaskSetting:
                    controlPath = "~/Platform/Task/ManageCampaignsTaskSetting.ascx";
                    break;
                case PopupControl.TaskHistory:
                    controlPath = "~/Platform/Task/TaskHistory.ascx";
                    break;
                case PopupControl.UpdateFullTextCatalogTaskSetting:
                    controlPath = "~/Platform/Task/UpdateFullTextCatalogTaskSetting.ascx";
                    break;
                case PopupControl.WeeklyTriggerSetting:
                    controlPath = "~/Platform/Task/WeeklyTriggerSetting.ascx";
                    break;
                // Case order has no effect on the result. C# requires distinct constant labels, so
                // a new case can go anywhere, and repeating an existing label fails to compile.
                case PopupControl.BulkEmailTypeField:
                    controlPath = "~/ModuleAdmin/BulkEmail/BulkEmailTypeField.ascx";
                    break;
                case PopupControl.OnetimeTriggerSetting:
                    controlPath = "~/Platform/Task/OnetimeTriggerSetting.ascx";
                    break;
                // ContentViewSummaryTaskSetting opens CreateContentViewSummaryTaskSetting.ascx.
                // TaskType.CreateContentViewSummary maps to this value in the method below.
                case PopupControl.ContentViewSummaryTaskSetting:
                    controlPath = "~/Platform/Task/CreateContentViewSummaryTaskSetting.ascx";
                    break;
                case PopupControl.UpdateCampaignStatus:
                    controlPath = "~/ModuleAdmin/BulkEmail/ChangeCampaignStatus.ascx";
                    break;
                case PopupControl.TestEmail:
                    controlPath = "~/ModuleAdmin/BulkEmail/TestEmail.ascx";
                    break;
                // SelectRecipients opens CampaignSegments.ascx, while SelectCampaignSegments, a
                // few cases down, opens CampaignSegmentList.ascx. These are different files.
                case PopupControl.SelectRecipients:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignSegments.ascx";
                    break;
                // CampaignRecipientAction opens CampaignRecipients.ascx. The click-detail case
                // below drops "Url" from its file name.
                case PopupControl.CampaignRecipientAction:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignRecipients.ascx";
                    break;
                case PopupControl.CampaignRecipientClickUrlDetails:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignRecipientClickDetails.ascx";
                    break;
                case PopupControl.SelectCampaignSegments:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignSegmentList.ascx";
                    break;
                case PopupControl.ChangeArticleType:
                    controlPath = "~/ModuleAdmin/Article/ChangeArticleType.ascx";
                    break;
                case PopupControl.ResendCampaign:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignResend.ascx";
                    break;
                case PopupControl.MinutelyTriggerSetting:
                    controlPath = "~/Platform/Task/MinutelyTriggerSetting.ascx";
                    break;
                // Clickthrough opens the Product folder's AddEditClickthrough.ascx.
                case PopupControl.Clickthrough:
                    controlPath = "~/ModuleAdmin/Product/AddEditClickthrough.ascx";
                    break;
                // ActionList returns a control from ~/Controls rather than an admin folder.
                // ContentMetadata and ContentLeadActionLocation, further down, do the same.
                case PopupControl.ActionList:
                    controlPath = "~/Controls/Action.ascx";
                    break;
                case PopupControl.ProductSpecification:
                    controlPath = "~/ModuleAdmin/Product/AddEditProductSpecification.ascx";
                    break;
                case PopupControl.AssociateContent:
                    controlPath = "~/ModuleAdmin/Content/AssociateContentToContent.ascx";
                    break;
                // Both public-user mapping dialogs are in ~/Platform/PublicUser. AddFieldMapping
                // opens AddUserFieldsMapping.ascx.
                case PopupControl.UserFieldOptionsMapping:
                    controlPath = "~/Platform/PublicUser/UserFieldOptionsMapping.ascx";
                    break;
                case PopupControl.AddFieldMapping:
                    controlPath = "~/Platform/PublicUser/AddUserFieldsMapping.ascx";
                    break;
                case PopupControl.AddEditSubHome:
                    controlPath = "~/ModuleAdmin/SubHome/AddEditSubHome.ascx";
                    break;
                case PopupControl.AddEditThread:
                    controlPath = "~/ModuleAdmin/Forum/AddEditThread.ascx";
                    break;
                case PopupControl.AddEditPost:
                    controlPath = "~/ModuleAdmin/Forum/AddEditPost.ascx";
                    break;
                case PopupControl.AddEditTopic:
                    controlPath = "~/ModuleAdmin/Forum/AddEditTopic.ascx";
                    break;
                case PopupControl.BulkEmailUsers:
                    controlPath = "~/ModuleAdmin/BulkEmail/BulkEmailTypeUsers.ascx";
                    break;
                case PopupControl.AddSegment:
                    controlPath = "~/ModuleAdmin/BulkEmail/AddSegment.ascx";
                    break;
                case PopupControl.AddSegmentAdditionalEmailAddresses:
                    controlPath = "~/ModuleAdmin/BulkEmail/AddAdditionalEmailAddresses.ascx";
                    break;
                // TaskType.DownloadBulkEmailSubscribers maps to this value below. The enum adds
                // "List", and the file name keeps it.
                case PopupControl.DownloadBulkEmailSubscriberListTaskSetting:
                    controlPath = "~/Platform/Task/DownloadBulkEmailSubscriberListTaskSetting.ascx";
                    break;
                // ClearLogTaskSetting opens ClearLogEntriesTaskSetting.ascx. Through both methods,
                // TaskType.ClearLogTask resolves to
                // "~/Platform/Task/ClearLogEntriesTaskSetting.ascx".
                case PopupControl.ClearLogTaskSetting:
                    controlPath = "~/Platform/Task/ClearLogEntriesTaskSetting.ascx";
                    break;
                case PopupControl.ClearTaskHistoryTaskSetting:
                    controlPath = "~/Platform/Task/ClearTaskHistoryTaskSetting.ascx";
                    break;
                case PopupControl.PreviewCampaignRecipients:
                    controlPath = "~/ModuleAdmin/BulkEmail/CampaignRecipientsPreview.ascx";
                    break;
                // Spider management cases use Edit/Delete file names: AddUserAgent opens
                // EditUserAgent.ascx, AddIPAddressGroup opens EditIPGroup.ascx, and IpAddress
                // opens EditIPAddress.ascx.
                case PopupControl.AddUserAgent:
                    controlPath = "~/ModuleAdmin/SpiderManagement/EditUserAgent.ascx";
                    break;
                case PopupControl.AddIPAddressGroup:
                    controlPath = "~/ModuleAdmin/SpiderManagement/EditIPGroup.ascx";
                    break;
                case PopupControl.IpAddress:
                    controlPath = "~/ModuleAdmin/SpiderManagement/EditIPAddress.ascx";
                    break;
                case PopupControl.IpAddressDelete:
                    controlPath = "~/ModuleAdmin/SpiderManagement/DeleteIPAddress.ascx";
                    break;
                case PopupControl.DailyRegisteredUserListTaskSetting:
                    controlPath = "~/Platform/Task/DailyRegisteredUserListTaskSetting.ascx";
                    break;
                // CategoryRelatedProductSpecification opens CategorySpecification.ascx in the
                // Product folder, not a file in the Category folder.
                case PopupControl.CategoryRelatedProductSpecification:
                    controlPath = "~/ModuleAdmin/Product/CategorySpecification.ascx";
                    break;
                case PopupControl.AddModelToProduct:
                    controlPath = "~/ModuleAdmin/Product/AddModel.ascx";
                    break;
                case PopupControl.AddProductToProduct:
                    controlPath = "~/ModuleAdmin/Product/AddRelatedProducts.ascx";
                    break;
                case PopupControl.ModelSpecification:
                    controlPath = "~/ModuleAdmin/Product/ModelSpecification.ascx";
                    break;
                case PopupControl.UploadSpecification:
                    controlPath = "~/ModuleAdmin/Product/UploadSpecificationInformation.ascx";
                    break;
                case PopupControl.EnableDisableVendor:
                    controlPath = "~/ModuleAdmin/Vendors/EnableDisableVendor.ascx";
                    break;
                case PopupControl.AssociateContentToCampaignContent:
                    controlPath = "~/ModuleAdmin/BulkEmail/ContentAssociation.ascx";
                    break;
                // ADGroupRole is relative, like the other Platform/User cases above.
                // ConfigureTwoFactorAuthentication, at the end of this switch, uses the
                // "~/Platform/User" form instead.
                case PopupControl.ADGroupRole:
                    controlPath = "Platform/User/ADGroupRole.ascx";
                    break;
                case PopupControl.CurrencyEditor:
                    controlPath = "~/Platform/Currency/CurrencyEditor.ascx";
                    break;
                // ManageProductVendorPrice opens Price.ascx in the Product folder.
                case PopupControl.ManageProductVendorPrice:
                    controlPath = "~/ModuleAdmin/Product/Price.ascx";
                    break;
                case PopupControl.CountryEditor:
                    controlPath = "~/Platform/Country/CountryEditor.ascx";
                    break;
                // TaskType.RecreateElasticSearchIndex maps here. The update and cleanup index
                // settings have their own cases further down.
                case PopupControl.RecreateElasticSearchIndexTaskSetting:
                    controlPath = "~/Platform/Task/RecreateElasticSearchIndexTaskSetting.ascx";
                    break;
                case PopupControl.SearchRelevance:
                    controlPath = "~/ModuleAdmin/Search/AddEditSearchRelevance.ascx";
                    break;
                case PopupControl.ProductCompleteness:
                    controlPath = "~/ModuleAdmin/Search/AddEditProductCompleteness.ascx";
                    break;
                case PopupControl.UpdateProductCompletenessTaskSetting:
                    controlPath = "~/Platform/Task/UpdateProductCompletenessTaskSetting.ascx";
                    break;
                case PopupControl.ManageProductUrl:
                    controlPath = "~/ModuleAdmin/Product/ProductUrl.ascx";
                    break;
                case PopupControl.ClickthroughUrlLocation:
                    controlPath = "~/ModuleAdmin/Product/ClickthroughUrlLocation.ascx";
                    break;
                // Each vendor contact popup has its own control in the Vendors folder.
                // VendorContactType opens VendorContactContactType.ascx.
                case PopupControl.VendorContactType:
                    controlPath = "~/ModuleAdmin/Vendors/VendorContactContactType.ascx";
                    break;
                case PopupControl.VendorContactLocation:
                    controlPath = "~/ModuleAdmin/Vendors/VendorContactLocation.ascx";
                    break;
                case PopupControl.VendorContactAddress:
                    controlPath = "~/ModuleAdmin/Vendors/VendorContactAddress.ascx";
                    break;
                case PopupControl.VendorContactEmail:
                    controlPath = "~/ModuleAdmin/Vendors/VendorContactEmail.ascx";
                    break;
                case PopupControl.VendorContactPhone:
                    controlPath = "~/ModuleAdmin/Vendors/VendorContactPhone.ascx";
                    break;
                case PopupControl.VendorContactWebsite:
                    controlPath = "~/ModuleAdmin/Vendors/VendorContactWebsite.ascx";
                    break;
                // GetTaskSettingsDialogPopupControl maps TaskType.UpdateOrphanedContentTask to
                // this value. The task and popup names differ, so search by the popup value when
                // tracing that task.
                case PopupControl.UpdateContentLocationTaskSetting:
                    controlPath = "~/Platform/Task/UpdateContentLocationTaskSetting.ascx";
                    break;
                case PopupControl.ProductUrlLocation:
                    controlPath = "~/ModuleAdmin/Product/ProductUrlLocation.ascx";
                    break;
                // AddSearchGroup and AddCategorySearchGroup both return a file named
                // AddEditSearchGroup.ascx, one under Search and one under Category.
                case PopupControl.AddSearchGroup:
                    controlPath = "~/ModuleAdmin/Search/AddEditSearchGroup.ascx";
                    break;
                case PopupControl.AddSearchOption:
                    controlPath = "~/ModuleAdmin/Search/AddEditSearchOption.ascx";
                    break;
                case PopupControl.SearchOptionSettings:
                    controlPath = "~/ModuleAdmin/Search/SearchOptionSettings.ascx";
                    break;
                case PopupControl.AddCategorySearchGroup:
                    controlPath = "~/ModuleAdmin/Category/AddEditSearchGroup.ascx";
                    break;
                case PopupControl.AddCategorySearchAspect:
                    controlPath = "~/ModuleAdmin/Category/AddEditSearchAspect.ascx";
                    break;
                case PopupControl.AddCategorySearchAspectContent:
                    controlPath = "~/ModuleAdmin/Category/AddEditSearchAspectContent.ascx";
                    break;
                case PopupControl.SegmentRecipientDownload:
                    controlPath = "~/ModuleAdmin/BulkEmail/SegmentRecipientDownload.ascx";
                    break;
                case PopupControl.AddVanityUrl:
                    controlPath = "~/ModuleAdmin/VanityUrls/AddVanityUrl.ascx";
                    break;
                // This is the Product-folder ContentToContentSetting.ascx, not the Content-folder
                // one returned by ContentToContentSetting.
                case PopupControl.ContentToContentProductSetting:
                    controlPath = "~/ModuleAdmin/Product/ContentToContentSetting.ascx";
                    break;
                case PopupControl.AddProductSearchOptions:
                    controlPath = "~/ModuleAdmin/Product/AddSearchOptions.ascx";
                    break;
                case PopupControl.AddEditProductDisplayStatus:
                    controlPath = "~/ModuleAdmin/Product/AddEditProductDisplayStatus.ascx";
                    break;
                case PopupControl.AssociateArticleToArticleTaskSetting:
                    controlPath = "~/Platform/Task/AssociateArticleToArticleTaskSetting.ascx";
                    break;
                case PopupControl.CreateTemplateReportExcelFileTaskSetting:
                    controlPath = "~/Platform/Task/CreateTemplateReportExcelFileTaskSetting.ascx";
                    break;
                // AddEditPageType, like ClonePage and AddApplicationMessage below, sits directly
                // under ~/Platform.
                case PopupControl.AddEditPageType:
                    controlPath = "~/Platform/AddEditPageType.ascx";
                    break;
                // The enum name here lacks "Task", but the file is
                // UpdateElasticSearchIndexTaskSetting.ascx. TaskType.UpdateElasticSearchIndex maps
                // to this value.
                case PopupControl.UpdateElasticSearchIndexSetting:
                    controlPath = "~/Platform/Task/UpdateElasticSearchIndexTaskSetting.ascx";
                    break;
                case PopupControl.EditPublicUserEmail:
                    controlPath = "~/ModuleAdmin/BulkEmail/EditPublicUserEmail.ascx";
                    break;
                // ContentMetadata opens MetadataPopupControl.ascx from ~/Controls.
                case PopupControl.ContentMetadata:
                    controlPath = "~/Controls/MetadataPopupControl.ascx";
                    break;
                // The guided browse editors are in the Category folder.
                // AddGuidedBrowseSearchGroupOptions opens AddGuidedBrowseSearchOptions.ascx,
                // without "Group".
                case PopupControl.AddGuidedBrowse:
                    controlPath = "~/ModuleAdmin/Category/AddEditGuidedBrowse.ascx";
                    break;
                case PopupControl.AddGuidedBrowseSearchGroup:
                    controlPath = "~/ModuleAdmin/Category/AddEditGuidedBrowseSearchGroup.ascx";
                    break;
                case PopupControl.AddGuidedBrowseSearchGroupOptions:
                    controlPath = "~/ModuleAdmin/Category/AddGuidedBrowseSearchOptions.ascx";
                    break;
                case PopupControl.AssociateVendorAllProductsToArticleTaskSetting:
                    controlPath = "~/Platform/Task/AssociateVendorAllProductsToArticleTaskSetting.ascx";
                    break;
                case PopupControl.AddParentProductSpecification:
                    controlPath = "~/ModuleAdmin/Product/AddEditParentProductSpecifications.ascx";
                    break;
                case PopupControl.AddEditCompressionGroup:
                    controlPath = "~/Platform/Site/AddEditCompressionGroup.ascx";
                    break;
                case PopupControl.AddProductToCompressionGroup:
                    controlPath = "~/ModuleAdmin/Product/AddProductToGroup.ascx";
                    break;
                // The vendor settings template dialogs are all in the Vendors folder.
                // VendorSettingsTemplateCategories opens a file with an "Add" prefix.
                case PopupControl.AddEditVendorSettingsTemplate:
                    controlPath = "~/ModuleAdmin/Vendors/AddEditVendorSettingsTemplate.ascx";
                    break;
                case PopupControl.VendorSettingsTemplateCategories:
                    controlPath = "~/ModuleAdmin/Vendors/AddVendorSettingsTemplateCategories.ascx";
                    break;
                case PopupControl.VendorSettingsTemplateActions:
                    controlPath = "~/ModuleAdmin/Vendors/VendorSettingsTemplateActions.ascx";
                    break;
                case PopupControl.VendorSettingsTemplateLocations:
                    controlPath = "~/ModuleAdmin/Vendors/VendorSettingsTemplateLocations.ascx";
                    break;
                case PopupControl.VendorSettingsTemplateCurrencyLocations:
                    controlPath = "~/ModuleAdmin/Vendors/VendorSettingsTemplateCurrencyLocations.ascx";
                    break;
                case PopupControl.AddCategorySearchGroupSearchOptions:
                    controlPath = "~/ModuleAdmin/Category/AddCategorySearchGroupSearchOptions.ascx";
                    break;
                case PopupControl.ViewCampaignLogs:
                    controlPath = "~/ModuleAdmin/BulkEmail/ViewCampaignLog.ascx";
                    break;
                case PopupControl.UpdateAllProductsWithVendorSettingsTemplateTaskSetting:
                    controlPath = "~/Platform/Task/UpdateAllProductsWithVendorSettingsTemplateTaskSetting.ascx";
                    break;
                // The two upload-review popups open ReviewUploaded... files in the Product folder.
                case PopupControl.ProductReviewShowSpecifications:
                    controlPath = "~/ModuleAdmin/Product/ReviewUploadedSpecifications.ascx";
                    break;
                case PopupControl.ProductReviewShowProductExceptions:
                    controlPath = "~/ModuleAdmin/Product/ReviewUploadedProductExceptions.ascx";
                    break;
                case PopupControl.AddFixedGuidedBrowse:
                    controlPath = "~/ModuleAdmin/Category/AddEditFixedGuidedBrowse.ascx";
                    break;
                case PopupControl.AddFixGuidedBrowseSearchOptions:
                    controlPath = "~/ModuleAdmin/Category/AddFixedGuidedBrowseSearchOptions.ascx";
                    break;
                case PopupControl.EditCategoryRelationship:
                    controlPath = "~/ModuleAdmin/Category/EditCategoryRelationship.ascx";
                    break;
                case PopupControl.UpdateProductDisplayStatusTaskSetting:
                    controlPath = "~/Platform/Task/UpdateProductDisplayStatusTaskSetting.ascx";
                    break;
                case PopupControl.UpdateUnsubscriptionsTaskSetting:
                    controlPath = "~/Platform/Task/UpdateUnsubscriptionsTaskSetting.ascx";
                    break;
                case PopupControl.GuidedBrowseSetting:
                    controlPath = "~/ModuleAdmin/Category/GuidedBrowseSetting.ascx";
                    break;
                case PopupControl.FixedGuidedBrowseSetting:
                    controlPath = "~/ModuleAdmin/Category/FixedGuidedBrowseSetting.ascx";
                    break;
                case PopupControl.CreatePublicUserReportTaskSetting:
                    controlPath = "~/Platform/Task/CreatePublicUserReportTaskSetting.ascx";
                    break;
                case PopupControl.CreateSegmentRecipientsReportTaskSetting:
                    controlPath = "~/Platform/Task/CreateSegmentRecipientsReportTaskSetting.ascx";
                    break;
                case PopupControl.ClonePage:
                    controlPath = "~/Platform/ClonePage.ascx";
                    break;
                // Review dialogs use ~/ModuleAdmin/Reviews, while ReviewGift, just below, uses the
                // Article folder.
                case PopupControl.AddEditReviewType:
                    controlPath = "~/ModuleAdmin/Reviews/AddEditReviewType.ascx";
                    break;
                case PopupControl.ReviewGift:
                    controlPath = "~/ModuleAdmin/Article/ReviewGift.ascx";
                    break;
                // This value is the target of TaskType.RecalculatePublicUserRatings in the method
                // below.
                case PopupControl.CreateContentRatingTaskSetting:
                    controlPath = "~/Platform/Task/CreateContentRatingTaskSetting.ascx";
                    break;
                // TaskType.CreateFixedGuidedBrowseData maps to this value. The file is
                // CreateFixedGuidedBrowsePermutationTaskSetting.ascx.
                case PopupControl.CreateFixedGuidedBrowsePermutationaskSetting:
                    controlPath = "~/Platform/Task/CreateFixedGuidedBrowsePermutationTaskSetting.ascx";
                    break;
                case PopupControl.CloneReviewForm:
                    controlPath = "~/ModuleAdmin/Reviews/CloneReviewForm.ascx";
                    break;
                case PopupControl.ArticleTypePopUp:
                    controlPath = "~/Platform/ArticleTypePopUp.ascx";
                    break;
                case PopupControl.AddApplicationMessage:
                    controlPath = "~/Platform/AddApplicationMessage.ascx";
                    break;
                case PopupControl.AddEditArticleTypeTemplate:
                    controlPath = "~/ModuleAdmin/Article/AddArticleTypeTemplate.ascx";
                    break;
                case PopupControl.ExecuteIntegrationServicesTaskSetting:
                    controlPath = "~/Platform/Task/ExecuteIntegrationServicesTaskSetting.ascx";
                    break;
                case PopupControl.ContentParameterSetting:
                    controlPath = "~/ModuleAdmin/Content/ContentParameterSetting.ascx";
                    break;
                case PopupControl.AddEditCategoryQuickLinks:
                    controlPath = "~/ModuleAdmin/Category/AddEditCategoryQuickLinks.ascx";
                    break;
                case PopupControl.SendReviewPayment:
                    controlPath = "~/ModuleAdmin/Reviews/SendReviewPayment.ascx";
                    break;
                case PopupControl.ReSaveBulkEmailSegment:
                    controlPath = "~/ModuleAdmin/BulkEmail/ReSaveBulkEmailSegment.ascx";
                    break;
                // This enum value has no TaskSetting suffix, but it opens
                // ToggleVendorAssociatedProductEnabledStatusTaskSetting.ascx.
                // TaskType.ToggleVendorAssociatedProduct maps to it.
                case PopupControl.ToggleVendorAssociatedProduct:
                    controlPath = "~/Platform/Task/ToggleVendorAssociatedProductEnabledStatusTaskSetting.ascx";
                    break;
                // ProductCompletenessFactor and CategoryProductCompletenessFactor both use a file
                // named AddEditProductCompletenessFactor.ascx, one under Platform/Site and one
                // under ModuleAdmin/Category.
                case PopupControl.ProductCompletenessFactor:
                    controlPath = "~/Platform/Site/AddEditProductCompletenessFactor.ascx";
                    break;
                case PopupControl.CategoryProductCompletenessFactor:
                    controlPath = "~/ModuleAdmin/Category/AddEditProductCompletenessFactor.ascx";
                    break;
                case PopupControl.CategoryToCategorySortOrder:
                    controlPath = "~/ModuleAdmin/Category/CategoryToCategorySortOrderPopUp.ascx";
                    break;
                case PopupControl.UpdateSearchMappingTaskSetting:
                    controlPath = "~/Platform/Task/UpdateSearchMappingTaskSetting.ascx";
                    break;
                case PopupControl.VendorTopTenContent:
                    controlPath = "~/ModuleAdmin/Vendors/VendorTopTenContent.ascx";
                    break;
                case PopupControl.VendorProductCategoryAssociation:
                    controlPath = "~/ModuleAdmin/Vendors/VendorProductCategoryAssociation.ascx";
                    break;
                case PopupControl.PreBuildGuidedBrowseTaskSetting:
                    controlPath = "~/Platform/Task/PreBuildGuidedBrowseTaskSetting.ascx";
                    break;
                case PopupControl.SpiderAlertTaskSetting:
                    controlPath = "~/Platform/Task/SpiderAlertTaskSetting.ascx";
                    break;
                // TaskType.ConsumePageViewQueue maps to this value, which opens
                // SpiderPageViewQueueConsumerTaskSetting.ascx.
                case PopupControl.SpiderPageViewQueueConsumer:
                    controlPath = "~/Platform/Task/SpiderPageViewQueueConsumerTaskSetting.ascx";
                    break;
                case PopupControl.FixedGuidedBrowseProductDirectorySettings:
                    controlPath = "~/ModuleAdmin/Category/FixedGuidedBrowseProductDirectorySettings.ascx";
                    break;
                // RapidJobQueueLog is a viewer in the task folder. No TaskType maps to it in the
                // method below.
                case PopupControl.RapidJobQueueLog:
                    controlPath = "~/Platform/Task/RapidJobQueueLog.ascx";
                    break;
                case PopupControl.AddEditClientToken:
                    controlPath = "~/Platform/Site/AddEditClientToken.ascx";
                    break;
                case PopupControl.ContentLeadActionLocation:
                    controlPath = "~/Controls/ContentLeadActionLocationControl.ascx";
                    break;
                // DisableCategoryHierarchy opens a task setting control, and
                // TaskType.DisableCategoryHierarchy maps to it.
                case PopupControl.DisableCategoryHierarchy:
                    controlPath = "~/Platform/Task/DisableCategoryHierarchyTaskSetting.ascx";
                    break;
                case PopupControl.VendorSettingTemplateActionLocation:
                    controlPath = "~/ModuleAdmin/Vendors/VendorSettingTemplateActionLocation.ascx";
                    break;
                case PopupControl.CreateSearchOptionsReportTaskSetting:
                    controlPath = "~/Platform/Task/CreateSearchOptionsReportTaskSetting.ascx";
                    break;
                case PopupControl.IPAddressLookup:
                    controlPath = "~/ModuleAdmin/SpiderManagement/IPAddressLookup.ascx";
                    break;
                // The two report labels share one block, so both return
                // "~/Platform/Task/GenarateProductReportForRalnerenTaskSetting.ascx". Changing
                // this path changes it for both values.
                case PopupControl.GenerateProductReportForScrazzelTaskSetting:
                case PopupControl.GenerateProductReportForTalmelorTaskSetting:
                    controlPath = "~/Platform/Task/GenarateProductReportForRalnerenTaskSetting.ascx";
                    break;
                case PopupControl.AddEditMenuAction:
                    controlPath = "~/Platform/Site/AddEditMenuAction.ascx";
                    break;
                case PopupControl.CleanupElasticSearchIndexTaskSetting:
                    controlPath = "~/Platform/Task/CleanupElasticSearchIndexTaskSetting.ascx";
                    break;
                case PopupControl.UpdateVendorProductRanksTaskSetting:
                    controlPath = "~/Platform/Task/UpdateVendorProductRanksTaskSetting.ascx";
                    break;
                case PopupControl.ArchiveSolutionProductArchiveTaskSetting:
                    controlPath = "~/Platform/Task/ArchiveSolutionProductArchiveTaskSetting.ascx";
                    break;
                case PopupControl.ArchiveSolutionProductSyncTaskSetting:
                    controlPath = "~/Platform/Task/ArchiveSolutionProductSyncTaskSetting.ascx";
                    break;
                case PopupControl.AssociateProductsToGeneratedCategoriesTaskSetting:
                    controlPath = "~/Platform/Task/AssociateProductsToGeneratedCategoriesTaskSetting.ascx";
                    break;
                case PopupControl.ArticleArchiveTaskSetting:
                    controlPath = "~/Platform/Task/ArticleArchiveTaskSetting.ascx";
                    break;
                case PopupControl.ProductChangeTrackingTaskSetting:
                    controlPath = "~/Platform/Task/ProductChangeTrackingTaskSetting.ascx";
                    break;
                case PopupControl.ArticleChangeTrackingTaskSetting:
                    controlPath = "~/Platform/Task/ArticleChangeTrackingTaskSetting.ascx";
                    break;
                // The enum value ends in "RestoreSetting", while the file is
                // ArchiveSolutionProductRestoreTaskSetting.ascx.
                case PopupControl.ArchiveSolutionProductRestoreSetting:
                    controlPath = "~/Platform/Task/ArchiveSolutionProductRestoreTaskSetting.ascx";
                    break;
                case PopupControl.ArticleRestoreTaskSetting:
                    controlPath = "~/Platform/Task/ArticleRestoreTaskSetting.ascx";
                    break;
                case PopupControl.RapidMasterDataSyncTaskSetting:
                    controlPath = "~/Platform/Task/RapidMasterDataSyncTaskSetting.ascx";
                    break;
                case PopupControl.RapidDataProcessorTaskSetting:
                    controlPath = "~/Platform/Task/RapidDataProcessorTaskSetting.ascx";
                    break;
                // ConfigureTwoFactorAuthentication opens ConfigureTwoFactorAuthApp.ascx, with "~/"
                // unlike the other Platform/User cases.
                case PopupControl.ConfigureTwoFactorAuthentication:
                    controlPath = "~/Platform/User/ConfigureTwoFactorAuthApp.ascx";
                    break;
            }
            // The string is returned unchanged. A "~/" path, a relative path and the empty string
            // all go straight to the caller, which must resolve or reject them.
            return controlPath;
        }

        /// <summary>
        /// The settings dialog of a scheduled task of the type, or PopupControl.None.
        /// </summary>
        public static PopupControl GetTaskSettingsDialogPopupControl(TaskType taskType)
        {
            // None is the result for any TaskType without a case. GetControlPath has no case for
            // None, so a task type without a settings dialog ends up with an empty control path.
            PopupControl popupControl = PopupControl.None;
            // Every PopupControl this switch assigns has a case in GetControlPath, so any non-None
            // result resolves to a non-empty path. A new task type with settings needs a case
            // here, and a new popup value also needs one there.
            switch (taskType)
            {
                // Worked chain: CreateSiteMapTask gives CreateSiteMapTaskSetting, which
                // GetControlPath turns into "~/Platform/Task/CreateSitemapTaskSetting.ascx".
                case TaskType.CreateSiteMapTask:
                    popupControl = PopupControl.CreateSiteMapTaskSetting;
                    break;
                case TaskType.DeployCampaign:
                    popupControl = PopupControl.DeployCampaignTaskSetting;
                    break;
                case TaskType.RecreateCategoryProductCountTask:
                    popupControl = PopupControl.RecreateCategoryProductCountTaskSetting;
                    break;
                case TaskType.RecreateFullTextCatalogTask:
                    popupControl = PopupControl.RecreateFullTextCatalogTaskSetting;
                    break;
                case TaskType.RetrieveCampaignStatistics:
                    popupControl = PopupControl.RetrieveCampaignStatisticsTaskSetting;
                    break;
                case TaskType.ManageCampaigns:
                    popupControl = PopupControl.ManageCampaignsTaskSetting;
                    break;
                case TaskType.UpdateFullTextCatalogTask:
                    popupControl = PopupControl.UpdateFullTextCatalogTaskSetting;
                    break;
                // The popup name drops the "Create" prefix, but GetControlPath returns
                // CreateContentViewSummaryTaskSetting.ascx.
                case TaskType.CreateContentViewSummary:
                    popupControl = PopupControl.ContentViewSummaryTaskSetting;
                    break;
                case TaskType.DownloadBulkEmailSubscribers:
                    popupControl = PopupControl.DownloadBulkEmailSubscriberListTaskSetting;
                    break;
                case TaskType.ClearLogTask:
                    popupControl = PopupControl.ClearLogTaskSetting;
                    break;
                case TaskType.ClearTaskHistory:
                    popupControl = PopupControl.ClearTaskHistoryTaskSetting;
                    break;
                case TaskType.DailyRegisteredUserList:
                    popupControl = PopupControl.DailyRegisteredUserListTaskSetting;
                    break;
                // This maps to UpdateElasticSearchIndexSetting, whose enum name has no "Task",
                // unlike most targets here.
                case TaskType.UpdateElasticSearchIndex:
                    popupControl = PopupControl.UpdateElasticSearchIndexSetting;
                    break;
                case TaskType.UpdateProductCompletenessTask:
                    popupControl = PopupControl.UpdateProductCompletenessTaskSetting;
                    break;
                // UpdateOrphanedContentTask gives UpdateContentLocationTaskSetting, which resolves
                // to "~/Platform/Task/UpdateContentLocationTaskSetting.ascx".
                case TaskType.UpdateOrphanedContentTask:
                    popupControl = PopupControl.UpdateContentLocationTaskSetting;
                    break;
                case TaskType.RecreateElasticSearchIndex:
                    popupControl = PopupControl.RecreateElasticSearchIndexTaskSetting;
                    break;
                case TaskType.AssociateArticleToArticleTask:
                    popupControl = PopupControl.AssociateArticleToArticleTaskSetting;
                    break;
                // CreateTemplateReportFileTask maps to a popup whose name adds "Excel".
                case TaskType.CreateTemplateReportFileTask:
                    popupControl = PopupControl.CreateTemplateReportExcelFileTaskSetting;
                    break;
                case TaskType.AssociateVendorAllProductsToArticle:
                    popupControl = PopupControl.AssociateVendorAllProductsToArticleTaskSetting;
                    break;
                case TaskType.UpdateAllProductsWithVendorSettingsTemplateTask:
                    popupControl = PopupControl.UpdateAllProductsWithVendorSettingsTemplateTaskSetting;
                    break;
                // The task name ends in "States" and the popup in "Status". Both names are used as
                // written.
                case TaskType.UpdateProductDisplayStatesTask:
                    popupControl = PopupControl.UpdateProductDisplayStatusTaskSetting;
                    break;
                case TaskType.UpdateUnsubscriptionsTask:
                    popupControl = PopupControl.UpdateUnsubscriptionsTaskSetting;
                    break;
                case TaskType.CreatePublicUsersReport:
                    popupControl = PopupControl.CreatePublicUserReportTaskSetting;
                    break;
                case TaskType.CreateSegmentRecipientsReport:
                    popupControl = PopupControl.CreateSegmentRecipientsReportTaskSetting;
                    break;
                // RecalculatePublicUserRatings gives CreateContentRatingTaskSetting, which
                // resolves to CreateContentRatingTaskSetting.ascx.
                case TaskType.RecalculatePublicUserRatings:
                    popupControl = PopupControl.CreateContentRatingTaskSetting;
                    break;
                case TaskType.CreateFixedGuidedBrowseData:
                    popupControl = PopupControl.CreateFixedGuidedBrowsePermutationaskSetting;
                    break;
                case TaskType.ExecuteIntegrationServices:
                    popupControl = PopupControl.ExecuteIntegrationServicesTaskSetting;
                    break;
                // Here the TaskType and PopupControl names are identical. The resulting file is
                // the longer ...EnabledStatusTaskSetting.ascx.
                case TaskType.ToggleVendorAssociatedProduct:
                    popupControl = PopupControl.ToggleVendorAssociatedProduct;
                    break;
                case TaskType.PreBuildGuidedBrowseTask:
                    popupControl = PopupControl.PreBuildGuidedBrowseTaskSetting;
                    break;
                case TaskType.UpdateSearchMappingTask:
                    popupControl = PopupControl.UpdateSearchMappingTaskSetting;
                    break;
                case TaskType.SpiderAlertTask:
                    popupControl = PopupControl.SpiderAlertTaskSetting;
                    break;
                // ConsumePageViewQueue gives SpiderPageViewQueueConsumer, which resolves to
                // SpiderPageViewQueueConsumerTaskSetting.ascx.
                case TaskType.ConsumePageViewQueue:
                    popupControl = PopupControl.SpiderPageViewQueueConsumer;
                    break;
                case TaskType.DisableCategoryHierarchy:
                    popupControl = PopupControl.DisableCategoryHierarchy;
                    break;
                case TaskType.CreateSearchOptionsReport:
                    popupControl = PopupControl.CreateSearchOptionsReportTaskSetting;
                    break;
                // Its target shares its control file with
                // GenerateProductReportForTalmelorTaskSetting in GetControlPath.
                case TaskType.GenerateProductReportForScrazzel:
                    popupControl = PopupControl.GenerateProductReportForScrazzelTaskSetting;
                    break;
                case TaskType.CleanupElasticSearchIndex:
                    popupControl = PopupControl.CleanupElasticSearchIndexTaskSetting;
                    break;
                case TaskType.UpdateVendorProductRanksTask:
                    popupControl = PopupControl.UpdateVendorProductRanksTaskSetting;
                    break;
                case TaskType.ArchiveSolutionProductArchive:
                    popupControl = PopupControl.ArchiveSolutionProductArchiveTaskSetting;
                    break;
                case TaskType.ArchiveSolutionProductSync:
                    popupControl = PopupControl.ArchiveSolutionProductSyncTaskSetting;
                    break;
                case TaskType.AssociateProductsToGeneratedCategoriesTask:
                    popupControl = PopupControl.AssociateProductsToGeneratedCategoriesTaskSetting;
                    break;
                case TaskType.ArticleArchiveTask:
                    popupControl = PopupControl.ArticleArchiveTaskSetting;
                    break;
                case TaskType.ProductChangeTrackingTask:
                    popupControl = PopupControl.ProductChangeTrackingTaskSetting;
                    break;
                case TaskType.ArticleChangeTrackingTask:
                    popupControl = PopupControl.ArticleChangeTrackingTaskSetting;
                    break;
                // This maps to ArchiveSolutionProductRestoreSetting, which GetControlPath resolves
                // to ArchiveSolutionProductRestoreTaskSetting.ascx.
                case TaskType.ArchiveSolutionProductRestore:
                    popupControl = PopupControl.ArchiveSolutionProductRestoreSetting;
                    break;
                case TaskType.ArticleRestoreTask:
                    popupControl = PopupControl.ArticleRestoreTaskSetting;
                    break;
                case TaskType.RapidMasterDataSync:
                    popupControl = PopupControl.RapidMasterDataSyncTaskSetting;
                    break;
                case TaskType.RapidDataProcessor:
                    popupControl = PopupControl.RapidDataProcessorTaskSetting;
                    break;
            }

            // Callers can compare this result with PopupControl.None to decide whether a task has
            // a settings dialog, before asking GetControlPath for a path.
            return popupControl;
        }

        /// <summary>
        /// Accepts a module name only if it cannot change folders. It rejects '/', '\\' and ':'
        /// anywhere, and any "..". For example, "Forum" passes, while "../Forum", "a/b", "a\\b" and
        /// "c:x" fail. Null and empty return true.
        /// </summary>
        private static bool IsSinglePathSegment(string name)
        {
            // This short-circuits on null before IndexOfAny, which would throw on a null string.
            // Empty input is also accepted here.
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }
            // Both tests must hold. IndexOfAny returns -1 only when none of the three characters
            // appear, and Contains("..") is an ordinal substring test, so "a..b" is rejected even
            // though it has no separator.
            return name.IndexOfAny(new[] { '/', '\\', ':' }) < 0 && !name.Contains("..");
        }
    }
}
