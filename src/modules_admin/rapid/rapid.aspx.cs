/*
 * A page that hosts a client-side app for managing client-app users. It declares the View
 * operation on the ManageClientAppUser subsystem. During OnInit it gathers the version, the
 * internal API base URL and client token from app settings, the current site id, and the logged-in
 * user's first email. It also collects whether the user may add, edit or delete users, and emits
 * all of these as a JavaScript CONFIG object in one client script block.
 */
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Rapid
{
    public class Rapid : PageBase
    {
        /// <summary>
        /// Read from the "Version" app setting during OnInit.
        /// </summary>
        public string version;
        protected System.Web.UI.WebControls.Label lblHeader;
        /// <summary>
        /// Filled during OnInit and then serialized by GetConfigScript. Each key is added once,
        /// since Dictionary.Add throws ArgumentException on a duplicate key.
        /// </summary>
        private Dictionary<string, string> JsConfigValues = new Dictionary<string, string>();

        private readonly UserService _userService = ServiceFactory.CreateService<UserService>();
        private readonly ContactService _contactService = ServiceFactory.CreateService<ContactService>();

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ManageClientAppUser; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }

        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            version = ConfigurationManager.AppSettings["Version"];

            var internalAPIUrl = ConfigurationManager.AppSettings["InternalAPIBaseURL"];
            var ownerToken = ConfigurationManager.AppSettings["InternalAPIClientToken"];
            var loggedUser = AdminContext.Current.LoggedUser;
            // Contact information for the logged-in user, used only to get the user's email.
            var loggedUserContact = _contactService.GetContactInformation(ContactEntityType.User, loggedUser.Id);

            JsConfigValues.Add("apiToken", ownerToken);
            JsConfigValues.Add("apiBaseUrl", internalAPIUrl);
            JsConfigValues.Add("currentSite", SiteId.ToString());
            // An empty string is sent when the user has no email; otherwise the first email is
            // used.
            JsConfigValues.Add("currentUserEmail", loggedUserContact.Emails.Count > 0 ? loggedUserContact.Emails[0].Email.EmailAddress : "");
            // Must run before GetConfigScript, which reads only what is already in the dictionary.
            UpdatePermissionsToConfig();

            // The "configScript" key keeps the block from being registered twice for this page
            // type.
            if (!this.ClientScript.IsClientScriptBlockRegistered("configScript"))
            {
                this.ClientScript.RegisterClientScriptBlock(GetType(), "configScript", GetConfigScript(), true);
            }
            
        }

        private void UpdatePermissionsToConfig()
        {
            var isSuperUser = AdminContext.Current.LoggedUser.IsSupperUser;
            var roleList =_userService.GetEnableUserRoles(AdminContext.Current.LoggedUser.Id);
            // A superuser starts with all three permissions, so the loop below stops after its
            // first role.
            var canAddUser = isSuperUser;
            var canEditUser = isSuperUser;
            var canDeleteUser = isSuperUser;
         
            // A permission is granted if any enabled role has that operation on
            // ManageClientAppUser. For example, role A with Add and role B with Edit gives userAdd
            // true, userEdit true and userDelete false.
            foreach (var role in roleList)
            {
                var subsystemOperationList = _userService.GetSubsystemOperations(role.RoleId);
                var rolePermission = subsystemOperationList.Where(x => x.Subsystem == AdminSubsystem.ManageClientAppUser);

                if (!canAddUser)
                {
                    var addUser = rolePermission.Where(x => x.Operation == AdminOperation.Add).FirstOrDefault();
                    canAddUser = addUser != null;
                }
                if (!canEditUser)
                {
                    var editUser = rolePermission.Where(x => x.Operation == AdminOperation.Edit).FirstOrDefault();
                    canEditUser = editUser != null;
                }
                if (!canDeleteUser)
                {
                    var deleteUser = rolePermission.Where(x => x.Operation == AdminOperation.Delete).FirstOrDefault();
                    canDeleteUser = deleteUser != null;
                }
                // Stops checking further roles once all three permissions are granted.
                if (canAddUser && canEditUser && canDeleteUser) { break; }
            }
            JsConfigValues.Add("userAdd", canAddUser ? "true" : "false");
            JsConfigValues.Add("userEdit", canEditUser ? "true" : "false");
            JsConfigValues.Add("userDelete", canDeleteUser ? "true" : "false");
        }

        /// <summary>
        /// Builds text such as "var CONFIG = { userAdd : 'true', ... }", with each value passed
        /// through JavaScriptStringEncode and wrapped in single quotes. Every value, including the
        /// permissions, therefore reaches the script as a string.
        /// </summary>
        private string GetConfigScript() {
            string configJson = "";
            foreach (var item in JsConfigValues)
            {
                var json = string.Format("{0} : '{1}',",item.Key, HttpUtility.JavaScriptStringEncode(item.Value));
                configJson += json;
            }
            // The doubled braces are format escapes that produce the literal { and } around the
            // entries.
            return string.Format("var CONFIG = {{ {0} }}", configJson);
        }

    }



}
