/*
 * Admin page that lists a site's public users in a paged, email-filtered grid and lets an
 * authorized admin flip their bulk email subscription or download a generated user report.
 * LoadSubscribers rebuilds the grid from the pager's current page and the email filter text, and
 * every paging, filter and row command handler ends by calling it. Toggling a subscription saves
 * the new opt-out flag on every public user sharing the clicked user's email, pushes it to each
 * mailing list of that user's site, then disables or restores dependent field options. The
 * download handler reads the report folder from scheduler task settings and streams the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.BulkEmail;
using VerticalPlatform.BulkEmail.Interfaces;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    /// <summary>
    /// Subscriber List Page Class
    /// </summary>
    public partial class SubscriberList : PageBase
    {
        /// <summary>
        /// Service instances are created per page object and shared by all handlers in this
        /// request.
        /// </summary>
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        private FieldService _fieldService = ServiceFactory.CreateService<FieldService>();
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// Gets the subsystem for current request
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            // Identifies this page as part of the BulkEmail area; row-level Update rights are
            // checked separately while binding rows.
            get { return AdminSubsystem.BulkEmail; }
        }

        /// <summary>
        /// Gets the operation type for current request
        /// </summary>
        protected override AdminOperation Operation
        {
            // Declares the page as a view operation, so Update permission is tested per row rather
            // than for the whole page.
            get { return AdminOperation.View; }
        }

        /// <summary>
        /// Function to do tasks when page is loading.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // Pager settings are applied only on the first request.
                IntializePager();
            }

            //Load Subscribers
            LoadSubscribers();
        }

        /// <summary>
        /// Method to intialize pager
        /// </summary>
        private void IntializePager()
        {
            // Uses the same configured page size that LoadSubscribers reads, so the pager and the
            // row window it requests stay aligned.
            pagerSubscribers.RecordsPerPage = Configuration.GetDefaultPageSize();
            pagerSubscribers.PostBackPager = false;
        }

        /// <summary>
        /// Event handler for page index change
        /// </summary>
        protected void pagerSubscribers_PageIndexClick()
        {
            // Rebinds the grid for the page number the pager now holds.
            LoadSubscribers();
        }

        /// <summary>
        /// Method to load Subscribers
        /// </summary>
        private void LoadSubscribers()
        {
            // Whitespace is trimmed so a filter of only spaces is passed on as an empty string.
            string email = txtEmail.Text.Trim();

            int recordsPerPage = Configuration.GetDefaultPageSize();
            int publicSite = AdminContext.Current.Site.Id;

            // Converts the 1-based page number into a 1-based inclusive row window; with 20 rows
            // per page, page 3 gives startRowIndex 41 and maximunRows 41 + 20 - 1 = 60, so
            // maximunRows holds the last row index rather than a count.
            int startRowIndex = ((pagerSubscribers.CurrentPageNumber - 1) * recordsPerPage) + 1;
            int maximunRows = startRowIndex + recordsPerPage - 1;

            // Filtering and paging are both done by the user service for the current admin site;
            // only the requested window of users comes back.
            PublicUserCollection items = _userService.GetPublicUsersWithPaging(publicSite, startRowIndex, maximunRows, email);
            gvSubscriberList.DataSource = items;
            gvSubscriberList.DataBind();

            // The pager is rebuilt only when the service reports a total; without it the pager
            // keeps whatever it showed before.
            if (items.TotalCount.HasValue)
            {
                pagerSubscribers.TotalRecords = items.TotalCount.Value;
                pagerSubscribers.CreatePager();
            }
        }

        /// <summary>
        /// Event handler for filter reset button
        /// </summary>
        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            // Clearing the filter box before reloading makes the next query unfiltered.
            txtEmail.Text = string.Empty;

            // Returning to page one matters because the old page number could lie beyond the end
            // of the unfiltered list.
            pagerSubscribers.ResetCurrentPage();
            LoadSubscribers();
        }

        /// <summary>
        /// Event handler for filter apply button
        /// </summary>
        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            // A new filter can shrink the result set, so paging restarts at page one before
            // rebinding.
            pagerSubscribers.ResetCurrentPage();
            LoadSubscribers();
        }

        /// <summary>
        /// Event handler for data row created.
        /// </summary>
        protected void gvSubscriberList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and empty rows have no PublicUser data item and are skipped by the
            // null check.
            PublicUser publicUser = e.Row.DataItem as PublicUser;

            if (publicUser != null)
            {
                //Set subscription text and command name
                var lbtnSubscription = (LinkButton)e.Row.FindControl("lbtnSubscription");

                if (lbtnSubscription != null)
                {
                    // Without Update rights the subscription button is left exactly as the markup
                    // defines it.
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update))
                    {
                        // The label shows the current state while the tooltip and confirm prompt
                        // describe the action a click performs, which is the opposite state.
                        if (publicUser.EmailOptOut)
                        {
                            lbtnSubscription.Text = "Unsubscribed";
                            lbtnSubscription.CssClass += " disable";
                            // The user id travels as the command argument and is parsed back in
                            // gvSubscriberList_RowCommand.
                            lbtnSubscription.CommandArgument = publicUser.Id.ToString(CultureInfo.CurrentCulture);
                            lbtnSubscription.ToolTip = "Subscribe user";                            

                            // Returning false from the browser confirm dialog cancels the
                            // postback, so no change is made.
                            lbtnSubscription.Attributes.Add("onclick", "return confirm('Are you sure you want to subscribe this user')");
                        }
                        else
                        {
                            lbtnSubscription.Text = "Subscribed";
                            lbtnSubscription.CssClass += " enable";
                            lbtnSubscription.CommandArgument = publicUser.Id.ToString(CultureInfo.CurrentCulture);
                            lbtnSubscription.ToolTip = "Unsubscribe user";

                            lbtnSubscription.Attributes.Add("onclick", "return confirm('Are you sure you want to unsubscribe this user')");
                        }
                    }
                }

                var lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;

                if (lnkEdit != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update))
                    {
                        var queryValues = new Dictionary<string, string>();

                        // The id in the popup query string is formatted with the invariant
                        // culture.
                        queryValues.Add("puid", publicUser.Id.ToString(CultureInfo.InvariantCulture));

                        lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.EditPublicUserEmail, queryValues);
                    }
                    else
                    {
                        // Users without Update rights see the edit link disabled instead of
                        // pointing at the popup.
                        lnkEdit.Enabled = false;
                        lnkEdit.CssClass = "disabled";
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for row command
        /// </summary>
        protected void gvSubscriberList_RowCommand(object sender, CommandEventArgs e)
        {
            // Only the SubscribeUser command is handled; any other command name is ignored.
            if (e.CommandName == "SubscribeUser")
            {
                int publicUserId;

                // A missing or non-numeric argument, or an id with no stored user, leaves
                // everything unchanged.
                if (int.TryParse(e.CommandArgument.ToString(), out publicUserId))
                {
                    var publicUser = _userService.GetPublicUser(publicUserId);

                    if (publicUser != null)
                    {
                        // The new value is the inverse of the clicked user's current flag, and it
                        // is then applied to all matching users even if some already held a
                        // different value.
                        bool emailOptOut = !publicUser.EmailOptOut;

                        //Get and update users of given email from all work available sites
                        var publicUsers = _userService.GetPublicUsersByEmail(publicUser.Email);

                        foreach (var user in publicUsers)
                        {
                            user.EmailOptOut = emailOptOut;

                            // The database record is saved before the provider and field updates,
                            // so it is stored even if a provider call later fails.
                            _userService.SavePublicUser(user);

                            ChangeUserSubscriptionInProvider(user);
                            ChangeUserSubscriptionFields(user);
                        }

                        //Reload subscribers
                        LoadSubscribers();
                    }
                }
            }
        }

        /// <summary>
        /// Method to change user subscription in email provider
        /// </summary>
        private void ChangeUserSubscriptionInProvider(PublicUser publicUser)
        {
            // Lists are taken from the site of the user being updated, which can differ from the
            // admin's current site.
            var lists = _bulkEmailService.GetBulkEmailLists(publicUser.SiteId);

            foreach (BulkEmailList list in lists)
            {
                try
                {
                    // A provider is built per list from that list's own provider setting.
                    IBulkEmailProvider bulkEmailProvider = BulkEmailFactory.GetProvider(list.Provider, EmailHelper.GetProviderParameters(list.Provider));
                    IMailingListManager mailingListManager = bulkEmailProvider.GetMailingListManager();
                    // The profile is read once per list; a missing profile leaves the name empty
                    // instead of failing.
                    PublicUserProfile userProfile = _userService.GetPublicUserProfileByUserId(publicUser.Id);
                    string name = string.Empty;

                    if (userProfile != null)
                    {
                        name = userProfile.FirstName + " " + userProfile.LastName;
                    }

                    // Passes true to subscribe and false to unsubscribe, the inverse of
                    // EmailOptOut.
                    mailingListManager.ChangeUserSubscription(list.ProviderListId, publicUser.Email, name, !publicUser.EmailOptOut);
                }
                catch (BulkEmailException ex)
                {
                    // Only BulkEmailException is caught and logged, so one failing list does not
                    // stop the remaining lists; any other exception escapes to the caller.
                    Log.Error(ex);

                    //Do nothing, as the aim is to update records in the system database. 
                    //Emails are getting filtered during campaign email generation if the user has opted out.
                }
            }
        }

        /// <summary>
        /// Method to update dependent fields and options in case of any email opt
        /// </summary>
        private void ChangeUserSubscriptionFields(PublicUser publicUser)
        {
            // Runs once per updated user record, after that record's opt-out flag has been saved.
            if (publicUser.EmailOptOut)
            {
                DeleteUserSubscriptions(publicUser);
            }
            else
            {
                EnableUserSubscriptions(publicUser);
            }
        }

        /// <summary>
        /// Method to delete user subscriptions from different fields.
        /// </summary>
        private void DeleteUserSubscriptions(PublicUser publicUser)
        {
            // Each entry pairs one stored user field with that user's chosen options for it.
            var userFieldInformationList = _userService.GetPublicUserFieldInformation(publicUser.Id);

            foreach (var fieldInformation in userFieldInformationList)
            {
                var checkFieldDependecy = _fieldService.GetFieldToFieldMappingByDestinationField(fieldInformation.UserField.FieldId);

                //If filed belongs to any mapping
                if (checkFieldDependecy.Count > 0)
                {
                    foreach (var dependentFieldOption in fieldInformation.UserFieldOptions)
                    {
                        //Deleted dependent info
                        dependentFieldOption.Enabled = false;
                        _userService.SavePublicUserFieldOption(dependentFieldOption);
                    }
                }

                //If filed belongs to any mapping
                var checkFieldDependecyForPreRequisiteField = _fieldService.GetFieldToFieldMappingByPrerequisiteField(fieldInformation.UserField.FieldId);

                // A field acting as a prerequisite is removed outright; its options are deleted
                // before the field record itself.
                if (checkFieldDependecyForPreRequisiteField.Count > 0)
                {
                    //Deleted dependent info
                    _userService.DeletePublicUserFieldOptionByPublicUserFieldId(fieldInformation.UserField.Id);
                    _userService.DeletePublicUserField(fieldInformation.UserField.Id);
                }
            }
        }

        /// <summary>
        /// Method to Enable User Subscriptions
        /// </summary>
        private void EnableUserSubscriptions(PublicUser publicUser)
        {
            var userFieldInformationList = _userService.GetPublicUserFieldInformation(publicUser.Id);

            foreach (var fieldInformation in userFieldInformationList)
            {
                // Only fields with at least one disabled option, such as those
                // DeleteUserSubscriptions disabled, are processed; fully enabled fields are
                // skipped.
                if (fieldInformation.UserFieldOptions.Count(x => x.Enabled == false) > 0)
                {
                    //Find that where it is prerequisite field
                    var fieldMappings = _fieldService.GetFieldToFieldMappingByDestinationField(fieldInformation.UserField.FieldId);

                    foreach (var fieldMapping in fieldMappings)
                    {
                        // Mappings missing either the prerequisite field or its option are
                        // skipped, since both are needed to rebuild the prerequisite record.
                        if (fieldMapping.PrerequisiteFieldId.HasValue && fieldMapping.PrerequisiteFieldOptionId.HasValue)
                        {
                            //Find PublicUser's Field
                            var userField = _userService.GetPublicUserField(publicUser.Id, fieldMapping.PrerequisiteFieldId.Value);

                            // Recreates the prerequisite field that DeleteUserSubscriptions
                            // removed; its Id is read after the save to link the option below.
                            if (userField == null)
                            {
                                //create a new one
                                userField = new PublicUserField();
                                userField.FieldId = fieldMapping.PrerequisiteFieldId.Value;
                                userField.IsFieldOption = true;
                                userField.PublicUserId = publicUser.Id;

                                _userService.SavePublicUserField(userField);
                            }

                            //Find Public user's FieldOptions
                            var userFieldOption = _userService.GetPublicUserFieldOptions(userField.Id).FirstOrDefault(x => x.FieldOptionId == fieldMapping.PrerequisiteFieldOptionId.Value);

                            // The option is created only if the user does not already hold it, so
                            // repeating the toggle does not add duplicates.
                            if (userFieldOption == null)
                            {
                                userFieldOption = new PublicUserFieldOption();
                                userFieldOption.PublicUserFieldId = userField.Id;
                                userFieldOption.FieldOptionId = fieldMapping.PrerequisiteFieldOptionId.Value;

                                _userService.SavePublicUserFieldOption(userFieldOption);
                            }

                            //Update dependent information's flag
                            foreach (var dependentFieldOption in fieldInformation.UserFieldOptions)
                            {
                                // Only disabled options are saved; with two qualifying mappings,
                                // the first pass enables and saves them and the second finds
                                // nothing left to save.
                                if (!dependentFieldOption.Enabled)
                                {
                                    dependentFieldOption.Enabled = true;
                                    _userService.SavePublicUserFieldOption(dependentFieldOption);
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Events handler to download generated excel report file
        /// </summary>
        protected void btnDownload_Click(object sender, EventArgs e)
        {
            try
            {
                SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();

                // The report location comes from the settings of the current site's
                // GeneratePublicUserReport task.
                TaskInformation taskInformation = schedulerService.GetTaskInformationForSiteAndType(TaskType.GeneratePublicUserReport, AdminContext.Current.Site.Id);
                bool IsDownload = false;

                if (taskInformation != null)
                {
                    // A missing task or an empty settings collection leaves IsDownload false and
                    // shows the not-found message.
                    if (taskInformation.TaskSettings != null && taskInformation.TaskSettings.Count > 0)
                    {
                        //Excel sheet name handling
                        string sheetName = string.Concat(AdminContext.Current.Site.Name, "_", "Public_User_Report.xlsx").Replace(" ", "_");

                        //Get Public User Excel Report file name from task settings
                        string excelReportLocationPath = taskInformation.TaskSettings.GetSettingValue("CreatePublicUserReportDownloadPath");

                        //Generate PublicUser Excel report file name
                        string newReportFileName = Path.Combine(excelReportLocationPath, sheetName);

                        DownLoadExcelFile(newReportFileName, sheetName);
                        IsDownload = true;
                    }
                }

                // Reached only when no task or settings exist; a missing file is reported through
                // the FileNotFoundException handler instead.
                if (!IsDownload)
                {
                    NotifyHelper.SetMessage("Download report not found.", "error");
                }
            }
            catch (FileNotFoundException ex)
            {
                NotifyHelper.SetMessage("Download report not found.", "error");
                Log.Error(ex);
            }
        }

        /// <summary>
        /// To download report file from specific location
        /// </summary>
        private void DownLoadExcelFile(string relativeFilePath, string fileName)
        {
            // An empty path or file name is reported the same way as a missing file, through
            // FileNotFoundException.
            if (!string.IsNullOrEmpty(relativeFilePath) && !string.IsNullOrEmpty(fileName))
            {
                if (System.IO.File.Exists(relativeFilePath))
                {
                    // The generic binary content type and attachment disposition make the browser
                    // save the file under fileName instead of displaying it.
                    Response.ContentType = "application/octet-stream";
                    Response.AppendHeader("Content-Disposition", "attachment; filename=" + fileName);
                    Response.WriteFile(relativeFilePath);
                    // Ending the response stops further page processing so no page markup is
                    // appended after the file bytes.
                    Response.End();
                }
                else
                {
                    throw new FileNotFoundException();
                }
            }
            else
            {
                throw new FileNotFoundException();
            }
        }
    }
}
