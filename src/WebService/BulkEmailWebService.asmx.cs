/*
 * Exposes ASMX web methods, also callable from client script as JSON, that load and save bulk
 * email pane content and segments, list lookup data (countries, states, regions, fields), preview
 * a segment's recipients and render a campaign summary as HTML. Most methods create their own
 * service objects through ServiceFactory, map between script-facing types and data entities, and
 * return flat results. SaveSegment first deletes what the client removed, then writes what it
 * sent, all in one transaction. GetCampaignSummary drives a chain of private Build* helpers that
 * share one HtmlTextWriter, so each helper must close every tag it opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Web;
using System.Web.Management;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

using VerticalPlatform.BulkEmail;
using VerticalPlatform.BulkEmail.Interfaces;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Services.Interfaces;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Web;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI.BulkEmail;
using VerticalPlatform.Core.Caching;

using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Admin.Web.UI;

using Web = VerticalPlatform.Admin.Web;
using Segment = VerticalPlatform.Admin.Web.UI.BulkEmail.Segment;
using SegmentCondition = VerticalPlatform.Admin.Web.UI.BulkEmail.SegmentCondition;
using SegmentField = VerticalPlatform.Admin.Web.UI.BulkEmail.SegmentField;
using Field = VerticalPlatform.Admin.Web.UI.BulkEmail.Field;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvlaRix.Services
{
    /// <summary>
    /// ScriptService lets browser script call these methods, and each GenerateScriptType emits a
    /// client proxy for the named type, so script can build Segment and CampaignPaneContent objects
    /// to post back.
    /// </summary>
    [WebService(Namespace = "http://vendor.example/VerticalPlatform/Admin/Services/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [ScriptService]
    [GenerateScriptType(typeof(CampaignPaneContent))]
    [GenerateScriptType(typeof(Segment))]
    [GenerateScriptType(typeof(SegmentCondition))]
    [GenerateScriptType(typeof(SegmentField))]
    public class BulkEmailWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// These three instance services are used only by the campaign summary helpers; the other
        /// web methods create local service instances instead.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        /// <summary>
        /// When the session holds an AdminContext, a CacheContext is created keyed by the site id
        /// in invariant culture, so site 42 gives the key "42". With no session or no context, no
        /// cache context is created here.
        /// </summary>
        public BulkEmailWebService()
        {
            if (Session != null)
            {
                AdminContext context = Session["AdminContext"] as AdminContext;

                if (context != null)
                {
                    CacheContext.Create(context.Site.Id.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Syncs stored segment children with the posted segment by Id. With stored fields 5 and 6
        /// and a posted segment holding field 5 plus a new field, field 6 is deleted. For kept
        /// field 5, with stored conditions 10 and 11 and only 10 posted, condition 11 is deleted.
        /// Posted items that match no stored Id are left for the caller to save.
        /// </summary>
        private static void DeleteRemovedFieldsAndConditions(Segment segment)
        {
            BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

            //Delete fields and conditions
            SegmentFieldCollection segmentFields = bulkEmailService.GetSegmentFields(segment.Id);

            foreach (VerticalPlatform.Core.Data.Entities.SegmentField segmentFieldEntity in segmentFields)
            {
                SegmentField field = segment.SegmentFields.FirstOrDefault(sf => sf.Id == segmentFieldEntity.Id);

                // The stored field is absent from the posted segment, so it is deleted and its
                // conditions are not checked here.
                if (field == null)
                {
                    bulkEmailService.DeleteSegmentField(segmentFieldEntity.Id);
                }
                else
                {
                    // Conditions are compared only for fields the client kept, against that
                    // field's posted Conditions list.
                    SegmentConditionCollection segmentConditions = bulkEmailService.GetSegmentConditions(segmentFieldEntity.Id);

                    foreach (VerticalPlatform.Core.Data.Entities.SegmentCondition segmentConditionEntity in segmentConditions)
                    {
                        Web.UI.BulkEmail.SegmentCondition cond = field.Conditions.FirstOrDefault(sc => sc.Id == segmentConditionEntity.Id);

                        if (cond == null)
                        {
                            bulkEmailService.DeleteSegmentCondition(segmentConditionEntity.Id);
                        }
                    }
                }
            }
        }


        //GetTemplatePaneContent
        [WebMethod(EnableSession = true)]
        public CampaignPaneContent GetTemplatePaneContent(int contentTypeId, int contentId, int emailTemplateId,
            string pane)
        {
            // Returns stored content for the pane, or a blank shell echoing the request when none
            // exists, so the client always gets an object it can edit and send to
            // SaveCampaignPaneContent.
            BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

            CampaignContent content = bulkEmailService.GetTemplatePaneContent(
                (ContentType)contentTypeId, contentId, emailTemplateId, pane);
            CampaignPaneContent returnContent = new CampaignPaneContent();

            // The stored ContentTypeId is not read back; the requested id is echoed in both
            // branches.
            if (content != null)
            {
                returnContent.Id = content.Id;
                returnContent.ContentId = content.ContentId;
                returnContent.ContentTypeId = contentTypeId;
                returnContent.Pane = content.Pane;
                returnContent.Content = content.Content;
                returnContent.EmailTemplateId = content.EmailTemplateId;
            }
            else
            {
                // No stored row: Id is left at its default, and Content is an empty string rather
                // than null so script can bind it directly.
                returnContent.ContentId = contentId;
                returnContent.ContentTypeId = contentTypeId;
                returnContent.Pane = pane;
                returnContent.EmailTemplateId = emailTemplateId;
                returnContent.Content = string.Empty;
            }

            return returnContent;
        }

        //SaveCampaignPaneContent
        [WebMethod(EnableSession = true)]
        public void SaveCampaignPaneContent(CampaignPaneContent content)
        {
            // Maps the script type field by field onto a CampaignContent, casting the int back to
            // the ContentType enum, and passes the Id through so the service can tell which row it
            // concerns.
            IBulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

            CampaignContent campaignContent = new CampaignContent();
            campaignContent.Id = content.Id;
            campaignContent.ContentId = content.ContentId;
            campaignContent.ContentType = (ContentType)content.ContentTypeId;
            campaignContent.Content = content.Content;
            campaignContent.Pane = content.Pane;
            campaignContent.EmailTemplateId = content.EmailTemplateId;

            bulkEmailService.SaveCampaignContent(campaignContent);
        }

        //GetCampaignTypeContentGroups
        [WebMethod(EnableSession = true)]
        public ContentGroup[] GetCampaignTypeContentGroups(int campaignTypeId)
        {
            BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

            CampaignTypeContentGroupCollection contents = bulkEmailService.
                GetCampaignTypeContentGroupsByCampaignTypeId(campaignTypeId);

            // Projects each group to its name and its content type as an int, the form script
            // clients read. An empty collection gives an empty array.
            IEnumerable<ContentGroup> returnContents = from content in contents
                                                       select new ContentGroup()
                                                       {
                                                           GroupName = content.Name,
                                                           ContentType = (int)content.ContentType
                                                       };

            return returnContents.ToArray();
        }

        //GetSegment
        [WebMethod(EnableSession = true)]
        public Segment GetSegment(int segmentId)
        {
            BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
            Segment returnSegment = null;
            SegmentCondition segmentCondition;
            // Builds the nested segment, fields and conditions tree for the editor. An unknown id
            // returns null, and each field costs one extra GetSegmentConditions call.
            VerticalPlatform.Core.Data.Entities.Segment segment = bulkEmailService.GetSegment(segmentId);

            //Segment
            if (segment != null)
            {
                //Segment Information
                returnSegment = new Segment() { Id = segment.Id, Name = segment.Name, TypeId = (int)segment.Type };

                //Get all Sub Segments of that Segment
                SegmentFieldCollection subSegments = bulkEmailService.GetSegmentFields(segmentId);

                foreach (VerticalPlatform.Core.Data.Entities.SegmentField subSegment in subSegments)
                {
                    SegmentField subSegmentField = new SegmentField()
                        {
                            Id = subSegment.Id,
                            FieldId = subSegment.FieldId,
                            TypeId = (int)subSegment.FieldType,
                        };

                    SegmentConditionCollection conditions = bulkEmailService.GetSegmentConditions(subSegment.Id);

                    foreach (VerticalPlatform.Core.Data.Entities.SegmentCondition condition in conditions)
                    {
                        segmentCondition = new SegmentCondition()
                            {
                                Id = condition.Id,
                                OperatorId = (int)condition.Operator,
                                Value = condition.Value
                            };

                        subSegmentField.Conditions.Add(segmentCondition);
                    }

                    returnSegment.SegmentFields.Add(subSegmentField);
                }
            }

            return returnSegment;
        }

        [WebMethod(EnableSession = true)]
        public FieldInformation GetFields(int segmentFieldTypeId, int siteId)
        {
            // For each field of the segment field type and site, loads its options with a separate
            // call and lets Field.GetField fill the script object from the entity plus options.
            FieldService fieldService = ServiceFactory.CreateService<FieldService>();

            FieldInformation fieldInformation = new FieldInformation();
            FieldCollection fields = fieldService.GetFieldsBySegmentFieldTypeId(segmentFieldTypeId, siteId);

            foreach (VerticalPlatform.Core.Data.Entities.Field entity in fields)
            {
                Web.UI.BulkEmail.Field field = new Web.UI.BulkEmail.Field();
                
                FieldOptionCollection fieldOptions = fieldService.GetFieldOptions(entity.Id);
                field.GetField(entity, fieldOptions);
                fieldInformation.Fields.Add(field);
            }

            return fieldInformation;
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetCountryList(string searchText)
        {
            UserService userService = ServiceFactory.CreateService<UserService>();

            CountryCollection countries = userService.GetEnabledCountries();

            // Case-insensitive prefix match over enabled countries only: "ger" matches "Germany".
            // An empty searchText matches every country, since every string starts with an empty
            // string.
            IEnumerable<IdNamePair> contents = from country in countries
                                               where country.Name.ToUpperInvariant().StartsWith(searchText.ToUpperInvariant(), 
                                               StringComparison.OrdinalIgnoreCase)
                                               select new IdNamePair() { Id = country.Id, Name = country.Name };

            return contents.ToArray();
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetStateListForCountryId(string searchText, int countryId)
        {
            LocationService locationService = ServiceFactory.CreateService<LocationService>();

            StateCollection states = locationService.GetStatesByCountryId(countryId);

            // Same prefix match as GetCountryList, but over the states of one country.
            IEnumerable<IdNamePair> contents = from state in states
                                               where state.Name.ToUpperInvariant().StartsWith(searchText.ToUpperInvariant(),
                                               StringComparison.OrdinalIgnoreCase)
                                               select new IdNamePair() { Id = state.Id, Name = state.Name };

            return contents.ToArray();
        }

        [WebMethod(EnableSession = true)]
        public Field GetField(int fieldId)
        {
            FieldService fieldService = ServiceFactory.CreateService<FieldService>();

            // Loads the field, then its options by the loaded entity's Id, and returns them as one
            // script object.
            VerticalPlatform.Core.Data.Entities.Field entity = fieldService.GetField(fieldId);
            FieldOptionCollection fieldOptions = fieldService.GetFieldOptions(entity.Id);

            Web.UI.BulkEmail.Field field = new Web.UI.BulkEmail.Field();
            field.GetField(entity, fieldOptions);

            return field;
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetRegions(int siteId)
        {
            LocationService locationService = ServiceFactory.CreateService<LocationService>();

            // Regions for the site, ordered by name for display.
            RegionCollection regions = locationService.GetAllRegionsForSite(siteId);

            IEnumerable<IdNamePair> contents = from region in regions.OrderBy(region => region.Name)
                                               select new IdNamePair() { Id = region.Id, Name = region.Name };

            return contents.ToArray();
        }

        [WebMethod(EnableSession = true)]
        public void SaveSegment(Segment segment)
        {
            // A null segment is ignored. Otherwise deletes and saves run inside one
            // TransactionScope, so a failure rolls back the deletes as well.
            if (segment != null)
            {             
                using (TransactionScope transaction = new TransactionScope())
                {
                    BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

                    // Deletes run before saves, so children the client removed are gone before the
                    // posted ones are written.
                    DeleteRemovedFieldsAndConditions(segment);

                    foreach (SegmentField field in segment.SegmentFields)
                    {
                        // A null entity from PopulateSegmentFieldEntity skips that field together
                        // with all its conditions.
                        VerticalPlatform.Core.Data.Entities.SegmentField segmentField = field.PopulateSegmentFieldEntity(segment.Id);

                        if (segmentField != null)
                        {
                            bulkEmailService.SaveSegmentField(segmentField);

                            foreach (SegmentCondition c in field.Conditions)
                            {
                                // Conditions take the field's Id read after SaveSegmentField, so
                                // they get whatever id the field entity holds once saved.
                                VerticalPlatform.Core.Data.Entities.SegmentCondition segmentCondition = c.PopulateSegmentCondition(segmentField.Id);

                                if (segmentCondition != null)
                                {
                                    bulkEmailService.SaveSegmentCondition(segmentCondition);
                                }
                            }
                        }
                    }

                    // Complete must be the last step in the scope; if an exception skips it,
                    // disposing the scope rolls back every delete and save above.
                    transaction.Complete();
                }
            }
        }

        //GetCampaignRecipientsPreview
        [WebMethod(EnableSession = true)]
        public SegmentPreviewInformation GetCampaignRecipientsPreview(Segment segment, 
            int startIndex, int endIndex, string searchText)
        {
            // Previews recipients for the segment as the client currently has it, unsaved edits
            // included, rather than as stored. An unknown or null segment yields an empty preview.
            SegmentPreviewInformation returnEmailList = new SegmentPreviewInformation();

            if (segment != null)
            {
                BulkEmailService bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
                LocationService locationService = ServiceFactory.CreateService<LocationService>();
                FieldService fieldService = ServiceFactory.CreateService<FieldService>();

                CampaignSegmentInformation campaignSegmentInformation = new CampaignSegmentInformation();
                SegmentInformation segmentInformation = new SegmentInformation();
                VerticalPlatform.Core.Data.Entities.Segment segmentEntity = bulkEmailService.GetSegment(segment.Id);

                if (segmentEntity == null)
                {
                    return returnEmailList;
                }

                if (segmentEntity != null)
                {
                    // The stored segment entity is paired with fields and conditions taken from
                    // the posted segment, not from storage.
                    segmentInformation.Segment = segmentEntity;

                    // One Random instance serves the whole call, so successive Next values differ
                    // within this preview.
                    Random seed = new Random();

                    foreach (SegmentField field in segment.SegmentFields)
                    {
                        SegmentFieldInformation segmentFieldInformation = new SegmentFieldInformation();

                        //Get the fields inside the segment
                        VerticalPlatform.Core.Data.Entities.SegmentField segmentField = field.PopulateSegmentFieldEntity(segment.Id);

                        if (segmentField != null)
                        {
                            segmentFieldInformation.SegmentField = segmentField;

                            foreach (SegmentCondition subSegmentCondition in field.Conditions)
                            {
                                //Convert into proper Segment Entity
                                VerticalPlatform.Core.Data.Entities.SegmentCondition segmentCondition =
                                    subSegmentCondition.PopulateSegmentCondition(segmentField.Id);

                                if (segmentCondition != null)
                                {
                                    segmentFieldInformation.SegmentConditions.Add(segmentCondition);
                                }                              
                            }

                            // A field not yet saved has Id 0, so it gets a label such as "temp_"
                            // plus a random non-negative int to tell it apart from others in the
                            // preview.
                            if (segmentField.Id == 0)
                            {
                                segmentFieldInformation.SegmentCodeBlockIdentifier = "temp_" + seed.Next().ToString();
                            }

                            segmentInformation.SegmentFieldInformation.Add(segmentFieldInformation);
                        }
                    }
                }
                campaignSegmentInformation.SegmentInformation.Add(segmentInformation);
                
                //Get All User Fields
                FieldCollection fields = fieldService.GetCustomUserFields(segmentEntity.SiteId);
                campaignSegmentInformation.Fields.AddRange(fields);
                
                //Get All States
                StateCollection states = locationService.GetStates();
                campaignSegmentInformation.States.AddRange(states);

                //Get All Regions and Locations
                RegionCollection regions = locationService.GetAllRegionsForSite(segmentEntity.SiteId);
                
                foreach (Region region in regions)
                {
                    RegionInformation regionInformation = new RegionInformation();
                    regionInformation.Region = region;

                    regionInformation.RegionLocations.AddRange(locationService.GetLocationsForRegionId(region.Id));

                    campaignSegmentInformation.Regions.Add(regionInformation);
                }

                //Get Search Results
                StringEntityCollection returnList = bulkEmailService.GetCampaignRecipientsPreview(campaignSegmentInformation,
                    startIndex, searchText, endIndex);

                foreach (string email in returnList)
                {
                    returnEmailList.EmailList.Add(email);
                }

                // TotalCount is copied only when the service reports one; otherwise the preview
                // keeps its default count.
                if (returnList.TotalCount.HasValue)
                {
                    returnEmailList.TotalCount = returnList.TotalCount.Value;
                }
            }

            return returnEmailList;
        }

        [WebMethod(EnableSession = true)]
        public String GetCampaignSummary(int campaignId)
        {
            // An unknown campaign returns an empty string, not an error.
            String output = String.Empty;

            var campaign = _bulkEmailService.GetCampaign(campaignId);
            if (campaign != null)
            {
                using (StringWriter stringWriter = new StringWriter(CultureInfo.CurrentCulture))
                using (HtmlTextWriter htmlWriter = new HtmlTextWriter(stringWriter))
                {
                    // Every section is written inside one outer div. The helpers run in this
                    // order, and each closes its own tags so the final RenderEndTag closes this
                    // div.
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "inner clearfix");
                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                    BuildCampaignSummary(htmlWriter, campaign);

                    BuildCampaignContentGroupSummary(htmlWriter, campaign);

                    BuildCampaignOwnerSummary(htmlWriter, campaign);

                    BuildCampaignSegmentSummary(htmlWriter, campaign);

                    BuildCampaignCommentSummary(htmlWriter, campaign);

                    BuildCampaignLogsSummary(htmlWriter, campaign);

                    htmlWriter.RenderEndTag();

                    // Read only after the final RenderEndTag, so the captured HTML includes the
                    // closing div.
                    output = stringWriter.ToString();
                }
            }

            return output;
        }

        /// <summary>
        /// Writes the details list: sender, subject, provider data, schedule, status, deployment
        /// time and templates, each as a label/value item.
        /// </summary>
        private void BuildCampaignSummary(HtmlTextWriter htmlWriter, Campaign campaign)
        {
            htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block details_div");
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);

            BuildNameValueListItem(htmlWriter, "From Email", campaign.FromEmail);

            BuildNameValueListItem(htmlWriter, "From", campaign.FromName);

            BuildNameValueListItem(htmlWriter, "Subject", campaign.Subject);

            BuildNameValueListItem(htmlWriter, "Provider Campaign Id", campaign.ProviderCampaignId);

            //Campaign type
            var campaignType = _bulkEmailService.GetCampaignType(campaign.CampaignTypeId);

            // The provider is built from the campaign type's provider setting and its parameters;
            // only its name is used here, to build the handler URL.
            IBulkEmailProvider bulkEmailProvider = BulkEmailFactory.GetProvider(campaignType.EmailProvider,
             EmailHelper.GetProviderParameters(campaignType.EmailProvider));

            var webStatisticsHandlerUrl = Navigation.GetCampaignHandlerUrl(campaign.SiteId, campaign.Id, 1, bulkEmailProvider.GetProviderName());
            BuildNameValueListItem(htmlWriter, "Campaign URL for Provider", webStatisticsHandlerUrl);

            string campaignDescription = string.Empty;
            // A rescheduled date, when present, is shown in place of the original scheduled date.
            if (campaign.CampaignRescheduledDate != null)
            {
                campaignDescription = campaign.CampaignRescheduledDate.ToString();
            }
            else
            {
                campaignDescription = campaign.CampaignScheduledDate.ToString();
            }
            BuildNameValueListItem(htmlWriter, "Campaign Scheduled Date", campaignDescription);

            BuildNameValueListItem(htmlWriter, "Status", campaign.Status.ToString());

            if (campaign.Status == CampaignStatus.Deployed)
            {
                // Deployed campaigns are expected to have a schedule id and a deployed date;
                // Nullable.Value throws InvalidOperationException when either is empty.
                var campaignSchedule = _schedulerService.GetSchedule(campaignType.ScheduleId.Value);
                var campaignDeployedDateUtc = campaign.CampaignDeployedDate.Value;
                // The deployed date is stored in UTC and converted to the time zone of the
                // campaign type's schedule. FindSystemTimeZoneById throws when the id is unknown.
                var campaignDeployedDateCmTimeZone = TimeZoneInfo.ConvertTimeFromUtc(campaignDeployedDateUtc, TimeZoneInfo.FindSystemTimeZoneById(campaignSchedule.TimeZoneId)).ToString(CultureInfo.CurrentCulture);

                BuildNameValueListItem(htmlWriter, "Campaign Monitor Deployed date", campaignDeployedDateCmTimeZone);
            }

            var htmlTemplate = _bulkEmailService.GetEmailTemplate(campaign.HtmlTemplateId);

            BuildNameValueListItem(htmlWriter, "HTML Template", htmlTemplate.TemplateName);

            // The text template is optional, so its line appears only when an id is set.
            if (campaign.TextTemplateId.HasValue)
            {
                var textTemplate = _bulkEmailService.GetEmailTemplate(campaign.TextTemplateId.Value);

                BuildNameValueListItem(htmlWriter, "Text Template", textTemplate.TemplateName);
            }

            // Closes the ul, then the details div, in reverse of opening.
            htmlWriter.RenderEndTag();
            htmlWriter.RenderEndTag();
        }

        private void BuildCampaignContentGroupSummary(HtmlTextWriter htmlWriter, Campaign campaign)
        {
            var contentGroups = _bulkEmailService.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId);

            // The heading and wrappers are written only when groups exist, so an empty collection
            // writes nothing at all.
            if (contentGroups.Count > 0)
            {
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block content_groups");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "contents");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.WriteEncodedText("Content Groups");

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);
            }

            foreach (var contentGroup in contentGroups)
            {
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);

                htmlWriter.WriteEncodedText(contentGroup.Name);

                htmlWriter.RenderEndTag();
            }

            // Mirrors the opening check so the ul and outer div are closed exactly when they were
            // opened.
            if (contentGroups.Count > 0)
            {
                htmlWriter.RenderEndTag();
                htmlWriter.RenderEndTag();
            }
        }

        /// <summary>
        /// Lists campaign owners by membership user name.
        /// </summary>
        private void BuildCampaignOwnerSummary(HtmlTextWriter htmlWriter, Campaign campaign)
        {
            var campaignUsers = _bulkEmailService.GetCampaignUsers(campaign.Id);

            // The wrapper depends on the raw owner count, so if no owner resolves to a membership
            // user, an empty list is still rendered.
            if (campaignUsers.Count > 0)
            {
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block owners_div");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "owners");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.WriteEncodedText("Owners");

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);
            }

            foreach (var campaignUser in campaignUsers)
            {
                // Each owner costs two lookups: the platform user, then the membership user found
                // by its AspnetUserId.
                var user = _userService.GetUser(campaignUser.UserId);

                var membershipUser = Membership.GetUser(user.AspnetUserId);

                // Only display if from one of the current sites users
                if (membershipUser != null)
                {
                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);

                    htmlWriter.WriteEncodedText(membershipUser.UserName);

                    htmlWriter.RenderEndTag();
                }
            }

            if (campaignUsers.Count > 0)
            {
                htmlWriter.RenderEndTag();
                htmlWriter.RenderEndTag();
            }
        }

        private void BuildCampaignSegmentSummary(HtmlTextWriter htmlWriter, Campaign campaign)
        {
            // Lists each segment as a link that opens in a new window, followed by a recipient
            // count for deployed campaigns.
            var campaignSegments = _bulkEmailService.GetCampaignSegments(campaign.Id);

            if (campaignSegments.Count > 0)
            {
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block segments_div");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "segments");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.WriteEncodedText("Segments");

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);
            }

            foreach (CampaignSegment campaignSegment in campaignSegments)
            {
                var segment = _bulkEmailService.GetSegment(campaignSegment.SegmentId);

                if (segment != null)
                {
                    string link = string.Empty;

                    // Query segments link to the rule editor; CVS and Paste segments link to the
                    // additional email list page. For any other type the href stays empty.
                    if (segment.Type == SegmentType.Query)
                    {
                        link = String.Format(CultureInfo.InvariantCulture, "SegmentRuleEditor.aspx?segid={0}&pageInd={1}",
                        segment.Id.ToString(CultureInfo.InvariantCulture), 1);
                    }
                    else if (segment.Type == SegmentType.CVS || 
                            segment.Type == SegmentType.Paste)
                    {
                        link = String.Format(CultureInfo.InvariantCulture, "SegmentAdditionalEmailList.aspx?" + "segid" + "={0}&" + "pageInd" + "={1}",
                        segment.Id.ToString(CultureInfo.InvariantCulture), 1);
                    }
                    
                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);

                    // Attributes are added before RenderBeginTag for the anchor, because
                    // HtmlTextWriter attaches pending attributes to the next tag it opens.
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, link);
                    htmlWriter.AddAttribute(HtmlTextWriterAttribute.Target, "_blank");

                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.A);

                    htmlWriter.WriteEncodedText(segment.Name);

                    htmlWriter.RenderEndTag();

                    htmlWriter.RenderEndTag();
                }
            }

            // Only checked when segments exist: the recipient count is written as a last list item
            // inside the same ul before it is closed.
            if (campaignSegments.Count > 0)
            {
                int emailsSent = 0;

                var campaignStatisticsForCampaign = _bulkEmailService.GetCampaignStatisticsForCampaign(campaign.Id);

                // The count appears only for deployed campaigns that have statistics. It is emails
                // sent, written raw since an int needs no encoding.
                if (campaign.Status == CampaignStatus.Deployed && campaignStatisticsForCampaign != null)
                {
                    emailsSent = campaignStatisticsForCampaign.EmailsSent;

                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);

                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.B);

                    htmlWriter.WriteEncodedText("No of Recipients: ");

                    htmlWriter.RenderEndTag();

                    htmlWriter.Write(emailsSent);

                    htmlWriter.RenderEndTag();
                }

                htmlWriter.RenderEndTag();
                htmlWriter.RenderEndTag();
            }
        }

        private void BuildCampaignCommentSummary(HtmlTextWriter htmlWriter, Campaign campaign)
        {
            // The whole block is skipped when there are no comments.
            if (!String.IsNullOrEmpty(campaign.SpecialComments))
            {
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block comments_div");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "comments");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.WriteEncodedText("Special Comments");

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);

                htmlWriter.WriteEncodedText(campaign.SpecialComments);

                htmlWriter.RenderEndTag();

                htmlWriter.RenderEndTag();
            }
        }

        private void BuildCampaignLogsSummary(HtmlTextWriter htmlWriter, Campaign campaign)
        {
            // Only logs with severity "ERROR" are shown, one list item per message.
            CampaignLogCollection campaignLogs = _bulkEmailService.GetCampaignLogsByCampaignIdAndSeverity(campaign.Id, "ERROR");

            if (campaignLogs.Count > 0)
            {
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "content_block logs_div");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "logs");
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

                htmlWriter.WriteEncodedText("Error Logs");

                htmlWriter.RenderEndTag();

                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);

                foreach (var campaignLog in campaignLogs)
                {
                    htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);

                    htmlWriter.WriteEncodedText(campaignLog.Message);

                    htmlWriter.RenderEndTag();

                }
                htmlWriter.RenderEndTag();
                htmlWriter.RenderEndTag();
            }
        }

        /// <summary>
        /// The label span opens after the li, so the "bold_text" class goes on the span rather than
        /// the li. Label and value are HTML-encoded, and " : " is appended to the label, giving
        /// "Subject : " followed by the value.
        /// </summary>
        private void BuildNameValueListItem(HtmlTextWriter htmlWriter, string label, string value)
        {
            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);

            htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "bold_text");

            htmlWriter.RenderBeginTag(HtmlTextWriterTag.Span);

            htmlWriter.WriteEncodedText(label + " : ");

            htmlWriter.RenderEndTag();   

            htmlWriter.WriteEncodedText(value);

            htmlWriter.RenderEndTag();
        }
    }
}
