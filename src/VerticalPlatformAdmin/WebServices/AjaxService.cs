/*
 * Serves admin-screen lookups and small edits as script-callable web methods. Most methods mostly
 * return id-name pairs for pickers, autocomplete boxes and paged lists. Each method builds the
 * service it needs through ServiceFactory, calls it, and maps the returned entities into small
 * transfer objects such as IdNamePair, IdNamePairInformation, TriggerInformation or
 * TemplateColumn. Most paged lookups take a one-based pageIndex, turn it into an inclusive start
 * and end row before calling the service, and return the collection's TotalCount so the client
 * pager can size itself. The constructor ties each instance to the current site's cache context
 * taken from session state, and two methods forward to configured scheduler or spider endpoints
 * and hand back their raw response text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Globalization;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Caching;
using VerticalPlatform.Admin.Web.UI.BulkEmail;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Web.Dto.Task;
using VerticalPlatform.Admin.Web.UI.Scheduler;
using EvlaRix.VpMediaServiceReference;
using EvlaRix.Controls.ContentPicker;
using UI = VerticalPlatform.Admin.Web.UI;
using TaskInformation = VerticalPlatform.Admin.Web.UI.Scheduler.TaskInformation;
using TriggerSetting = VerticalPlatform.Admin.Web.UI.Scheduler.TriggerSetting;
using Segment = VerticalPlatform.Admin.Web.UI.BulkEmail.Segment;
using SegmentCondition = VerticalPlatform.Admin.Web.UI.BulkEmail.SegmentCondition;
using SegmentField = VerticalPlatform.Admin.Web.UI.BulkEmail.SegmentField;

namespace EvlaRix.Services
{
    /// <summary>
    /// Web service class behind the admin scripts; a new instance handles each request, so no state
    /// is kept between calls here beyond what the session and the called services hold. The
    /// attributes below expose it to client script and emit script types for the listed classes.
    /// </summary>
    [WebService(Namespace = "http://vendor.example/VerticalPlatform/Admin/Services/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]

    [System.Web.Script.Services.ScriptService]
    // Generates JSON type javascript to ensure those object types are available
    [System.Web.Script.Services.GenerateScriptType(typeof(Trigger))]
    [System.Web.Script.Services.GenerateScriptType(typeof(TriggerSetting))]
    [System.Web.Script.Services.GenerateScriptType(typeof(UI.Scheduler.TaskHistoryList))]
    [System.Web.Script.Services.GenerateScriptType(typeof(TriggerInformation))]
    [System.Web.Script.Services.GenerateScriptType(typeof(TaskInformation))]
    [System.Web.Script.Services.GenerateScriptType(typeof(UI.Scheduler.TaskSetting))]
    [System.Web.Script.Services.GenerateScriptType(typeof(UIPages))]
    [System.Web.Script.Services.GenerateScriptType(typeof(UIPage))]
    [System.Web.Script.Services.GenerateScriptType(typeof(ContentGroup))]
    [System.Web.Script.Services.GenerateScriptType(typeof(CampaignPaneContent))]
    [System.Web.Script.Services.GenerateScriptType(typeof(Segment))]
    [System.Web.Script.Services.GenerateScriptType(typeof(SegmentCondition))]
    [System.Web.Script.Services.GenerateScriptType(typeof(SegmentField))]
    public class AjaxService : System.Web.Services.WebService
    {
        #region fields

        private const int AutoCompleteLimit = 10;
        /// <summary>
        /// Prefixes stamped on each TemplateColumn built by the product upload metadata methods, so
        /// the client can tell a search-group column from a specification, price or action column
        /// even when two of them carry the same numeric Id.
        /// </summary>
        private const string SearchGroupsPrefix = "SG";
        private const string SpecificationsPrefix = "Spec";
        private const string PricePrefix = "Price";
        private const string ActionPrefix = "Action-Product";
        
        #endregion fields

        #region constructors
        /// <summary>
        /// initialize cache context for changes triggered by background processes such as executing sql statements & calling stored procedures
        /// </summary>
        public AjaxService()
        {
            // Session state is only attached when the invoked web method enables it; for methods
            // declared with a bare [WebMethod] this property is null and the cache-context setup
            // below is skipped.
            if (Session != null)
            {
                // The as-cast yields null both when nothing is stored under "AdminContext" and
                // when something of another type is, and either case also skips cache-context
                // setup.
                AdminContext adminContext = Session["AdminContext"] as AdminContext;
                if (adminContext != null)
                {
                    // The site id is formatted with the invariant culture so the same site always
                    // produces the same context key whatever the request culture is; site 42
                    // becomes "42".
                    CacheContext.Create(adminContext.Site.Id.ToString(CultureInfo.InvariantCulture));
                }
            }
        }
        #endregion constructors

        #region public methods
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetVendors(int siteId, string search)
        {
            // The vendor filtering against the search text happens inside GetFilteredVendors; this
            // method only reshapes each vendor into an Id and Name pair.
            ProductService service = ServiceFactory.CreateService<ProductService>();
            VendorCollection vendors = service.GetFilteredVendors(siteId, search);
            // The query is lazy; the ToArray call on return runs it once and yields an array that
            // the script serializer emits as a JSON list.
            IEnumerable<IdNamePair> idNamePairs = from vendor in vendors
                    select new IdNamePair
                    {
                        Id = vendor.Id,
                        Name = vendor.Name
                    };
            return idNamePairs.ToArray();
        }
            
        /// <summary>
        /// Swaps the display order of two multimedia items by exchanging their SortOrder values
        /// through a temporary, so orders 3 and 7 become 7 and 3. Both items are read before either
        /// is changed; if either lookup returns null, reading SortOrder throws before anything is
        /// saved.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool UpdateMultimediaItemSort(int currentItemId, int swapItemId)
        {
            bool success = false;
            int currentItemSortOrder = 0;

            ProductService productService = ServiceFactory.CreateService<ProductService>();
            ProductMultimediaItem currentItem = productService.GetProductMultimediaItem(currentItemId);
            ProductMultimediaItem swapItem = productService.GetProductMultimediaItem(swapItemId);

            currentItemSortOrder = currentItem.SortOrder;
            currentItem.SortOrder = swapItem.SortOrder;
            swapItem.SortOrder = currentItemSortOrder;

            // Save the changes
            success = productService.SaveProductMultimediaItem(currentItem);
            // The two saves are separate calls, so if the second one throws, the first item is
            // already stored with the swapped order.
            success = productService.SaveProductMultimediaItem(swapItem);

            return success;
        }

        /// <summary>
        /// Swaps the SubHomeOrder of two subhomes the same way as the multimedia swap above, e.g.
        /// orders 1 and 4 become 4 and 1. Returns true once both saves have returned; an exception
        /// from either save reaches the caller instead.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool UpdateSubhomeOrderSort(int currentSubhomeId, int swapSubhomeId)
        {
            int currentItemSortOrder = 0;

            CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
            SubHome currentSubhomeOrder = categoryService.GetSubHomebyId(currentSubhomeId);
            SubHome swapSubhomeOrder = categoryService.GetSubHomebyId(swapSubhomeId);

            currentItemSortOrder = currentSubhomeOrder.SubHomeOrder;
            currentSubhomeOrder.SubHomeOrder = swapSubhomeOrder.SubHomeOrder;
            swapSubhomeOrder.SubHomeOrder = currentItemSortOrder;

            // Save the changes
            categoryService.SaveSubHome(currentSubhomeOrder);
            categoryService.SaveSubHome(swapSubhomeOrder);

            return true;
        }

        [WebMethod(EnableSession = true)]
        public List<Trigger> GetTriggerList(int taskId)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            // Materializes the trigger collection into a List so the serializer receives a plain
            // array of triggers for the task.
            return schedulerService.GetTriggersByTaskId(taskId).ToList();
        }

        /// <summary>
        /// Builds the client's editing model for one trigger: each stored setting is copied into a
        /// UI TriggerSetting, the trigger type is recorded, and two popup URLs are attached, one
        /// for the type-specific settings dialog and one for the general trigger editor.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public TriggerInformation GetTriggerSettings(int triggerId)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            var settings = new List<TriggerSetting>();
            var entitySettings = schedulerService.GetTriggerSettingCollection(triggerId).ToList();

            // The trigger is dereferenced below without a null check, so an unknown triggerId
            // makes the access to trigger.Type throw.
            var trigger = schedulerService.GetTriggerById(triggerId);

            // build UI settings
            foreach (var entityTriggerSetting in entitySettings)
            {
                var uiTriggerSetting = new TriggerSetting();
                uiTriggerSetting.Id = entityTriggerSetting.Id;
                uiTriggerSetting.SettingValue = entityTriggerSetting.SettingValue;
                uiTriggerSetting.SettingName = entityTriggerSetting.SettingName;
                uiTriggerSetting.TriggerId = entityTriggerSetting.TriggerId;

                settings.Add(uiTriggerSetting);
            }

            var triggerInformation = new TriggerInformation();
            triggerInformation.TriggerId = triggerId;
            triggerInformation.TriggerSettings.AddRange(settings);
            triggerInformation.TriggerType = trigger.Type;

            // attach url to dialog box
            var queryString = new Dictionary<string, string>();
            // Both popup URLs share this query string: trgid carries the trigger id and tid the id
            // of the task that owns it, each formatted invariantly.
            queryString.Add("trgid", trigger.Id.ToString(CultureInfo.InvariantCulture));
            queryString.Add("tid", trigger.TaskId.ToString(CultureInfo.InvariantCulture));
            // Which settings dialog opens depends on the trigger type through
            // GetSettingsDialogPopupControl; a type without a mapping produces a URL for
            // PopupControl.None.
            triggerInformation.SettingPopupDialogUrl = Navigation.GetPopupNavigationUrlRelativeToBase(GetSettingsDialogPopupControl(trigger.Type), queryString);
            triggerInformation.EditPopupDialogUrl = Navigation.GetPopupNavigationUrlRelativeToBase(PopupControl.SchedulerTrigger, queryString);

            return triggerInformation;
        }

        /// <summary>
        /// Maps each schedule kind to its own settings dialog. Daily, Hourly, Onetime, Weekly and
        /// Minutely each have one; any other TriggerType value matches no case and the method
        /// returns the initial PopupControl.None.
        /// </summary>
        private PopupControl GetSettingsDialogPopupControl(TriggerType triggerType)
        {
            PopupControl popupControl = PopupControl.None;
            switch (triggerType)
            {
                case TriggerType.Daily:
                    popupControl = PopupControl.DailyTriggerSetting;
                    break;
                case TriggerType.Hourly:
                    popupControl = PopupControl.HourlyTriggerSetting;
                    break;
                case TriggerType.Onetime:
                    popupControl = PopupControl.OnetimeTriggerSetting;
                    break;
                case TriggerType.Weekly:
                    popupControl = PopupControl.WeeklyTriggerSetting;
                    break;
                case TriggerType.Minutely:
                    popupControl = PopupControl.MinutelyTriggerSetting;
                    break;
            }
            return popupControl;
        }

        /// <summary>
        /// Builds the editing model for one task. Settings are fetched before the task is checked,
        /// but they are only used when the task exists; for an unknown taskId the method returns a
        /// TaskInformation with its default values and no popup URLs.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public TaskInformation GetTaskSettings(int taskId)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            TaskInformation taskInformation = new TaskInformation();

            TaskSettingCollection entitySettings = schedulerService.GetTaskSettings(taskId);
            List<UI.Scheduler.TaskSetting> uiTaskSettings = new List<UI.Scheduler.TaskSetting>();
            VerticalPlatform.Core.Data.Entities.Task task = schedulerService.GetTask(taskId);

            if (task != null)
            {
                // build UI settings
                foreach (VerticalPlatform.Core.Data.Entities.Settings.TaskSetting entityTaskSetting in entitySettings)
                {
                    var uiTaskSetting = new UI.Scheduler.TaskSetting();
                    uiTaskSetting.Id = entityTaskSetting.Id;
                    uiTaskSetting.SettingName = entityTaskSetting.SettingName;
                    uiTaskSetting.SettingValue = entityTaskSetting.SettingValue;
                    uiTaskSetting.TaskId = entityTaskSetting.TaskId;

                    uiTaskSettings.Add(uiTaskSetting);
                }

                var queryString = new Dictionary<string, string>();
                queryString.Add("tid", task.Id.ToString(CultureInfo.InvariantCulture));

                taskInformation.TaskSettings.AddRange(uiTaskSettings);
                taskInformation.TaskId = task.Id;
                taskInformation.TaskType = task.Type;
                taskInformation.EditPopupDialogUrl = Navigation.GetPopupNavigationUrlRelativeToBase(PopupControl.SchedulerTask, queryString);
                // Unlike triggers, the task-type-to-dialog mapping comes from PopupControlPath;
                // both task URLs carry only the tid parameter.
                taskInformation.SettingPopupDialogUrl = Navigation.GetPopupNavigationUrlRelativeToBase(PopupControlPath.GetTaskSettingsDialogPopupControl(task.Type), queryString);
            }

            return taskInformation;
        }

        /// <summary>
        /// Converts the settings sent by the client back into entities and hands them all to the
        /// scheduler in a single UpdateTriggerSettings call.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void SaveTriggerSettings(TriggerInformation triggerInformation)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            TriggerSettingCollection triggerSettings = new TriggerSettingCollection();

            foreach (var triggerSetting in triggerInformation.TriggerSettings)
            {
                var triggerSettingEntity = new VerticalPlatform.Core.Data.Entities.Settings.TriggerSetting();
                triggerSettingEntity.Id = triggerSetting.Id;
                triggerSettingEntity.SettingName = triggerSetting.SettingName;
                triggerSettingEntity.SettingValue = triggerSetting.SettingValue;
                // Every entity takes its TriggerId from the enclosing TriggerInformation rather
                // than from the row, so all saved settings belong to that one trigger whatever the
                // client put on each setting.
                triggerSettingEntity.TriggerId = triggerInformation.TriggerId;

                triggerSettings.Add(triggerSettingEntity);
            }

            schedulerService.UpdateTriggerSettings(triggerSettings);
        }

        /// <summary>
        /// Mirror of SaveTriggerSettings for task settings: rows are converted and saved together
        /// through one UpdateTaskSettings call.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void SaveTaskSettings(TaskInformation taskInformation)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            TaskSettingCollection taskSettings = new TaskSettingCollection();

            foreach (var taskSetting in taskInformation.TaskSettings)
            {
                VerticalPlatform.Core.Data.Entities.Settings.TaskSetting taskSettingEntity = new VerticalPlatform.Core.Data.Entities.Settings.TaskSetting();
                taskSettingEntity.Id = taskSetting.Id;
                taskSettingEntity.SettingName = taskSetting.SettingName;
                taskSettingEntity.SettingValue = taskSetting.SettingValue;
                // The owning task id comes from the enclosing TaskInformation, overriding any
                // TaskId the individual settings carried.
                taskSettingEntity.TaskId = taskInformation.TaskId;

                taskSettings.Add(taskSettingEntity);
            }

            schedulerService.UpdateTaskSettings(taskSettings);
        }

        [WebMethod(EnableSession = true)]
        public UI.Scheduler.TaskHistoryList GetTaskHistory(int taskId, int pageSize, int currentPage)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            UI.Scheduler.TaskHistoryList taskHistoryList = new UI.Scheduler.TaskHistoryList();

            // Passing null for taskHistoryId asks for the task's history page rather than one
            // entry; pageSize and currentPage are forwarded unchanged for the service to page.
            TaskHistoryCollection taskHistoryCollection = schedulerService.GetTaskHistory(taskId: taskId, taskHistoryId: null, pageSize: pageSize, currentPage: currentPage);
            foreach (var taskHistory in taskHistoryCollection)
            {
                // Each history entity is wrapped in the web DTO, whose constructor takes the
                // entity, before being added to the list sent to the client.
                var uiTaskHistory = new VerticalPlatform.Core.Web.Dto.Task.TaskHistory(taskHistory);
                taskHistoryList.TaskHistories.Add(uiTaskHistory);
            }

            // TotalCount is nullable; reading Value throws InvalidOperationException if the
            // service left it unset, so the pager total depends on the service filling it.
            taskHistoryList.TotalCount = taskHistoryCollection.TotalCount.Value;

            return taskHistoryList;
        }

        [WebMethod(EnableSession = true)]
        public void SaveTrigger(Trigger trigger)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            // The deserialized Trigger goes straight to the scheduler service; no field is checked
            // or defaulted here.
            schedulerService.SaveTrigger(trigger);
        }

        [WebMethod(EnableSession = true)]
        public Trigger GetTrigger(int triggerId)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            return schedulerService.GetTriggerById(triggerId);
        }

        [WebMethod(EnableSession = true)]
        public void DeleteTrigger(int triggerId)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            schedulerService.DeleteTrigger(triggerId);
        }

        [WebMethod(EnableSession = true)]
        public void ResetTask(int taskId)
        {
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            // Only forwards the task id; what resetting means is decided entirely by the scheduler
            // service.
            schedulerService.ResetTask(taskId);
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetPublicUserLogins(int siteId, string email)
        {
            UserService userService = ServiceFactory.CreateService<UserService>();
            // Matches the site's public user logins against the email text; the login's Email is
            // used as the display name of each pair.
            PublicUserLoginCollection users = userService.GetFilteredPublicUserLogins(siteId, email);

            var users_2 = from user in users
                          select new IdNamePair { Id = user.Id, Name = user.Email };

            return users_2.ToArray();
        }

        /// <summary>
        /// Resolves one content item to an id-name pair for display. It returns null whenever the
        /// item is missing, belongs to a different site than siteId, or is of an excluded kind, so
        /// the client can tell a valid selection from a stale one.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePair GetContent(int siteId, ContentType contentType, int contentId)
        {
            IdNamePair idNamePair=null;
            switch (contentType)
            {
                case ContentType.Category:
                    CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
                    Category category = categoryService.GetById(contentId);
                    // Only generic categories qualify; a category on the right site but of any
                    // other CategoryType yields null.
                    if (category != null && category.SiteId == siteId && category.Type==CategoryType.Generic)
                    {
                        idNamePair = new IdNamePair { Id = category.Id, Name = category.Name };
                    }
                    break;
                case ContentType.Product:
                    ProductService productService = ServiceFactory.CreateService<ProductService>();
                    Product product = productService.GetProduct(contentId);
                    if (product != null && product.SiteId == siteId)
                    {
                        idNamePair = new IdNamePair { Id = product.Id, Name = product.Name };
                    }
                    break;
                case ContentType.ContentTag:
                    TagService tagService = ServiceFactory.CreateService<TagService>();
                    // A Tag has no site check of its own here; its site is read from the
                    // ContentTag found through ContentTagId, and only then is the pair built,
                    // named by TagName.
                    Tag contentTag = tagService.GetTag(contentId);
                    if (contentTag != null)
                    {
                        ContentTag contentTag2 = tagService.GetContentTag(contentTag.ContentTagId);
                        if (contentTag2 != null && contentTag2.SiteId == siteId)
                        {
                            idNamePair = new IdNamePair { Id = contentTag.Id, Name = contentTag.TagName };
                        }
                    }
                    break;
                case ContentType.Article:
                    ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
                    Article article = articleService.GetArticle(contentId);
                    // Article templates are excluded even when they belong to the site; real
                    // articles are named by their Title.
                    if (article != null && article.SiteId == siteId && !article.IsArticleTemplate)
                    {
                        idNamePair = new IdNamePair { Id = article.Id, Name = article.Title };
                    }
                    break;
                case ContentType.Vendor:
                    // no code needed,  we will return null. this would lead to the script using the id as the name without hitting the database.
                    break;
            }
            
            // Any content type without a case above, like the vendor case, leaves idNamePair null.
            return idNamePair;
        }

        /// <summary>
        /// Returns one page of categories as id-name pairs. categoryType and productType arrive as
        /// enum member names, and a null or empty string means no filter. Enum.Parse matches names
        /// case-sensitively, throws ArgumentException for an unknown name, and also accepts numeric
        /// strings such as "2".
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetCategories(int siteId, string categoryType, int pageIndex, int pageSize,string productType, bool? enabled, int? vendorId)
        {
            CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
            CategoryCollection categories = new CategoryCollection();
            int? entityCategoryType = null;
            if (!string.IsNullOrEmpty(categoryType))
            {
                // The parsed CategoryType is passed on as its underlying int, the form the
                // service's filter expects.
                entityCategoryType = (int)Enum.Parse(typeof(CategoryType), categoryType);
            }
            ProductType? pType = null;
            if (!string.IsNullOrEmpty(productType))
            {
                pType = (ProductType)Enum.Parse(typeof(ProductType), productType);
            }
            categories = categoryService.GetCategoriesBySiteIdCategoryTypePageSizePageIndex(siteId, pageIndex, pageSize, entityCategoryType, pType, enabled, vendorId);      

            IdNamePairInformation idNamePairInformation = new IdNamePairInformation();
            var categories_2 = from category in categories
                  select new IdNamePair { Id = category.Id, Name = category.Name };

            idNamePairInformation.IdNamePairList = categories_2.ToList<IdNamePair>();
            // TotalCount is nullable; Value throws if the service did not set it.
            idNamePairInformation.TotalCount = categories.TotalCount.Value;
            return idNamePairInformation;
        }
        /// <summary>
        /// Same as GetCategories, except that categoryTypes is forwarded as the raw string and only
        /// productType is parsed into an enum here.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetCategoriesByCategoryTypes(int siteId, string categoryTypes, int pageIndex, int pageSize, string productType,bool? enabled, int? vendorId)
        {
            CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
            CategoryCollection categories = new CategoryCollection();
            ProductType? pType = null;
            if (!string.IsNullOrEmpty(productType))
            {
                pType = (ProductType)Enum.Parse(typeof(ProductType), productType);
            }
            categories = categoryService.GetCategoriesByCategoryTypes(siteId, pageIndex, pageSize, categoryTypes,pType, enabled, vendorId);

            IdNamePairInformation idNamePairInformation = new IdNamePairInformation();
            var categories_2 = from category in categories
                  select new IdNamePair { Id = category.Id, Name = category.Name };

            idNamePairInformation.IdNamePairList = categories_2.ToList<IdNamePair>();
            idNamePairInformation.TotalCount = categories.TotalCount.Value;
            return idNamePairInformation;
        }
        /// <summary>
        /// Returns one page of products as id-name pairs. Optional filters are copied into the
        /// query parameter only when supplied, leaving the parameter's own defaults otherwise,
        /// while enabled and vendorId are copied even when null.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetProductsBySiteIdPageIndexPageSize(int siteId, int pageIndex, int pageSize, int? categoryId,bool? enabled, int? status, bool? excludeParent, bool? excludeParentChild, int? vendorId)
        {
            ProductListQueryParameter parameter = new ProductListQueryParameter();
            parameter.SiteId = siteId;
            if (categoryId.HasValue)
            {
                parameter.CategoryId = categoryId.Value;
            }
            if (excludeParent.HasValue)
            {
                parameter.ExcludeParentProducts = excludeParent.Value;
            }
            if (excludeParentChild.HasValue)
            {
                parameter.ExcludeParentChildProducts = excludeParentChild.Value;
            }
            // Converts the one-based page into an inclusive row range: pageIndex 3 with pageSize
            // 20 gives rows 41 through 60.
            parameter.StartIndex = pageSize * (pageIndex - 1) + 1;
            parameter.EndIndex = pageSize * pageIndex;
            parameter.Enabled = enabled;
            parameter.VendorId = vendorId;
            if (status != null)
            {
                // The int is cast straight to Status, and an enum cast accepts any int, including
                // values that name no member.
                parameter.Status = (Status?)status.Value;
            }
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            ProductCollection products = productService.GetProducts(parameter);

            IdNamePairInformation idNamePairInformation = new IdNamePairInformation();
            var products_2 = from product in products
                   select new IdNamePair { Id = product.Id, Name = product.Name };

            idNamePairInformation.IdNamePairList = products_2.ToList<IdNamePair>();
            idNamePairInformation.TotalCount = products.TotalCount.Value;
            return idNamePairInformation;
        }
        

        /// <summary>
        /// Returns one page of vendors as id-name pairs. The paging math matches the product
        /// lookup: pageIndex 2 with pageSize 10 gives rows 11 through 20.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetVendorsBySiteIdPageIndexPageSize(int siteId, int pageIndex, int pageSize, bool? enabled, bool? parentVendorOnly)
        {
            VendorListQueryParameter queryparam = new VendorListQueryParameter();
            queryparam.SiteId = siteId;
            queryparam.StartIndex = pageSize * (pageIndex - 1) + 1;
            queryparam.EndIndex = pageSize * pageIndex;
            queryparam.Enabled = enabled;
            // Only an explicit true restricts the list to parent vendors; null and false both
            // leave VendorType unset.
            if (parentVendorOnly == true)
            {
                queryparam.VendorType = VendorType.Parent;
            }
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            VendorCollection resultVendors = productService.GetVendors(queryparam);

            IdNamePairInformation information = new IdNamePairInformation();
            List<IdNamePair> vendors = new List<IdNamePair>();
            string vendorName = string.Empty;
            foreach (var resultVendor in resultVendors)
            {
                // When an internal name exists it is appended in parentheses, so a vendor named
                // Northwind with internal name NW East is shown as "Northwind (NW East)";
                // otherwise the plain name is used.
                if (!string.IsNullOrEmpty(resultVendor.InternalName))
                {
                    vendorName = resultVendor.Name + " (" + resultVendor.InternalName + ")";

                }
                else
                {
                    vendorName =  resultVendor.Name;
                }
                vendors.Add(new IdNamePair { Id = resultVendor.Id, Name = vendorName });
            }

            information.IdNamePairList = vendors;
            information.TotalCount = resultVendors.TotalCount.Value;
            return information;
        }
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetSearchOptionsBySiteIdGroupIdPageSizePageIndex(int siteId, int pageIndex, int pageSize,
            int searchGroupId)
        {
            // Inclusive row range from a one-based page: pageIndex 2 with pageSize 25 gives
            // startIndex 26 and endIndex 50, the same range the other paged lookups compute.
            int startIndex = pageSize * (pageIndex - 1) + 1;
            int endIndex = startIndex + pageSize - 1;

            SearchCategoryService service = ServiceFactory.CreateService<SearchCategoryService>();
            SearchOptionCollection searchOptions = new SearchOptionCollection();

            // A searchGroupId of zero or less means no group was chosen, so options are paged
            // across the whole site instead; both calls pass an empty search string.
            if (searchGroupId > 0)
            {
                searchOptions = service.GetSearchOptionsBySearchGroupIdWithPaging(searchGroupId, string.Empty, startIndex, endIndex);
            }
            else
            {
                searchOptions = service.GetSearchOptionsBySiteIdWithPaging(siteId, string.Empty, startIndex, endIndex);
            }

            IdNamePairInformation information = new IdNamePairInformation();
            var items = new List<IdNamePair>();
            foreach (var searchOption in searchOptions)
            {
                items.Add(new IdNamePair { Id = searchOption.Id, Name = searchOption.Name });
            }

            information.IdNamePairList = items;
            information.TotalCount = searchOptions.TotalCount.Value;

            return information;
        }
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetProductCompressionGroupSiteIdPageSizePageIndex(int siteId, int pageIndex, int pageSize)
        {
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            ProductCompressionGroupCollection productCompressionGroups = new ProductCompressionGroupCollection();

            // This service call takes pageSize before pageIndex and does its own paging, so no row
            // range is computed here.
            productCompressionGroups = productService.GetProductCompressionGroups(siteId, pageSize, pageIndex);

            IdNamePairInformation information = new IdNamePairInformation();
            List<IdNamePair> items = new List<IdNamePair>();

            foreach (var productCompressionGroup in productCompressionGroups)
            {
                items.Add(new IdNamePair { Id = productCompressionGroup.Id, Name = productCompressionGroup.GroupName });
            }

            information.IdNamePairList = items;
            information.TotalCount = productCompressionGroups.TotalCount.Value;

            return information;
        }
        [WebMethod(EnableSession=true)]
        public FixedUrl GetFixUrlByContentTypeContentId(string contentType,int contentId)
        {
            SiteService service = ServiceFactory.CreateService<SiteService>();
            // The name is parsed exactly as given, without the space stripping that GetContentType
            // applies, so it must match a ContentType member name.
            ContentType eContentType = (ContentType)Enum.Parse(typeof(ContentType), contentType);
            return service.GetFixedUrl(eContentType, contentId);

        }
        [WebMethod(EnableSession=true)]
        public IdNamePairInformation GetPagesBySiteIdPageIndexPageSize(int siteId,int pageIndex, int pageSize)
        {
            PageService service = ServiceFactory.CreateService<PageService>();
            PageCollection pages=new PageCollection();

            // Paging is done by the service from the raw pageIndex and pageSize; each page is
            // shown by its Title.
            pages = service.GetPagesBySiteIdPageIndexPageSize(siteId,pageIndex,pageSize);

            IdNamePairInformation information = new IdNamePairInformation();
            var pages_2 = from page in pages
                  select new IdNamePair { Id = page.Id, Name = page.Title };

            information.IdNamePairList = pages_2.ToList<IdNamePair>();
            information.TotalCount = pages.TotalCount.Value; ;

            return information;
        }

        /// <summary>
        /// Returns every page of the site as a flat list; nesting is expressed only through
        /// ParentPageId, which the client uses to build any tree.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public UIPages GetSitePages(int siteId)
        {
            PageService service = ServiceFactory.CreateService<PageService>();
            PageCollection pages = service.GetPagesBySiteId(siteId);

            UIPages uiPages = new UIPages();
            List<UIPage> pageList = new List<UIPage>();
            foreach (Page page in pages)
            {
                UIPage childPage = new UIPage();
                childPage.PageId = page.Id;
                childPage.PageName = page.Name;
                childPage.ParentPageId = page.ParentPageId;

                pageList.Add(childPage);
            }

            uiPages.SiteId = siteId;
            uiPages.UIPageList = pageList;

            return uiPages;
        }

        /// <summary>
        /// Returns the site's pages as a tree. Pages without a parent become roots, and
        /// AddChildPages fills in each root's descendants from the same collection.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public UIPages GetOrganizedSitePages(int siteId)
        {
            PageService service = ServiceFactory.CreateService<PageService>();
            PageCollection pages = service.GetPagesBySiteId(siteId);

            // Only pages whose ParentPageId is null start a branch; a page whose parent id points
            // to a page not in this collection is reached from no root and does not appear in the
            // result.
            var parentPages = from p in pages
                            where p.ParentPageId.HasValue == false
                            select p;

            var pageList = new List<UIPage>();
            UIPage page;
            foreach(var parentPage in parentPages)
            {
                page = new UIPage();
                page.PageId = parentPage.Id;
                page.PageName = parentPage.Name;
                page.ChildPages = AddChildPages(parentPage, pages);
                page.ParentPageId = parentPage.ParentPageId;

                pageList.Add(page);
            }

            UIPages uiPages = new UIPages();
            uiPages.SiteId = siteId;
            uiPages.UIPageList = pageList;

            return uiPages;
        }

        /// <summary>
        /// Recursively collects the pages whose ParentPageId equals parentPage.Id, giving each its
        /// own children in turn. Because each page has a single parent and descent starts from
        /// parentless roots, the walk visits each reachable page once; every level rescans the
        /// whole collection, so work grows with the square of the page count.
        /// </summary>
        private List<UIPage> AddChildPages(Page parentPage, PageCollection pageCollection)
        {
            List<UIPage> childPages = new List<UIPage>();
            var pages = from p in pageCollection
                        where p.ParentPageId == parentPage.Id
                        select p;

            UIPage childPage;
            foreach(var page in pages)
            {
                childPage = new UIPage();
                childPage.PageId = page.Id;
                childPage.PageName = page.Name;
                childPage.ParentPageId = page.ParentPageId;
                childPage.ChildPages = AddChildPages(page, pageCollection);

                childPages.Add(childPage);
            }

            return childPages;
        }

        /// <summary>
        /// Saves the order and nesting of the site's pages. Only Id, ParentPageId and SortOrder are
        /// filled in; other Page properties keep their defaults in the entities passed to the
        /// service.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void SavePageList(UIPages pages)
        {
            PageCollection pageList = new PageCollection();
            int pageOrder=1;
            foreach (UIPage uiPage in pages.UIPageList)
            {
                Page page = new Page();
                page.Id = uiPage.PageId;
                page.ParentPageId = uiPage.ParentPageId;
                // SortOrder follows position in the submitted list starting at 1, so three pages
                // sent as C, A, B get orders 1, 2 and 3; the client must send pages in the
                // intended order, parents and children alike in one flat list.
                page.SortOrder = pageOrder++;
                pageList.Add(page);
            }

            PageService service = ServiceFactory.CreateService<PageService>();
            service.SavePageList(pages.SiteId,pageList);
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetContentAutoCompleteResults(int siteId, string contentType, string searchText, bool? enabled, int? vendorId)
        {
            // The null argument is the parent-vendor-only slot of the ContentResult constructor,
            // the same position GetVendorContentAutoCompleteResults fills; the search itself runs
            // in GetContentResult.
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled, null, vendorId);
            return contentResult.GetContentResult();
        }
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetContentAutoCompleteResultsForCategories(int siteId, string contentType, string searchText, bool? enabled, int? vendorId, int[] categoryTypeIds, bool isFlat,bool isSearch,bool isAutoGenerated)
        {
            // The extra arguments narrow category matches by category type ids and the isFlat,
            // isSearch and isAutoGenerated flags, all handled inside ContentResult.
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled, null, vendorId, categoryTypeIds,isFlat,isSearch,isAutoGenerated);
            return contentResult.GetCategoryContentResultForSearchFilters();
        }
        /// <summary>
        /// Declared without session state, so the constructor's cache-context setup is skipped for
        /// this call; vendorId is passed as null because only parentVendorOnly narrows vendors
        /// here.
        /// </summary>
        [WebMethod]
        public IdNamePair[] GetVendorContentAutoCompleteResults(int siteId, string contentType, string searchText, bool? enabled, bool? parentVendorOnly)
        {
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled, parentVendorOnly, null);
            return contentResult.GetContentResult();
        }
        [WebMethod]
        public IdNamePair[] GetSearchOptionsAutoCompleteResults(int siteId, string contentType, string searchText, int searchGroupId)
        {
            // Search option autocomplete uses the constructor overload that takes the group id;
            // ContentResult decides how a group id of zero or less is treated.
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText,searchGroupId);
            return contentResult.GetSearchOptionContentResult();
        }
        /// <summary>
        /// Spaces are removed before parsing, so a display label such as "Content Tag" resolves to
        /// ContentTag; an unknown name still throws ArgumentException.
        /// </summary>
        private ContentType GetContentType(string contentType)
        {
            return (ContentType)Enum.Parse(typeof(ContentType), contentType.Replace(" ", string.Empty));
        }

        /// <summary>
        /// Chooses one of four article queries from two inputs: a positive articleTypeId adds a
        /// type filter, and publishedOnly adds IsPublished true; when publishedOnly is false
        /// neither IsPublished nor publishedOnly is passed, leaving ContentResult's defaults in
        /// place.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetArticleAutoCompleteResults(int siteId, string contentType, string searchText, bool isArticleTemplate, int articleTypeId, bool publishedOnly, int? vendorId)
        {
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText);
            if (articleTypeId > 0)
            {
                if (publishedOnly)
                {
                    return contentResult.GetArticleContentResult(IsPublished: true, isArticleTemplate: isArticleTemplate, articleTypeId: articleTypeId, publishedOnly: publishedOnly, vendorId: vendorId);
                }
                else
                    return contentResult.GetArticleContentResult(isArticleTemplate: isArticleTemplate, articleTypeId: articleTypeId, vendorId: vendorId);
            }
            else
            {
                if (publishedOnly)
                {
                    return contentResult.GetArticleContentResult(IsPublished: true, isArticleTemplate: isArticleTemplate, publishedOnly: publishedOnly, vendorId: vendorId);
                }
                else
                    return contentResult.GetArticleContentResult(isArticleTemplate: isArticleTemplate, vendorId: vendorId);
            }
        }


        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetCategoryAutoCompleteResultsWithProductType(int siteId, string contentType, string searchText, string categoryType, string productType, bool? enabled, int? vendorId)
        {
            // This overload takes vendorId in the fifth position, unlike the generic autocomplete
            // where that slot holds parentVendorOnly.
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled, vendorId);
            CategoryType? entityCategoryType = null;
            if (!string.IsNullOrEmpty(categoryType))
            {
                // Here the parsed category type stays a nullable enum, unlike GetCategories, which
                // converts it to int before calling the service.
                entityCategoryType = (CategoryType)Enum.Parse(typeof(CategoryType), categoryType);
            }
            ProductType? pType = null;
            if (!string.IsNullOrEmpty(productType))
            {
                pType = (ProductType)Enum.Parse(typeof(ProductType), productType);
            }
            return contentResult.GetCategoryContentResult(entityCategoryType,pType);
        }
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetCategoryAutoCompleteResultsByCategoryTypes(int siteId, string contentType, string searchText, string categoryTypes, string productType, bool? enabled, int? vendorId)
        {
            // vendorId is passed by name to reach the right constructor parameter; categoryTypes
            // is forwarded as the raw string.
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled, vendorId: vendorId);
            ProductType? pType = null;
            if (!string.IsNullOrEmpty(productType))
            {
                pType = (ProductType)Enum.Parse(typeof(ProductType), productType);
            }
            return contentResult.GetCategoryTypesContentResult(categoryTypes,pType);
        }
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetCategoryAutoCompleteResults(int siteId, string contentType, string searchText, string categoryType, bool? enabled, int? vendorId)
        {
            // Delegates with productType null, so no product-type filter is parsed and only the
            // category type narrows the results.
            return GetCategoryAutoCompleteResultsWithProductType(siteId, contentType, searchText, categoryType, null, enabled, vendorId);
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetCategoryProductAutoCompleteResultsByStatus(int siteId, string contentType, string searchText, int categoryId, bool? enabled, int status)
        {
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled);
            // Products are matched within one category, and enabled is passed both to the
            // constructor and to the query call along with the status code.
            return contentResult.GetProductContentResult(categoryId, enabled, status);
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetProductAutoCompleteResults(int siteId, string contentType, string searchText, int? categoryId, bool? enabled, bool? excludeParent, bool? excludeParentChild, int? vendorId)
        {
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled);
            // The null argument leaves the status filter unset, so products of any status match,
            // while the other optional filters pass through unchanged.
            return contentResult.GetProductContentResult(categoryId, enabled, null, excludeParent, excludeParentChild,vendorId);
        }


        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetProductAutoCompleteResultsByStatus(int siteId, string contentType, string searchText, bool? enabled, int status)
        {
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled);
            // Only status is passed by name; the category and exclusion filters keep the defaults
            // of GetProductContentResult.
            return contentResult.GetProductContentResult(status: status);
        }

        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetFilesWithPaging(int siteId,int pageIndex,int pageSize)
        {
            FileService service = ServiceFactory.CreateService<FileService>();
            FileCollection fileCollection = new FileCollection();

            // The file service does its own paging from the raw page arguments; each file is shown
            // by its FileName.
            fileCollection = service.GetFilesWithPaging(siteId, pageIndex, pageSize);

            IdNamePairInformation information = new IdNamePairInformation();
            var files = from file in fileCollection
                        select new IdNamePair { Id = file.Id, Name = file.FileName};

            information.IdNamePairList = files.ToList<IdNamePair>();
            information.TotalCount = fileCollection.TotalCount.Value; ;

            return information;
        }

        /// <summary>
        /// Lists the sites for the search client. Sites of type 1 come first, then type 2, each
        /// sorted by name; sites of any other type are left out entirely.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetSiteList()
        {
            SiteService siteService = ServiceFactory.CreateService<SiteService>();
            SiteCollection siteList = siteService.GetSiteList();


            List<Site> siteList_sorted = new List<Site>();
            siteList_sorted.AddRange(from s in siteList where s.SiteTypeId == 1 orderby s.Name select s);
            siteList_sorted.AddRange(from s in siteList where s.SiteTypeId == 2 orderby s.Name select s);

            //remove default admin/data site since this is used by the search client.
            Site defaultSite = siteService.GetDefaultSite();
            if (defaultSite != null)
            {
                // When the default site is not in the list, FirstOrDefault returns null and
                // removing null finds nothing, so the call has no effect.
                siteList_sorted.Remove(siteList_sorted.FirstOrDefault(s => s.Id == defaultSite.Id));
            }

            var siteList_2 = from site in siteList_sorted
                  select new IdNamePair { Id = site.Id, Name = site.Name };

            return siteList_2.ToArray();
        }

        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetContentPageList(int siteId, string contentType, int pageIndex, int pageSize)
        {
            // This overload carries no search text; ContentResult pages through all content of the
            // type.
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType));
            return contentResult.GetContentPageResults(pageIndex, pageSize);
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetArticleTypes(int siteId)
        {
            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
            ArticleTypeCollection articleTypeCollection = articleService.GetArticleTypes(siteId);

            var idNamePairs = from articleType in articleTypeCollection
                              select new IdNamePair { Id = articleType.Id, Name = articleType.ArticleTypeName };

            return idNamePairs.ToArray();
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetSearchGroups(int siteId)
        {
            SearchCategoryService service = ServiceFactory.CreateService<SearchCategoryService>();
            SearchGroupCollection searchGroups = service.GetSearchGroupsBySiteId(siteId);

            var idNamePairs = from searchGroup in searchGroups
                              select new IdNamePair { Id = searchGroup.Id, Name = searchGroup.Name };

            return idNamePairs.ToArray();
        }

        /// <summary>
        /// Returns one page of IP addresses either for a group or, when groupId is -1, for
        /// addresses that belong to no group; the collection is returned as the service built it.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IPAddressCollection GetIPAddressList(int groupId, int pageSize, int pageIndex)
        {
            SpiderManagementService service = ServiceFactory.CreateService<SpiderManagementService>();
            IPAddressCollection addressCollection = new IPAddressCollection();

            if (groupId != -1)
            {
                addressCollection = service.GetIPCollectionByGroupWithPaging(groupId, pageSize, pageIndex);
            }
            else
            {
                addressCollection = service.GetIPAddressesUngroupedWithPaging(pageSize, pageIndex);
            }
            return addressCollection;
        }

        [WebMethod(EnableSession = true)]
        public void DeleteIPAddress(int ipId)
        {
            SpiderManagementService service = ServiceFactory.CreateService<SpiderManagementService>();
            service.DeleteIPAddressById(ipId);
        }

        [WebMethod(EnableSession = true)]
        public string GetIPAddressEditLink(int ipId)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("ipid", ipId.ToString(CultureInfo.InvariantCulture));
            // The refresh parameter is always the string "False", from bool.ToString with the
            // invariant culture; the popup URL carries it along with the ipid.
            parameters.Add("refresh", false.ToString(CultureInfo.InvariantCulture));

            return Navigation.GetPopupNavigationUrl(PopupControl.IpAddress, parameters);
        }


        /// <summary>
        /// Static ContentResult helpers do the work, so no instance or session state is needed;
        /// these methods are declared without session state.
        /// </summary>
        [WebMethod]
        public IdNamePairInformation GetPagedCrossPostedArticles(int siteId, int targetSiteId, int pageIndex,
                                                           int pageSize)
        {
            return ContentResult.GetCrossSiteArticles(siteId, targetSiteId, pageIndex, pageSize);
        }
        [WebMethod]
        public IdNamePairInformation GetVendorAssociatedArticles(int siteId, int pageIndex,
                                                        int pageSize, int vendorId)
        {
            return ContentResult.GetVendorAssociatedArticles(siteId, pageIndex, pageSize, vendorId);
        }

        [WebMethod]
        public IdNamePair[] GetSearchedCrossPostedArticles(int siteId, int targetSiteId, string searchText)
        {
            return ContentResult.GetCrossSiteArticles(siteId, targetSiteId, searchText);
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetCampaignAutoCompleteResults(int siteId, string contentType, string searchText, int campaignTypeId, bool? enabled)
        {
            ContentResult contentResult = new ContentResult(siteId, GetContentType(contentType), searchText, enabled);
            // Filters campaign matches by campaign type and enabled state on top of the search
            // text.
            return contentResult.GetCampaignContentResult(campaignTypeId, enabled);
        }

        /// <summary>
        /// Pages campaigns for a site, optionally limited to one campaign type. Both calls sort by
        /// name ascending and pass no search text, vendor, delivery status filter of 0 or delivery
        /// date range; only campaignTypeId differs.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetCampaignsBySiteIdPageIndexPageSize(int siteId, int? campaignTypeId, int pageIndex, int pageSize)
        {
            BulkEmailService service = ServiceFactory.CreateService<BulkEmailService>();
            CampaignCollection campaigns;

            if (campaignTypeId != null)
            {
                campaigns = service.GetCampaigns(campaignId: 0, siteId: siteId, searchText: string.Empty, searchType: null, campaignTypeId: campaignTypeId, enabled: null, pageSize: pageSize, pageIndex: pageIndex, sortColumn: "name", sortOrder: "asc", vendor: string.Empty, deliveryStatus: 0, deliveryStartDate: null, deliveryEndDate: null);
            }
            else
            {
                campaigns = service.GetCampaigns(campaignId: 0, siteId: siteId, searchText: string.Empty, searchType: null, campaignTypeId: null, enabled: null, pageSize: pageSize, pageIndex: pageIndex, sortColumn: "name", sortOrder: "asc", vendor: string.Empty, deliveryStatus: 0, deliveryStartDate: null, deliveryEndDate: null);
            }

            IdNamePairInformation information = new IdNamePairInformation();
            var campaigns_2 = from campaign in campaigns
                  select new IdNamePair { Id = campaign.Id, Name = campaign.Name };

            information.IdNamePairList = campaigns_2.ToList<IdNamePair>();
            information.TotalCount = campaigns.TotalCount.Value;

            return information;
        }

        [WebMethod(EnableSession = true)]
        public ContentPickerDropDownResultsList GetContentPickerDropDownValues(ContentPickerOptions options, string contentType)
        {
            MultiColumnContentPicker contentPicker = new MultiColumnContentPicker();
            // A fresh MultiColumnContentPicker serves each call; the three picker methods differ
            // only in which picker query they run.
            return contentPicker.GetContentPickerDropDownValues(options, contentType);
        }

        [WebMethod(EnableSession = true)]
        public ContentPickerResultsList GetContentPickerSearchResults(ContentPickerOptions options)
        {
            MultiColumnContentPicker contentPicker = new MultiColumnContentPicker();
            return contentPicker.GetContentPickerSearchResults(options);
        }

        [WebMethod(EnableSession = true)]
        public ContentPickerResultsList GetContentPickerBrowseResults(ContentPickerOptions options)
        {
             MultiColumnContentPicker contentPicker = new MultiColumnContentPicker();
             return contentPicker.GetContentPickerBrowseResults(options);
        }
        
        /// <summary>
        /// Relays the scheduler service's running-task report. The base URL comes from app
        /// settings, "/ajax/GetRunningTasks" is appended, and the response body is read to the end
        /// and returned as an unparsed string, so the client receives whatever format that endpoint
        /// produces. Exceptions from GetResponse reach the caller.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public string GetRunningTasks()
        {
            string baseUrl = System.Configuration.ConfigurationManager.AppSettings["VerticalPlatform.SchedulerService.WcfService.BaseUrl"];
            string url = baseUrl + "/ajax/GetRunningTasks";
            WebRequest request = WebRequest.Create(new Uri(url));

            WebResponse response = request.GetResponse();
            string responseText = string.Empty;
            Stream streamResponse = null;
            try
            {
                // The stream is disposed in finally as well as by the reader's using block;
                // disposing an already disposed stream has no further effect.
                streamResponse = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(streamResponse))
                {
                    responseText = reader.ReadToEnd();
                }
            }
            finally
            {
                if (streamResponse != null)
                {
                    streamResponse.Dispose();
                }
            }

            return responseText;
        }

        /// <summary>
        /// Lists the column headers a product upload template can have for one category, in the
        /// order search groups, specifications, then actions, each tagged with its prefix.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public TemplateColumn[] GetProductUploadMetaDataInformationForCategory(int categoryId, bool? excludeSearchGroups,
            bool? excludeActions, bool? excludeSpecTypes)
        {
            List<TemplateColumn> templateColumns = new List<TemplateColumn>();
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            SearchCategoryService searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
            LeadService leadService = ServiceFactory.CreateService<LeadService>();

            // search groups
            if (excludeSearchGroups.HasValue && !excludeSearchGroups.Value)
            {
                // Each group of columns is added only when its exclude flag is explicitly false; a
                // null flag excludes the group just like true does.
                SearchGroupCollection searchGroups = new SearchGroupCollection();
                searchGroups = searchCategoryService.GetSearchGroupsByCategoryId(categoryId);

                templateColumns.AddRange(from searchGroup in searchGroups
                                         select new TemplateColumn()
                                         {
                                             Id = searchGroup.Id,
                                             Name = searchGroup.Name,
                                             Prefix = SearchGroupsPrefix
                                         });
            }

            // product specifications
            if (excludeSpecTypes.HasValue && !excludeSpecTypes.Value)
            {
                // The null second argument leaves the service's optional filter unset, so all
                // specification types for the category are returned.
                SpecificationTypeCollection productSpecTypes =
                    productService.GetSpecificationTypesByCategoryId(categoryId, null);

                templateColumns.AddRange(from spec in productSpecTypes
                                         select new TemplateColumn()
                                         {
                                             Id = spec.Id,
                                             Name = spec.SpecType,
                                             Prefix = SpecificationsPrefix
                                         });
            }

            // actions
            if (excludeActions.HasValue && !excludeActions.Value)
            {
                // Get only the attached actions based on the selected category (STLM-499)
                ActionContentInformationCollection actionContentInformationCollection =
                    leadService.GetActionContentInformation(AdminContext.Current.Site.Id, ContentType.Category, categoryId);

                // The site comes from AdminContext.Current rather than from a parameter, so this
                // branch needs an admin session. Only actions whose ActionContent link exists and
                // is enabled become columns.
                templateColumns.AddRange(from actionContent in actionContentInformationCollection
                                         where actionContent.ActionContent != null && actionContent.ActionContent.Enabled
                                         select new TemplateColumn()
                                                    {
                                                        Id = actionContent.Action.Id,
                                                        Name = actionContent.Action.Name,
                                                        Prefix = ActionPrefix
                                                    });
            }

            return templateColumns.ToArray();
        }

        /// <summary>
        /// Site-wide template columns for product upload: every search group, one price column per
        /// currency named by its international symbol, then every action of the site, with no
        /// category filter.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public TemplateColumn[] GetProductUploadMetaDataInformation(int siteId)
        {
            LeadService leadService = ServiceFactory.CreateService<LeadService>();
            ProductService productService = ServiceFactory.CreateService<ProductService>();
            SearchCategoryService searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

            // The currency list is not narrowed by siteId here, so every currency the service
            // returns gets a price column.
            CurrencyCollection currencies = productService.GetCurrencyCollection();
            SearchGroupCollection searchGroups = searchCategoryService.GetSearchGroupsBySiteId(siteId);
            ActionCollection actions = leadService.GetActionsForSite(siteId);

            List<TemplateColumn> templateColumns = new List<TemplateColumn>();

            templateColumns.AddRange(from searchGroup in searchGroups
                                     select new TemplateColumn()
                                     {
                                         Id = searchGroup.Id,
                                         Name = searchGroup.Name,
                                         Prefix = SearchGroupsPrefix
                                     });

            templateColumns.AddRange(from currency in currencies
                                     select new TemplateColumn()
                                     {
                                         Id = currency.Id,
                                         Name = currency.InternationalSymbol,
                                         Prefix = PricePrefix
                                     });

            templateColumns.AddRange(from action in actions
                                     select new TemplateColumn()
                                     {
                                         Id = action.Id,
                                         Name = action.Name,
                                         Prefix = ActionPrefix
                                     });
            return templateColumns.ToArray();
        }

        /// <summary>
        /// Relays the spider service's traffic analysis report exactly like GetRunningTasks, using
        /// its own base URL setting and the "/ajax/RetrieveTrafficAnalysisInformation" path,
        /// returning the body text unparsed.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod(UseHttpGet = true)]
        public string GetSpiderReport()
        {
            string baseUrl = System.Configuration.ConfigurationManager.AppSettings["VerticalPlatform.SpiderService.WcfService.BaseUrl"];
            string url = baseUrl + "/ajax/RetrieveTrafficAnalysisInformation";
            WebRequest request = WebRequest.Create(new Uri(url));

            WebResponse response = request.GetResponse();
            string responseText = string.Empty;
            Stream streamResponse = null;
            try
            {
                streamResponse = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(streamResponse))
                {
                    responseText = reader.ReadToEnd();
                }
            }
            finally
            {
                if (streamResponse != null)
                {
                    streamResponse.Dispose();
                }
            }

            return responseText;
        }

        /// <summary>
        /// Pages through the site list in memory, after excluding the calling site and the default
        /// site, using the same type-1-then-type-2 ordering as GetSiteList.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetSiteListBySiteIdPageSizePageIndex(int siteId, int pageIndex, int pageSize)
        {
            // Zero-based offset here, unlike the one-based row numbers used elsewhere: pageIndex 2
            // with pageSize 10 gives start 10.
            int start = pageSize * (pageIndex - 1);
            IdNamePairInformation information = new IdNamePairInformation();
            SiteService siteService = ServiceFactory.CreateService<SiteService>();
            SiteCollection siteCollection = siteService.GetSiteList();

            List<Site> siteList = new List<Site>();
            siteList.AddRange(from s in siteCollection where s.SiteTypeId == 1 orderby s.Name select s);
            siteList.AddRange(from s in siteCollection where s.SiteTypeId == 2 orderby s.Name select s);

            // The site identified by siteId is dropped, so a site never appears as a choice for
            // itself.
            siteList.Remove(siteList.FirstOrDefault(s => s.Id == siteId));

            //remove default admin/data site since this is used by the search client.
            Site defaultSite = siteService.GetDefaultSite();
            if (defaultSite != null)
            {
                siteList.Remove(siteList.FirstOrDefault(s => s.Id == defaultSite.Id));
            }

            // Shrinks the last page to what remains: with 15 sites, pageIndex 2 and pageSize 10,
            // start is 10 and pageSize becomes 5, so Skip(10).Take(5) returns the final five.
            if (start + pageSize > siteList.Count)
            {
                pageSize = siteList.Count - start;
            }

            IEnumerable<Site> sites = siteList.Skip(start).Take(pageSize);
            var idNamePairs = from site in sites
                              select new IdNamePair { Id = site.Id, Name = site.Name };
            information.IdNamePairList = idNamePairs.ToList<IdNamePair>();
            // TotalCount is the count after both removals, so the pager reflects only the sites
            // that can actually be shown.
            information.TotalCount = siteList.Count;
            return information;
        }

        /// <summary>
        /// Marks an application message as viewed for a user by setting Show to false and saving;
        /// when no message record exists for the pair, nothing happens.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void ApplicationMessageView(int userId, int messageId)
        {
            ApplicationService svc = ServiceFactory.CreateService<ApplicationService>();
            UserApplicationMessage userApplicationMessage = svc.GetUserApplicationMessage(userId, messageId);

            if (userApplicationMessage != null)
            {
                userApplicationMessage.Show = false;
                svc.SaveUserApplicationMessage(userApplicationMessage);
            }
        }

        [WebMethod(EnableSession = true)]
        public string GetDirectoryInfo(string path)
        {
            // The media service proxy is disposed when the using block ends, after the return
            // value has been produced.
            using (VpMediaService vpMediaService = new VpMediaService())
            {
                // Each call sets a fresh authentication header carrying the token read from
                // configuration before the request is made.
                vpMediaService.AuthenticationValue = new Authentication() {Token = Configuration.GetMediaSiteAuthToken()};
                return vpMediaService.GetDirectoryInfo(path);
            }
        }

        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetForumThreadsBySiteIdPageIndexPageSize(int siteId, int pageIndex, int pageSize)
        {
            ForumService service = ServiceFactory.CreateService<ForumService>();

            // Rows are requested one-based and inclusive, so pageIndex 2 with pageSize 15 asks for
            // threads 16 through 30, sorted by title ascending.
            ForumThreadCollection forumThreadCollection = service.GetEnableForumThreadsBySiteId(
                        (pageIndex - 1) * pageSize + 1, pageIndex * pageSize, "title", "asc", siteId);
            IdNamePairInformation idNamePairInformation = new IdNamePairInformation()
            {
                IdNamePairList = new List<IdNamePair>(from forumThread in forumThreadCollection
                                                      select new IdNamePair { Id = forumThread.Id, Name = forumThread.Title }),
                TotalCount = forumThreadCollection.TotalCount.Value
            };

            return idNamePairInformation;
        }

        [WebMethod(EnableSession = true)]
        public IdNamePairInformation GetForumTopicsBySiteIdPageIndexPageSize(int siteId, int pageIndex, int pageSize)
        {
            ForumService service = ServiceFactory.CreateService<ForumService>();
            // Same row range as the thread lookup; topics are paged by the service and named by
            // their Title.
            ForumTopicCollection forumTopicCollection = service.GetForumTopicsWithPaging(siteId, (pageIndex - 1) * pageSize + 1, pageIndex * pageSize);
            IdNamePairInformation idNamePairInformation = new IdNamePairInformation()
            {
                IdNamePairList = new List<IdNamePair>(from forumTopic in forumTopicCollection
                                                      select new IdNamePair { Id = forumTopic.Id, Name = forumTopic.Title }),
                TotalCount = forumTopicCollection.TotalCount.Value
            };
            return idNamePairInformation;
        }
        #endregion public methods
    }
}
