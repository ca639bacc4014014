/*
 * Backs a dialog that copies an existing page of the current site under a new name and title. The
 * source page id arrives as the pid request value on first load and is kept in view state. On save
 * the full page information graph is loaded, renamed from the text boxes, stripped of every record
 * id and passed to SavePageInformation. These three steps run in that order because the id reset
 * works on the graph that the load step put into _pageInformation.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public partial class ClonePage : DialogBase
    {
        private readonly PageService _pageService = ServiceFactory.CreateService<PageService>();
        private PageInformation _pageInformation = new PageInformation();

        #region properties

        public int ClonedPageId
        {
            // Returns 0 when nothing or an empty value is stored, such as when pid was missing or
            // not an integer on first load.
            get { return ViewState["PageId"] != null && !String.IsNullOrEmpty(ViewState["PageId"].ToString()) ? 
				Convert.ToInt32(ViewState["PageId"].ToString(), CultureInfo.InvariantCulture) : 0; }
            set { ViewState["PageId"] = value; }
        }

        #endregion

        public override string Title
        {
            get { return "Clone Page"; }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

             if (!Page.IsPostBack)
             {
                 int pageId;
                 // Request["pid"] searches the query string, form, cookies and server variables; a
                 // missing or non-integer value leaves ClonedPageId unset.
                 if (Int32.TryParse(Request["pid"], out pageId))
                 {
                     ClonedPageId = pageId;
                 }
             }
        }

        public override void OnSave()
        {
            base.OnSave();
            UpdatePageInformation();
            ResetPageInformationEntityId();
            ClonePageInformation();
        }

        private void UpdatePageInformation()
        {
            _pageInformation = _pageService.GetPageInformation(ClonedPageId, AdminContext.Current.Site.Id);
            _pageInformation.Page.Name = pageNameTextBox.Text;
            _pageInformation.Page.Title = pageTitleTextBox.Text;
        }

        private void ClonePageInformation()
        {
            try
            {
                _pageService.SavePageInformation(_pageInformation);
                OnDialogEvent(this, DialogEventResult.Saved, "Page cloned successfully.", true);
            }
            catch (ServiceException ex)
            {
                OnDialogEvent(this, DialogEventResult.Failed, ex.Message);
            }
        }

        /// <summary>
        /// Zeroes the ids of the page, its parameters, its fixed URL, its module instances with
        /// their settings and its common module instances, and clears PredefinedPageId. The graph
        /// sent to the service then holds none of the source page's record ids.
        /// </summary>
        private void ResetPageInformationEntityId()
        {
            _pageInformation.Page.Id = 0;
            _pageInformation.Page.PredefinedPageId = null;

            foreach (PageParameter pageParameter in _pageInformation.PageParameterCollection)
            {
                pageParameter.Id = 0;
            }

            _pageInformation.FixedUrl.Id = 0;

            ResetModuleInformationEntityId(_pageInformation.ModuleInformationCollection);

            foreach (PageCommonModuleInstance pageCommonModuleInstance in _pageInformation.PageCommonModuleInstanceCollection)
            {
                pageCommonModuleInstance.Id = 0;
            }
        }

        private void ResetModuleInformationEntityId(ModuleInformationCollection moduleInformationCollection)
        {
            foreach (ModuleInformation moduleInformation in moduleInformationCollection)
            {
                moduleInformation.Instance.Id = 0;

                foreach (ModuleInstanceSetting moduleInstanceSetting in moduleInformation.ModuleInstanceSettings)
                {
                    moduleInstanceSetting.Id = 0;
                }

                // Children are reset recursively, so nested containers at any depth get their ids
                // cleared as well.
                if (!moduleInformation.EmptyContainer())
                {
                    ResetModuleInformationEntityId(moduleInformation.Children);
                }
            }
        }
    }
}
