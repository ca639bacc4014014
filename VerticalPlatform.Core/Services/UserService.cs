/*
 * Reads and writes admin users, roles, subsystem permissions, Active Directory group mappings,
 * two-factor tokens, public users with their logins, profiles, fields and options, and vendor
 * assignments. Each method runs its own SQL through DataAccess and turns the rows into entities
 * with the static Read* methods. The *Columns constants and those readers share column names, so a
 * column added to one must be added to the other. A role assignment or group mapping whose site id
 * is null counts for every site, and the site filters here test it as site_id IS NULL. Most saves
 * insert when the Id is 0 (some test "not above 0"), write the new key back into the entity, and
 * otherwise update; a few tables are upserted with ON CONFLICT instead. Nothing here opens a
 * transaction, so a method that issues several statements or loops over inserts can stop part way
 * when one fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Admin users, their roles and permissions, and their two-factor tokens.
    /// </summary>
    public class UserService : IUserService
    {
        /// <summary>
        /// Columns in the names that ReadUser reads; the user queries append their WHERE and ORDER
        /// BY to this text, so a column added here needs a matching line in ReadUser, and the
        /// reverse.
        /// </summary>
        private const string UserColumns =
            "SELECT user_id, aspnet_user_id, first_name, last_name, salutation_id, country_id, is_super_user, two_factor_auth_enabled, " +
            "enabled, status_type_id FROM admin_user";

        /// <summary>
        /// Shared by GetRolesList, GetRole and GetRoleByName together with ReadRole, which reads
        /// these three columns by name.
        /// </summary>
        private const string RoleColumns = "SELECT role_id, role_name, enabled FROM role";

        #region Users

        /// <summary>
        /// The admin user of a membership user, or null.
        /// </summary>
        public User GetUser(Guid aspnetUserId)
        {
            // Looks the user up by the membership Guid kept in aspnet_user_id, the same link that
            // DeleteAdminUser follows to remove the membership row.
            return DataAccess.QuerySingle(UserColumns + " WHERE aspnet_user_id = @aspnetUserId", new { aspnetUserId }, ReadUser);
        }

        public void UpdateUserTwoFactorAuthStatus(int userId, bool enabled)
        {
            // Touches only the flag; an UPDATE that matches no user changes nothing and raises no
            // error of its own.
            DataAccess.Execute("UPDATE admin_user SET two_factor_auth_enabled = @enabled WHERE user_id = @userId", new { userId, enabled });
        }

        #endregion

        #region Roles

        /// <summary>
        /// The user's enabled roles whose role is enabled.
        /// </summary>
        public UserRoleCollection GetEnableUserRoles(int userId)
        {
            // Both flags count: an assignment that is disabled, or one to a disabled role, is left
            // out. Each UserRole carries only user, role and site; its Id and Enabled keep their
            // defaults.
            UserRoleCollection roles = new UserRoleCollection();
            roles.AddRange(DataAccess.Query(
                "SELECT ur.user_id, ur.role_id, ur.site_id FROM user_role ur JOIN role r ON r.role_id = ur.role_id " +
                "WHERE ur.user_id = @userId AND ur.enabled AND r.enabled ORDER BY ur.user_role_id",
                new { userId },
                r => new UserRole { UserId = r.Get<int>("user_id"), RoleId = r.Get<int>("role_id"), SiteId = r.Get<int?>("site_id") }));
            return roles;
        }

        /// <summary>
        /// The enabled role mappings of the given Active Directory groups.
        /// </summary>
        public ADGroupRoleCollection GetUserADGroupRoleMappings(IEnumerable<string> domainUserGroups)
        {
            // ToArray turns the groups into one array parameter matched with = ANY, so an empty
            // list yields no mappings, and a null list throws before any query runs.
            ADGroupRoleCollection mappings = new ADGroupRoleCollection();
            mappings.AddRange(DataAccess.Query(
                "SELECT domain_user_group, role_id, site_id FROM ad_group_role WHERE enabled AND domain_user_group = ANY(@groups) ORDER BY ad_group_role_id",
                new { groups = domainUserGroups.ToArray() },
                r => new ADGroupRole { DomainUserGroup = r.Get<string>("domain_user_group"), RoleId = r.Get<int>("role_id"), SiteId = r.Get<int?>("site_id") }));
            return mappings;
        }

        /// <summary>
        /// The roles that the Active Directory group mappings give, those whose role is enabled.
        /// </summary>
        public UserRoleCollection GetEnableADUserRoles(ADGroupRoleCollection adGroupRoles)
        {
            // One query finds which of the mappings' role ids belong to enabled roles. The
            // mappings' own flags are not checked again, because GetUserADGroupRoleMappings
            // returns only enabled ones.
            List<int> enabledRoleIds = DataAccess.Query(
                "SELECT role_id FROM role WHERE enabled AND role_id = ANY(@roleIds)",
                new { roleIds = adGroupRoles.Select(m => m.RoleId).ToArray() },
                r => r.Get<int>("role_id"));

            UserRoleCollection roles = new UserRoleCollection();
            // Keeps the mappings' order and duplicates: mappings for roles 3, 5 and 3, with only
            // role 3 enabled, give two UserRole objects for role 3. UserId stays 0 because the
            // mappings carry no user.
            roles.AddRange(adGroupRoles.Where(m => enabledRoleIds.Contains(m.RoleId)).Select(m => new UserRole { RoleId = m.RoleId, SiteId = m.SiteId }));
            return roles;
        }

        /// <summary>
        /// The operations of a subsystem that a role is allowed.
        /// </summary>
        public OperationCollection GetOperations(int roleId, int subsystemId)
        {
            OperationCollection operations = new OperationCollection();
            // Only permissions whose role_to_subsystem_operation row is enabled count. Each
            // Operation gets its Id only and leaves its Name at the default, unlike
            // GetOperations(subsystemId).
            operations.AddRange(DataAccess.Query(
                "SELECT so.operation_id FROM role_to_subsystem_operation rso " +
                "JOIN subsystem_operation so ON so.subsystem_operation_id = rso.subsystem_operation_id " +
                "WHERE rso.role_id = @roleId AND so.subsystem_id = @subsystemId AND rso.enabled ORDER BY so.operation_id",
                new { roleId, subsystemId },
                r => new Operation { Id = r.Get<int>("operation_id") }));
            return operations;
        }

        #endregion

        #region Two-factor tokens

        /// <summary>
        /// The user's two-factor token, or null.
        /// </summary>
        public UserToken GetAuthTokenForUserByUserId(int userId)
        {
            // SaveUserToken upserts on user_id, so there is at most one token row per user. A null
            // timestamp stays null in LastAuthenticatedTimestamp.
            return DataAccess.QuerySingle(
                "SELECT user_id, token, is_remember_me_enabled, last_authenticated_timestamp FROM user_token WHERE user_id = @userId",
                new { userId },
                r => new UserToken
                {
                    UserId = r.Get<int>("user_id"),
                    Token = r.Get<string>("token"),
                    IsRememberMeEnabled = r.Get<bool>("is_remember_me_enabled"),
                    LastAuthenticatedTimestamp = r.Get<DateTime?>("last_authenticated_timestamp")
                });
        }

        /// <summary>
        /// Adds or updates the user's token (one a user).
        /// </summary>
        public void SaveUserToken(UserToken userToken)
        {
            // In PostgreSQL, ON CONFLICT (user_id) needs a unique constraint or index on user_id.
            // With it, a second save replaces the token, the remember-me flag and the timestamp
            // instead of adding a row.
            DataAccess.Execute(
                "INSERT INTO user_token (user_id, token, is_remember_me_enabled, last_authenticated_timestamp) " +
                "VALUES (@userId, @token, @rememberMe, @lastAuthenticated) ON CONFLICT (user_id) DO UPDATE SET token = EXCLUDED.token, " +
                "is_remember_me_enabled = EXCLUDED.is_remember_me_enabled, last_authenticated_timestamp = EXCLUDED.last_authenticated_timestamp",
                new { userId = userToken.UserId, token = userToken.Token, rememberMe = userToken.IsRememberMeEnabled, lastAuthenticated = userToken.LastAuthenticatedTimestamp });
        }

        public void DeleteUserAuthToken(int userId)
        {
            // Deleting a token that does not exist is a no-op.
            DataAccess.Execute("DELETE FROM user_token WHERE user_id = @userId", new { userId });
        }

        #endregion

        #region Admin users

        /// <summary>
        /// The admin user, or null.
        /// </summary>
        public User GetUser(int userId)
        {
            // Same columns and reader as the Guid overload; only the key differs.
            return DataAccess.QuerySingle(UserColumns + " WHERE user_id = @userId", new { userId }, ReadUser);
        }

        public UserCollection GetSupperUsers()
        {
            UserCollection users = new UserCollection();
            // Takes no parameters and returns every super user by id, enabled or not.
            users.AddRange(DataAccess.Query(UserColumns + " WHERE is_super_user ORDER BY user_id", null, ReadUser));
            return users;
        }

        /// <summary>
        /// A page of the users who are not super users, whose names start with the filters, with their roles; for a site,
        /// only the users with a role for it or for all sites.
        /// </summary>
        public UserInformationCollection GetUserInformationCollection(AdminUserListQueryParameter parameter)
        {
            // The sort column is spliced into the SQL text, so only these three fixed names can
            // reach it: FirstName, LastName, and user_id for any other value, null included.
            string sortColumn = parameter.SortColumn == "FirstName" ? "first_name" : parameter.SortColumn == "LastName" ? "last_name" : "user_id";
            // desc in any case sorts descending; every other value, null included, sorts
            // ascending.
            string sortOrder = string.Equals(parameter.SortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            // Name filters are prefixes matched with ILIKE, so jo matches John and JOANNE, and a %
            // or _ in the filter acts as a wildcard. StartIndex and EndIndex are 1-based and
            // inclusive: 11 and 20 give OFFSET 10 LIMIT 10, and an EndIndex below StartIndex gives
            // LIMIT 0, an empty page.
            var args = new
            {
                firstName = (parameter.FirstName ?? string.Empty) + "%",
                lastName = (parameter.LastName ?? string.Empty) + "%",
                siteId = parameter.SiteId,
                offset = Math.Max(parameter.StartIndex - 1, 0),
                count = Math.Max(parameter.EndIndex - parameter.StartIndex + 1, 0)
            };
            // COALESCE lets a user with no first or last name still match an empty filter, because
            // NULL ILIKE '%' is not true. The ::integer casts give the site parameter a type even
            // when it is null, and a null turns the site test off. With a site, the user needs a
            // user_role row for that site or for all sites, whether that row is enabled or not.
            string where = " WHERE NOT is_super_user AND COALESCE(first_name, '') ILIKE @firstName AND COALESCE(last_name, '') ILIKE @lastName " +
                "AND (@siteId::integer IS NULL OR EXISTS (SELECT 1 FROM user_role ur WHERE ur.user_id = admin_user.user_id " +
                "AND (ur.site_id IS NULL OR ur.site_id = @siteId::integer)))";

            UserInformationCollection users = new UserInformationCollection();
            // Uses the same WHERE and arguments without paging, so TotalCount is the number of
            // matches across all pages.
            users.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM admin_user" + where, args));
            // user_id after the chosen column breaks ties, so users with equal names keep one
            // order from page to page and OFFSET neither skips nor repeats them.
            foreach (User user in DataAccess.Query(
                UserColumns + where + " ORDER BY " + sortColumn + " " + sortOrder + ", user_id OFFSET @offset LIMIT @count", args, ReadUser))
            {
                RoleInformationCollection roles = new RoleInformationCollection();
                // Runs one roles query per user on the page, so a page of 10 users costs 12
                // queries counting the total. Disabled roles and assignments are included,
                // all-site assignments (null site) come first, and the assignment's flag is
                // aliased user_role_enabled so that the enabled column ReadRole reads is the
                // role's.
                roles.AddRange(DataAccess.Query(
                    "SELECT r.role_id, r.role_name, r.enabled, ur.user_id, ur.site_id, ur.enabled AS user_role_enabled FROM user_role ur " +
                    "JOIN role r ON r.role_id = ur.role_id WHERE ur.user_id = @userId ORDER BY ur.site_id NULLS FIRST, r.role_name",
                    new { userId = user.Id },
                    r => new RoleInformation
                    {
                        Role = ReadRole(r),
                        UserRole = new UserRole
                        {
                            UserId = r.Get<int>("user_id"),
                            RoleId = r.Get<int>("role_id"),
                            SiteId = r.Get<int?>("site_id"),
                            Enabled = r.Get<bool>("user_role_enabled")
                        }
                    }));
                users.Add(new UserInformation { User = user, Roles = roles });
            }

            return users;
        }

        /// <summary>
        /// Adds (Id 0) or updates the user.
        /// </summary>
        public void SaveUser(User user)
        {
            // A CountryId of 0 or less is written as NULL, the reverse of ReadUser, which reads
            // NULL back as 0. Salutation goes through as given, null included.
            var args = new
            {
                userId = user.Id,
                aspnetUserId = user.AspnetUserId,
                firstName = user.FirstName,
                lastName = user.LastName,
                salutationId = user.Salutation,
                countryId = user.CountryId > 0 ? (int?)user.CountryId : null,
                isSuperUser = user.IsSupperUser,
                enabled = user.Enabled,
                statusTypeId = (int)user.StatusTypeId
            };
            // An Id above 0 updates; 0 or a negative Id inserts. The update leaves aspnet_user_id
            // and two_factor_auth_enabled alone, so the membership link is set only on insert and
            // the two-factor flag only by UpdateUserTwoFactorAuthStatus.
            if (user.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE admin_user SET first_name = @firstName, last_name = @lastName, salutation_id = @salutationId, country_id = @countryId, " +
                    "is_super_user = @isSuperUser, enabled = @enabled, status_type_id = @statusTypeId WHERE user_id = @userId",
                    args);
            }
            else
            {
                // RETURNING hands back the new key, which goes into user.Id so callers such as
                // SaveUser(user, roles) can use it at once.
                user.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO admin_user (aspnet_user_id, first_name, last_name, salutation_id, country_id, is_super_user, enabled, status_type_id) " +
                    "VALUES (@aspnetUserId, @firstName, @lastName, @salutationId, @countryId, @isSuperUser, @enabled, @statusTypeId) RETURNING user_id",
                    args);
            }
        }

        /// <summary>
        /// Saves the user, then gives the user the roles.
        /// </summary>
        public void SaveUser(User user, UserRoleCollection roles)
        {
            // Runs first so that a new user has its Id before the roles are stamped with it.
            SaveUser(user);
            foreach (UserRole role in roles)
            {
                // Overwrites whatever UserId the role carried. Roles are only added, and existing
                // assignments stay. Each insert is its own call, so a failing role leaves the user
                // and the roles before it saved.
                role.UserId = user.Id;
                InsertUserRole(role);
            }
        }

        /// <summary>
        /// Deletes the user with the user's roles, token, messages, contact and sign-in; a ConstraintException when other content
        /// still refers to the user.
        /// </summary>
        public void DeleteAdminUser(int userId)
        {
            // Rows that point at the user go first, then the admin_user row. The CTE deletes
            // admin_user, and RETURNING passes its aspnet_user_id to the last DELETE, which
            // removes the matching membership_user row; a null aspnet_user_id matches nothing
            // there. Contacts are picked by the User entity type, so contacts of other entity
            // types with the same id stay. Vendor assignments are removed by
            // DeleteAdminUserByUserId, a separate call.
            DataAccess.Execute(
                "DELETE FROM user_role WHERE user_id = @userId; DELETE FROM user_token WHERE user_id = @userId; " +
                "DELETE FROM user_application_message WHERE user_id = @userId; " +
                "DELETE FROM contact WHERE contact_entity_type_id = @contactEntityType AND contact_entity_id = @userId; " +
                "WITH deleted AS (DELETE FROM admin_user WHERE user_id = @userId RETURNING aspnet_user_id) " +
                "DELETE FROM membership_user WHERE user_id IN (SELECT aspnet_user_id FROM deleted)",
                new { userId, contactEntityType = (int)ContactEntityType.User });
        }

        public SalutationCollection GetSalutations()
        {
            SalutationCollection salutations = new SalutationCollection();
            // Every salutation by id, with no enabled filter.
            salutations.AddRange(DataAccess.Query(
                "SELECT salutation_id, salutation_text FROM salutation ORDER BY salutation_id",
                null,
                r => new Salutation { Id = r.Get<int>("salutation_id"), Text = r.Get<string>("salutation_text") }));
            return salutations;
        }

        public CountryCollection GetEnabledCountries()
        {
            CountryCollection countries = new CountryCollection();
            // Only enabled countries, sorted by name.
            countries.AddRange(DataAccess.Query(
                "SELECT country_id, country_name, culture_name FROM country WHERE enabled ORDER BY country_name",
                null,
                r => new Country { Id = r.Get<int>("country_id"), Name = r.Get<string>("country_name"), CultureName = r.Get<string>("culture_name") }));
            return countries;
        }

        #endregion

        #region Roles and permissions

        /// <summary>
        /// The name of the role that makes its users site super admins.
        /// </summary>
        public string SiteSuperAdminRoleName()
        {
            // IsSiteSuperAdmin compares role_name with this text exactly, so renaming that role in
            // the role table makes the check false for every user.
            return "Site Super Admin";
        }

        /// <summary>
        /// True when the user holds the enabled site super admin role, for any site.
        /// </summary>
        public bool IsSiteSuperAdmin(int userId)
        {
            // EXISTS always yields true or false, never NULL, so the cast to bool never meets a
            // null. The assignment's site is not checked: holding the role for any one site, or
            // for all sites, counts.
            return (bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM user_role ur JOIN role r ON r.role_id = ur.role_id " +
                "WHERE ur.user_id = @userId AND ur.enabled AND r.enabled AND r.role_name = @roleName)",
                new { userId, roleName = SiteSuperAdminRoleName() });
        }

        public RoleCollection GetRolesList()
        {
            RoleCollection roles = new RoleCollection();
            // Includes disabled roles, sorted by name.
            roles.AddRange(DataAccess.Query(RoleColumns + " ORDER BY role_name", null, ReadRole));
            return roles;
        }

        /// <summary>
        /// The role, or null.
        /// </summary>
        public Role GetRole(int roleId)
        {
            return DataAccess.QuerySingle(RoleColumns + " WHERE role_id = @roleId", new { roleId }, ReadRole);
        }

        /// <summary>
        /// Adds (Id 0) or updates the role.
        /// </summary>
        public void SaveRole(Role role)
        {
            // Same rule as SaveUser: an Id above 0 updates; otherwise the row is inserted and the
            // new id written back.
            if (role.Id > 0)
            {
                DataAccess.Execute("UPDATE role SET role_name = @name, enabled = @enabled WHERE role_id = @id", new { id = role.Id, name = role.Name, enabled = role.Enabled });
            }
            else
            {
                role.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO role (role_name, enabled) VALUES (@name, @enabled) RETURNING role_id", new { name = role.Name, enabled = role.Enabled });
            }
        }

        /// <summary>
        /// Deletes the role with its permissions and its users' and groups' assignments.
        /// </summary>
        public void DeleteRoleInformation(int roleId)
        {
            // Dependent rows go before the role itself: permissions, user assignments and group
            // mappings, then the role.
            DataAccess.Execute(
                "DELETE FROM role_to_subsystem_operation WHERE role_id = @roleId; DELETE FROM user_role WHERE role_id = @roleId; " +
                "DELETE FROM ad_group_role WHERE role_id = @roleId; DELETE FROM role WHERE role_id = @roleId",
                new { roleId });
        }

        /// <summary>
        /// The user's roles for the site, or (siteId null) for all sites.
        /// </summary>
        public UserRoleCollection GetUserRoles(int userId, int? siteId)
        {
            UserRoleCollection roles = new UserRoleCollection();
            // IS NOT DISTINCT FROM treats NULL as equal to NULL, so a null siteId returns only the
            // all-site roles, not every role of the user (GetUserRoles(userId) does that). The
            // ::integer cast types the null parameter.
            roles.AddRange(DataAccess.Query(
                "SELECT user_role_id, user_id, role_id, site_id, enabled FROM user_role WHERE user_id = @userId AND site_id IS NOT DISTINCT FROM @siteId::integer ORDER BY user_role_id",
                new { userId, siteId },
                ReadUserRole));
            return roles;
        }

        /// <summary>
        /// Replaces the user's roles for the site with the given ones, and, when allSiteRoles is not null, the user's roles for
        /// all sites with those.
        /// </summary>
        public void SaveUserSiteRoleInformation(int userId, int siteId, UserRoleCollection roles, UserRoleCollection allSiteRoles)
        {
            // Clears this site's roles first, then inserts. Roles are inserted with the UserId and
            // SiteId they carry, not with userId and siteId, so the caller must set both.
            DataAccess.Execute("DELETE FROM user_role WHERE user_id = @userId AND site_id = @siteId", new { userId, siteId });
            // A null allSiteRoles leaves the all-site roles as they are; an empty collection
            // deletes them all and adds none.
            if (allSiteRoles != null)
            {
                DataAccess.Execute("DELETE FROM user_role WHERE user_id = @userId AND site_id IS NULL", new { userId });
                foreach (UserRole role in allSiteRoles)
                {
                    InsertUserRole(role);
                }
            }

            // Site roles are inserted after the all-site ones; with allSiteRoles null, only this
            // site's set is replaced.
            foreach (UserRole role in roles)
            {
                InsertUserRole(role);
            }
        }

        public SubsystemCollection GetSubsystems()
        {
            SubsystemCollection subsystems = new SubsystemCollection();
            // Every subsystem, sorted by name.
            subsystems.AddRange(DataAccess.Query(
                "SELECT subsystem_id, subsystem_name FROM subsystem ORDER BY subsystem_name",
                null,
                r => new Subsystem { Id = r.Get<int>("subsystem_id"), Name = r.Get<string>("subsystem_name") }));
            return subsystems;
        }

        /// <summary>
        /// The operations of a subsystem.
        /// </summary>
        public OperationCollection GetOperations(int subsystemId)
        {
            OperationCollection operations = new OperationCollection();
            // Returns every operation of the subsystem with its name, whatever any role is
            // allowed; GetOperations(roleId, subsystemId) gives a role's allowed set.
            operations.AddRange(DataAccess.Query(
                "SELECT o.operation_id, o.operation_name FROM subsystem_operation so JOIN operation o ON o.operation_id = so.operation_id " +
                "WHERE so.subsystem_id = @subsystemId ORDER BY o.operation_name",
                new { subsystemId },
                r => new Operation { Id = r.Get<int>("operation_id"), Name = r.Get<string>("operation_name") }));
            return operations;
        }

        /// <summary>
        /// The subsystem's operation, or null.
        /// </summary>
        public SubsystemOperation GetSubsystemOperation(int subsystemId, int operationId)
        {
            // Maps a subsystem and an operation to the subsystem_operation id that permission rows
            // point at.
            return DataAccess.QuerySingle(
                "SELECT subsystem_operation_id, subsystem_id, operation_id FROM subsystem_operation WHERE subsystem_id = @subsystemId AND operation_id = @operationId",
                new { subsystemId, operationId },
                r => new SubsystemOperation { Id = r.Get<int>("subsystem_operation_id"), SubsystemId = r.Get<int>("subsystem_id"), OperationId = r.Get<int>("operation_id") });
        }

        /// <summary>
        /// The role's permission for the subsystem's operation, or null.
        /// </summary>
        public RoleToSubsystemOperation GetRoleToSubsystemOperation(int roleId, int subsystemId, int operationId)
        {
            // Returns the row whether it is enabled or not, so a caller can tell a disabled
            // permission (Enabled false) from none (null).
            return DataAccess.QuerySingle(
                "SELECT rso.role_to_subsystem_operation_id, rso.role_id, rso.subsystem_operation_id, rso.enabled FROM role_to_subsystem_operation rso " +
                "JOIN subsystem_operation so ON so.subsystem_operation_id = rso.subsystem_operation_id " +
                "WHERE rso.role_id = @roleId AND so.subsystem_id = @subsystemId AND so.operation_id = @operationId",
                new { roleId, subsystemId, operationId },
                r => new RoleToSubsystemOperation
                {
                    Id = r.Get<int>("role_to_subsystem_operation_id"),
                    RoleId = r.Get<int>("role_id"),
                    SubsystemOperationId = r.Get<int>("subsystem_operation_id"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// Adds the first list's permissions and deletes the second list's; true when done.
        /// </summary>
        public bool SaveRoleToSubsystemOperations(RoleToSubsystemOperationCollection roleToSubsystemOperations, RoleToSubsystemOperationCollection deletedRoleToSubsystemOperations)
        {
            foreach (RoleToSubsystemOperation permission in roleToSubsystemOperations)
            {
                // Each permission is an upsert on the pair of role and subsystem operation, which
                // needs a unique constraint on that pair; an existing pair only has its enabled
                // flag changed.
                DataAccess.Execute(
                    "INSERT INTO role_to_subsystem_operation (role_id, subsystem_operation_id, enabled) VALUES (@roleId, @subsystemOperationId, @enabled) " +
                    "ON CONFLICT (role_id, subsystem_operation_id) DO UPDATE SET enabled = EXCLUDED.enabled",
                    new { roleId = permission.RoleId, subsystemOperationId = permission.SubsystemOperationId, enabled = permission.Enabled });
            }

            foreach (RoleToSubsystemOperation permission in deletedRoleToSubsystemOperations)
            {
                // Deletes go by Id, so only permissions read from the database are removed, and an
                // Id of 0 deletes nothing. They run after the upserts, so a permission that is in
                // both lists and carries its Id ends up deleted.
                DataAccess.Execute("DELETE FROM role_to_subsystem_operation WHERE role_to_subsystem_operation_id = @id", new { id = permission.Id });
            }

            // There is no path that returns false. A failing statement is left to DataAccess, and
            // the permissions already written stay.
            return true;
        }

        #endregion

        #region Active Directory group roles

        public ADGroupRoleInformationCollection GetADGroupRoleList()
        {
            ADGroupRoleInformationCollection mappings = new ADGroupRoleInformationCollection();
            // Both tables have an enabled column: ReadADGroupRole reads the mapping's as enabled,
            // and the role's is aliased role_enabled.
            mappings.AddRange(DataAccess.Query(
                "SELECT g.ad_group_role_id, g.domain_user_group, g.role_id, g.site_id, g.enabled, r.role_name, r.enabled AS role_enabled " +
                "FROM ad_group_role g JOIN role r ON r.role_id = g.role_id ORDER BY g.domain_user_group, r.role_name",
                null,
                r => new ADGroupRoleInformation
                {
                    ADGroupRoleInfo = ReadADGroupRole(r),
                    Role = new Role { Id = r.Get<int>("role_id"), Name = r.Get<string>("role_name"), Enabled = r.Get<bool>("role_enabled") }
                }));
            return mappings;
        }

        /// <summary>
        /// The mapping, or null.
        /// </summary>
        public ADGroupRole GetADGroupRole(int adGroupRoleId)
        {
            return DataAccess.QuerySingle(
                "SELECT ad_group_role_id, domain_user_group, role_id, site_id, enabled FROM ad_group_role WHERE ad_group_role_id = @adGroupRoleId",
                new { adGroupRoleId },
                ReadADGroupRole);
        }

        /// <summary>
        /// Adds (Id 0) or updates the mapping.
        /// </summary>
        public void SaveADGroupRole(ADGroupRole adGroupRole)
        {
            // A null SiteId maps the group to the role for all sites.
            var args = new { id = adGroupRole.Id, group = adGroupRole.DomainUserGroup, roleId = adGroupRole.RoleId, siteId = adGroupRole.SiteId, enabled = adGroupRole.Enabled };
            // An Id above 0 updates every column, the group name and role included; otherwise the
            // row is inserted and its new id written back.
            if (adGroupRole.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE ad_group_role SET domain_user_group = @group, role_id = @roleId, site_id = @siteId, enabled = @enabled WHERE ad_group_role_id = @id", args);
            }
            else
            {
                adGroupRole.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO ad_group_role (domain_user_group, role_id, site_id, enabled) VALUES (@group, @roleId, @siteId, @enabled) RETURNING ad_group_role_id", args);
            }
        }

        public void DeleteADGroupRole(int adGroupRoleId)
        {
            DataAccess.Execute("DELETE FROM ad_group_role WHERE ad_group_role_id = @adGroupRoleId", new { adGroupRoleId });
        }

        #endregion

        #region Readers

        private static User ReadUser(IDataRecord record)
        {
            // CountryId turns NULL into 0 and SaveUser turns 0 back into NULL, so the pair
            // round-trips. Salutation and AspnetUserId stay nullable.
            return new User
            {
                Id = record.Get<int>("user_id"),
                AspnetUserId = record.Get<Guid?>("aspnet_user_id"),
                FirstName = record.Get<string>("first_name"),
                LastName = record.Get<string>("last_name"),
                Salutation = record.Get<int?>("salutation_id"),
                CountryId = record.Get<int?>("country_id") ?? 0,
                IsSupperUser = record.Get<bool>("is_super_user"),
                TwoFactorAuthEnabled = record.Get<bool>("two_factor_auth_enabled"),
                Enabled = record.Get<bool>("enabled"),
                StatusTypeId = (UserStatusType)record.Get<int>("status_type_id")
            };
        }

        private static Role ReadRole(IDataRecord record)
        {
            // Reads enabled by name, so any query that also joins user_role must alias that
            // table's enabled column, as GetUserInformationCollection does.
            return new Role { Id = record.Get<int>("role_id"), Name = record.Get<string>("role_name"), Enabled = record.Get<bool>("enabled") };
        }

        private static ADGroupRole ReadADGroupRole(IDataRecord record)
        {
            return new ADGroupRole
            {
                Id = record.Get<int>("ad_group_role_id"),
                DomainUserGroup = record.Get<string>("domain_user_group"),
                RoleId = record.Get<int>("role_id"),
                SiteId = record.Get<int?>("site_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static void InsertUserRole(UserRole role)
        {
            // Has no RETURNING, so the role's Id stays as it was. A null site_id makes the
            // assignment count for all sites.
            DataAccess.Execute(
                "INSERT INTO user_role (user_id, role_id, site_id, enabled) VALUES (@userId, @roleId, @siteId, @enabled)",
                new { userId = role.UserId, roleId = role.RoleId, siteId = role.SiteId, enabled = role.Enabled });
        }

        #endregion

        public UserCollection GetAllUsers()
        {
            UserCollection users = new UserCollection();
            // Every user, super users and disabled ones included.
            users.AddRange(DataAccess.Query(UserColumns + " ORDER BY user_id", null, ReadUser));
            return users;
        }

        /// <summary>
        /// The users who may work on the site: the super users and those with a role for the site or for all sites.
        /// </summary>
        public UserCollection GetUsersAssignedToSite(int siteId)
        {
            UserCollection users = new UserCollection();
            // Checks neither the user's enabled flag nor the assignment's. A super user is listed
            // even with no roles at all.
            users.AddRange(DataAccess.Query(
                UserColumns + " WHERE is_super_user OR user_id IN (SELECT user_id FROM user_role WHERE site_id = @siteId OR site_id IS NULL) ORDER BY user_id",
                new { siteId },
                ReadUser));
            return users;
        }

        #region Regions

        /// <summary>
        /// Deletes the region's locations; true when done.
        /// </summary>
        public bool DeleteRegionLocationsByRegionId(int regionId)
        {
            // Returns true whether or not any location existed; only an exception keeps it from
            // returning.
            DataAccess.Execute("DELETE FROM region_location WHERE region_id = @regionId", new { regionId });
            return true;
        }

        /// <summary>
        /// Deletes the region; true when there was one.
        /// </summary>
        public bool DeleteRegionByRegionId(int regionId)
        {
            // Compares Execute's result with zero. The region's locations are not deleted here;
            // DeleteRegionLocationsByRegionId does that.
            return DataAccess.Execute("DELETE FROM region WHERE region_id = @regionId", new { regionId }) > 0;
        }

        #endregion

        #region Public users

        /// <summary>
        /// The site's login of the e-mail, or null.
        /// </summary>
        public PublicUserLogin GetPublicUserLogin(string email, int siteId)
        {
            // lower() on both sides makes the e-mail match ignore case, and the match is limited
            // to the one site.
            return DataAccess.QuerySingle(PublicUserLoginColumns + " WHERE lower(email) = lower(@email) AND site_id = @siteId", new { email, siteId }, ReadPublicUserLogin);
        }

        /// <summary>
        /// The login, or null.
        /// </summary>
        public PublicUserLogin GetPublicUserLogin(int publicUserLoginId)
        {
            return DataAccess.QuerySingle(PublicUserLoginColumns + " WHERE public_user_login_id = @publicUserLoginId", new { publicUserLoginId }, ReadPublicUserLogin);
        }

        /// <summary>
        /// The site's logins of rows startRow to endRow (1-based) whose e-mail holds the name, sorted by "Email" or the id.
        /// </summary>
        public PublicUserLoginCollection GetPublicUserLogins(int siteId, int startRow, int endRow, string sortExpression, string sortOrder, string name)
        {
            // Only these fixed column names reach the spliced ORDER BY: Email, PublicUserId, and
            // the login id for any other value.
            string sortColumn = sortExpression == "Email" ? "email" : sortExpression == "PublicUserId" ? "public_user_id" : "public_user_login_id";
            string order = string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            // The name is trimmed and wrapped as %name%, so it matches anywhere in the e-mail in
            // any case. startRow 1 and endRow 25 give OFFSET 0 LIMIT 25, and an endRow below
            // startRow gives LIMIT 0.
            var args = new { siteId, name = "%" + (name ?? string.Empty).Trim() + "%", offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            const string Where = " WHERE site_id = @siteId AND email ILIKE @name";

            PublicUserLoginCollection logins = new PublicUserLoginCollection();
            // public_user_login_id after the sort column keeps equal keys in one order across
            // pages.
            logins.AddRange(DataAccess.Query(
                PublicUserLoginColumns + Where + " ORDER BY " + sortColumn + " " + order + ", public_user_login_id OFFSET @offset LIMIT @count", args, ReadPublicUserLogin));
            // Counted with the same filter and no paging, so TotalCount covers every page.
            logins.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM public_user_login" + Where, args));
            return logins;
        }

        /// <summary>
        /// Makes a public user of the login's site and gives it the login, its password hashed; sets the login's Id and PublicUserId.
        /// </summary>
        public void RegisterPublicUser(PublicUserLogin login)
        {
            // Sixteen bytes from the platform's cryptographic random generator, a new salt for
            // each registration.
            byte[] salt = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            // The public_user row is inserted first because the login needs its id. The login
            // follows in a second statement. A null Password makes Encoding.UTF8.GetBytes throw
            // while that statement's arguments are built, after the public_user row already
            // exists.
            login.PublicUserId = (int)DataAccess.ExecuteScalar("INSERT INTO public_user (site_id, email) VALUES (@siteId, @email) RETURNING public_user_id", new { siteId = login.SiteId, email = login.Email });
            // The salt is kept as Base64 next to the hash. Checking a password later means
            // decoding that salt and hashing it with the password in the same order as
            // HashPassword.
            login.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO public_user_login (public_user_id, site_id, email, password_hash, password_salt, enabled) " +
                "VALUES (@publicUserId, @siteId, @email, @hash, @salt, @enabled) RETURNING public_user_login_id",
                new { publicUserId = login.PublicUserId, siteId = login.SiteId, email = login.Email, hash = HashPassword(salt, login.Password), salt = Convert.ToBase64String(salt), enabled = login.Enabled });
        }

        /// <summary>
        /// Updates the login's e-mail, enabled and lock state and failed attempts (the password stays).
        /// </summary>
        public void SavePublicUserLogin(PublicUserLogin login)
        {
            // Leaves the password, site and public user untouched. LoginAttempts and IsLocked are
            // written as given, so a caller that counts failures must set them before saving.
            DataAccess.Execute(
                "UPDATE public_user_login SET email = @email, enabled = @enabled, is_locked = @isLocked, login_attempts = @loginAttempts WHERE public_user_login_id = @id",
                new { id = login.Id, email = login.Email, enabled = login.Enabled, isLocked = login.IsLocked, loginAttempts = login.LoginAttempts });
        }

        /// <summary>
        /// Adds or updates the public user's profile.
        /// </summary>
        public void SavePublicUserProfile(PublicUserProfile profile)
        {
            // Upserts on public_user_id (one profile per user, which needs a unique constraint
            // there), so a second save only changes enabled. RETURNING yields the row's id in both
            // cases, and it goes into profile.Id; names are not written.
            profile.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO public_user_profile (public_user_id, enabled) VALUES (@publicUserId, @enabled) " +
                "ON CONFLICT (public_user_id) DO UPDATE SET enabled = EXCLUDED.enabled RETURNING public_user_profile_id",
                new { publicUserId = profile.PublicUserId, enabled = profile.Enabled });
        }

        /// <summary>
        /// Deletes the public user with its logins and profile.
        /// </summary>
        public void DeletePublicUserInformation(int publicUserId)
        {
            // The profile and logins go before the public_user row they refer to.
            DataAccess.Execute(
                "DELETE FROM public_user_profile WHERE public_user_id = @publicUserId; DELETE FROM public_user_login WHERE public_user_id = @publicUserId; " +
                "DELETE FROM public_user WHERE public_user_id = @publicUserId",
                new { publicUserId });
        }

        /// <summary>
        /// Columns for ReadPublicUserLogin; the hash and salt are not selected, so no loaded login
        /// carries them.
        /// </summary>
        private const string PublicUserLoginColumns =
            "SELECT public_user_login_id, public_user_id, site_id, email, enabled, is_locked, login_attempts FROM public_user_login";

        private static PublicUserLogin ReadPublicUserLogin(IDataRecord record)
        {
            return new PublicUserLogin
            {
                Id = record.Get<int>("public_user_login_id"),
                PublicUserId = record.Get<int>("public_user_id"),
                SiteId = record.Get<int>("site_id"),
                Email = record.Get<string>("email"),
                Enabled = record.Get<bool>("enabled"),
                IsLocked = record.Get<bool>("is_locked"),
                LoginAttempts = record.Get<int>("login_attempts")
            };
        }

        /// <summary>
        /// Base64 of SHA-256 over the salt and the UTF-8 password, as the membership users' passwords are kept.
        /// </summary>
        private static string HashPassword(byte[] salt, string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 over the 16 salt bytes followed by the UTF-8 bytes of the password gives
                // 32 bytes, 44 characters in Base64.
                return Convert.ToBase64String(sha.ComputeHash(salt.Concat(Encoding.UTF8.GetBytes(password)).ToArray()));
            }
        }

        #endregion

        #region Public users' e-mail and fields

        /// <summary>
        /// Columns in ReadPublicUser's names. The filters below refer to
        /// public_user.public_user_id, so the queries built on this text leave the table without an
        /// alias.
        /// </summary>
        private const string PublicUserColumns = "SELECT public_user_id, site_id, email, email_opt_out, created FROM public_user";

        public PublicUser GetPublicUser(int publicUserId)
        {
            return DataAccess.QuerySingle(PublicUserColumns + " WHERE public_user_id = @publicUserId", new { publicUserId }, ReadPublicUser);
        }

        /// <summary>
        /// The site's public users of rows startRow to endRow (1-based) whose e-mail holds the text, by e-mail.
        /// </summary>
        public PublicUserCollection GetPublicUsersWithPaging(int siteId, int startRow, int endRow, string email)
        {
            // The e-mail is trimmed and matched as a contains filter. Rows are 1-based and
            // inclusive, as in GetPublicUserLogins.
            var args = new { siteId, email = "%" + (email ?? string.Empty).Trim() + "%", offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            const string Where = " WHERE site_id = @siteId AND email ILIKE @email";
            PublicUserCollection users = new PublicUserCollection();
            // Sorted by lower(email) so that case does not split the order; the id breaks ties
            // between equal addresses.
            users.AddRange(DataAccess.Query(PublicUserColumns + Where + " ORDER BY lower(email), public_user_id OFFSET @offset LIMIT @count", args, ReadPublicUser));
            users.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM public_user" + Where, args));
            return users;
        }

        /// <summary>
        /// The public users of every site with the e-mail.
        /// </summary>
        public PublicUserCollection GetPublicUsersByEmail(string email)
        {
            PublicUserCollection users = new PublicUserCollection();
            // Returns one row for each site that has the address, in any case.
            users.AddRange(DataAccess.Query(PublicUserColumns + " WHERE lower(email) = lower(@email) ORDER BY public_user_id", new { email }, ReadPublicUser));
            return users;
        }

        /// <summary>
        /// The site's public users that the bulk e-mail type sends to, one page of pageSize (pageIndex from 1): those who have not
        /// opted out and filled in one of the type's enabled fields (an option field with an enabled option).
        /// </summary>
        public PublicUserCollection GetPublicUserByBulkEmailTypeIdSiteId(int bulkEmailTypeId, int siteId, int pageSize, int pageIndex)
        {
            // pageIndex counts from 1: pageIndex 3 with pageSize 50 gives OFFSET 100 LIMIT 50, and
            // a pageIndex of 0 or less falls back to the first page.
            var args = new { bulkEmailTypeId, siteId, offset = Math.Max(pageIndex - 1, 0) * pageSize, count = pageSize };
            // A user qualifies with at least one field that an enabled bulk_email_type_field row
            // links to the e-mail type. A free-text field counts through its row alone; an option
            // field counts only when one of its chosen options is enabled. Users who opted out or
            // have no e-mail are left out.
            const string Where = " WHERE site_id = @siteId AND NOT email_opt_out AND email IS NOT NULL AND EXISTS (SELECT 1 FROM public_user_field f " +
                "JOIN bulk_email_type_field t ON t.field_id = f.field_id AND t.enabled WHERE t.bulk_email_type_id = @bulkEmailTypeId AND f.public_user_id = public_user.public_user_id " +
                "AND (NOT f.is_field_option OR EXISTS (SELECT 1 FROM public_user_field_option o WHERE o.public_user_field_id = f.public_user_field_id AND o.enabled)))";
            PublicUserCollection users = new PublicUserCollection();
            users.AddRange(DataAccess.Query(PublicUserColumns + Where + " ORDER BY lower(email), public_user_id OFFSET @offset LIMIT @count", args, ReadPublicUser));
            // Same filter without paging, so TotalCount covers every page.
            users.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM public_user" + Where, args));
            return users;
        }

        /// <summary>
        /// Updates the public user's e-mail and opt-out.
        /// </summary>
        public void SavePublicUser(PublicUser publicUser)
        {
            // The anonymous object's property names (Id, Email, EmailOptOut) are the parameter
            // names. The site and the created date are not changed.
            DataAccess.Execute(
                "UPDATE public_user SET email = @Email, email_opt_out = @EmailOptOut WHERE public_user_id = @Id",
                new { publicUser.Id, publicUser.Email, publicUser.EmailOptOut });
        }

        /// <summary>
        /// The public user's profile, or null.
        /// </summary>
        public PublicUserProfile GetPublicUserProfileByUserId(int publicUserId)
        {
            // Each public user has at most one profile row, since SavePublicUserProfile upserts on
            // public_user_id.
            return DataAccess.QuerySingle(
                "SELECT public_user_profile_id, public_user_id, first_name, last_name, enabled FROM public_user_profile WHERE public_user_id = @publicUserId",
                new { publicUserId },
                r => new PublicUserProfile
                {
                    Id = r.Get<int>("public_user_profile_id"),
                    PublicUserId = r.Get<int>("public_user_id"),
                    FirstName = r.Get<string>("first_name"),
                    LastName = r.Get<string>("last_name"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// The public user's login, or null.
        /// </summary>
        public PublicUserLogin GetPublicUserLoginByPublicUserId(int publicUserId)
        {
            // The ORDER BY fixes which login comes first when a user has several.
            return DataAccess.QuerySingle(PublicUserLoginColumns + " WHERE public_user_id = @publicUserId ORDER BY public_user_login_id", new { publicUserId }, ReadPublicUserLogin);
        }

        /// <summary>
        /// The fields that the public user filled in, each with its chosen options.
        /// </summary>
        public PublicUserFieldInformationCollection GetPublicUserFieldInformation(int publicUserId)
        {
            PublicUserFieldInformationCollection information = new PublicUserFieldInformationCollection();
            // Runs one option query per field, so a user with 8 fields costs 9 queries.
            foreach (PublicUserField field in DataAccess.Query(PublicUserFieldColumns + " WHERE public_user_id = @publicUserId ORDER BY public_user_field_id", new { publicUserId }, ReadPublicUserField))
            {
                information.Add(new PublicUserFieldInformation { UserField = field, UserFieldOptions = this.GetPublicUserFieldOptions(field.Id) });
            }

            return information;
        }

        /// <summary>
        /// The public user's entry of the field, or null.
        /// </summary>
        public PublicUserField GetPublicUserField(int publicUserId, int fieldId)
        {
            return DataAccess.QuerySingle(PublicUserFieldColumns + " WHERE public_user_id = @publicUserId AND field_id = @fieldId", new { publicUserId, fieldId }, ReadPublicUserField);
        }

        public void SavePublicUserField(PublicUserField userField)
        {
            // An Id of 0 inserts. The update changes only the value and the option flag, never the
            // user or field the entry belongs to.
            if (userField.Id == 0)
            {
                userField.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO public_user_field (public_user_id, field_id, is_field_option, field_value) VALUES (@PublicUserId, @FieldId, @IsFieldOption, @FieldValue) RETURNING public_user_field_id",
                    new { userField.PublicUserId, userField.FieldId, userField.IsFieldOption, userField.FieldValue });
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE public_user_field SET is_field_option = @IsFieldOption, field_value = @FieldValue WHERE public_user_field_id = @Id",
                    new { userField.Id, userField.IsFieldOption, userField.FieldValue });
            }
        }

        public void DeletePublicUserField(int publicUserFieldId)
        {
            // The entry's chosen options are removed by
            // DeletePublicUserFieldOptionByPublicUserFieldId, a separate call.
            DataAccess.Execute("DELETE FROM public_user_field WHERE public_user_field_id = @publicUserFieldId", new { publicUserFieldId });
        }

        public PublicUserFieldOptionCollection GetPublicUserFieldOptions(int publicUserFieldId)
        {
            PublicUserFieldOptionCollection options = new PublicUserFieldOptionCollection();
            // Includes disabled options; GetPublicUserByBulkEmailTypeIdSiteId is where only
            // enabled ones count.
            options.AddRange(DataAccess.Query(
                "SELECT public_user_field_option_id, public_user_field_id, field_option_id, enabled FROM public_user_field_option WHERE public_user_field_id = @publicUserFieldId ORDER BY public_user_field_option_id",
                new { publicUserFieldId },
                r => new PublicUserFieldOption
                {
                    Id = r.Get<int>("public_user_field_option_id"),
                    PublicUserFieldId = r.Get<int>("public_user_field_id"),
                    FieldOptionId = r.Get<int>("field_option_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return options;
        }

        /// <summary>
        /// Adds the chosen option (a new one is enabled) or updates its enabled flag.
        /// </summary>
        public void SavePublicUserFieldOption(PublicUserFieldOption option)
        {
            if (option.Id == 0)
            {
                // A new option is always stored enabled, whatever Enabled held, and the object is
                // set to match.
                option.Enabled = true;
                option.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO public_user_field_option (public_user_field_id, field_option_id, enabled) VALUES (@PublicUserFieldId, @FieldOptionId, TRUE) RETURNING public_user_field_option_id",
                    new { option.PublicUserFieldId, option.FieldOptionId });
            }
            else
            {
                // An existing option changes only its enabled flag; its field and option stay.
                DataAccess.Execute("UPDATE public_user_field_option SET enabled = @Enabled WHERE public_user_field_option_id = @Id", new { option.Id, option.Enabled });
            }
        }

        public void DeletePublicUserFieldOptionByPublicUserFieldId(int publicUserFieldId)
        {
            DataAccess.Execute("DELETE FROM public_user_field_option WHERE public_user_field_id = @publicUserFieldId", new { publicUserFieldId });
        }

        private const string PublicUserFieldColumns = "SELECT public_user_field_id, public_user_id, field_id, is_field_option, field_value FROM public_user_field";

        private static PublicUser ReadPublicUser(IDataRecord record)
        {
            return new PublicUser
            {
                Id = record.Get<int>("public_user_id"),
                SiteId = record.Get<int>("site_id"),
                Email = record.Get<string>("email"),
                EmailOptOut = record.Get<bool>("email_opt_out"),
                Created = record.Get<DateTime>("created")
            };
        }

        private static PublicUserField ReadPublicUserField(IDataRecord record)
        {
            return new PublicUserField
            {
                Id = record.Get<int>("public_user_field_id"),
                PublicUserId = record.Get<int>("public_user_id"),
                FieldId = record.Get<int>("field_id"),
                IsFieldOption = record.Get<bool>("is_field_option"),
                FieldValue = record.Get<string>("field_value")
            };
        }

        #endregion

        /// <summary>
        /// The public user's nickname, or null.
        /// </summary>
        public PublicUserNickname GetPublicUserNicknameByPublicUserId(int publicUserId)
        {
            return DataAccess.QuerySingle(
                "SELECT public_user_nickname_id, public_user_id, nickname FROM public_user_nickname WHERE public_user_id = @publicUserId",
                new { publicUserId },
                r => new PublicUserNickname { Id = r.Get<int>("public_user_nickname_id"), PublicUserId = r.Get<int>("public_user_id"), Nickname = r.Get<string>("nickname") });
        }

        #region Campaign recipients

        /// <summary>
        /// The site's public user of the e-mail, or null.
        /// </summary>
        public PublicUser GetPublicUser(int siteId, string email)
        {
            // Matches the e-mail in any case within one site; the ORDER BY fixes which user comes
            // first when more than one has the address.
            return DataAccess.QuerySingle(PublicUserColumns + " WHERE site_id = @siteId AND lower(email) = lower(@email) ORDER BY public_user_id", new { siteId, email }, ReadPublicUser);
        }

        /// <summary>
        /// Opts the public users of the e-mail, of every site, out of bulk e-mail.
        /// </summary>
        public void OptOutPublicUser(string email)
        {
            // Opts out every site's user with the address, in any case, and
            // GetPublicUserByBulkEmailTypeIdSiteId then leaves them out.
            DataAccess.Execute("UPDATE public_user SET email_opt_out = TRUE WHERE lower(email) = lower(@email)", new { email });
        }

        /// <summary>
        /// The key (hex HMAC-SHA256 of the user's id and e-mail) that signs the public user's link to the subscription preferences.
        /// </summary>
        public string CreateHMACHashForPublicUser(PublicUser publicUser, string secretKey)
        {
            // The HMAC key is the UTF-8 bytes of secretKey, with null taken as empty.
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey ?? string.Empty)))
            {
                // The signed text is the invariant-culture id, a colon and the e-mail as stored:
                // id 42 signs 42: followed by the address. A changed e-mail gives a different
                // result.
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(publicUser.Id.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + publicUser.Email));
                // Each of the 32 hash bytes becomes two lowercase hex digits, 64 characters in
                // all; a check must rebuild the same text and compare in the same form.
                return string.Concat(hash.Select(b => b.ToString("x2", System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        #endregion

        /// <summary>
        /// The subsystems' operations that the role is allowed.
        /// </summary>
        public SubsystemOperationCollection GetSubsystemOperations(int roleId)
        {
            SubsystemOperationCollection operations = new SubsystemOperationCollection();
            // Only enabled permissions. There is no ORDER BY, so the order of the list is not
            // fixed.
            operations.AddRange(DataAccess.Query(
                "SELECT so.subsystem_operation_id, so.subsystem_id, so.operation_id FROM role_to_subsystem_operation rso " +
                "JOIN subsystem_operation so ON so.subsystem_operation_id = rso.subsystem_operation_id WHERE rso.role_id = @roleId AND rso.enabled",
                new { roleId },
                r => new SubsystemOperation { Id = r.Get<int>("subsystem_operation_id"), SubsystemId = r.Get<int>("subsystem_id"), OperationId = r.Get<int>("operation_id") }));
            return operations;
        }

        #region Admin users of vendors

        /// <summary>
        /// Columns for ReadAdminUserToVendor; AdminUserToVendors appends its WHERE straight after
        /// them.
        /// </summary>
        private const string AdminUserToVendorColumns = "SELECT admin_user_to_vendor_id, user_id, vendor_id, site_id, enabled FROM admin_user_to_vendor";

        /// <summary>
        /// All the user's roles, for any site.
        /// </summary>
        public UserRoleCollection GetUserRoles(int userId)
        {
            UserRoleCollection roles = new UserRoleCollection();
            // Every assignment of the user, enabled or not, for each site and for all sites;
            // compare GetUserRoles(userId, siteId).
            roles.AddRange(DataAccess.Query("SELECT user_role_id, user_id, role_id, site_id, enabled FROM user_role WHERE user_id = @userId ORDER BY user_role_id", new { userId }, ReadUserRole));
            return roles;
        }

        /// <summary>
        /// The role of that name, or null.
        /// </summary>
        public Role GetRoleByName(string roleName)
        {
            // role_name is matched exactly.
            return DataAccess.QuerySingle(RoleColumns + " WHERE role_name = @roleName", new { roleName }, ReadRole);
        }

        /// <summary>
        /// The enabled users that have one of the roles (names, comma separated) for the site or for all sites, by name.
        /// </summary>
        public UserCollection GetUsersForRolesBySiteId(int siteId, string roleNames)
        {
            UserCollection users = new UserCollection();
            // roleNames is split on commas and each name trimmed, so "Editor, Publisher" gives
            // Editor and Publisher, and a null roleNames throws before the query. The user and the
            // assignment must be enabled; the role's own flag is not checked.
            users.AddRange(DataAccess.Query(
                UserColumns + " WHERE enabled AND user_id IN (SELECT ur.user_id FROM user_role ur JOIN role r ON r.role_id = ur.role_id " +
                "WHERE ur.enabled AND (ur.site_id = @siteId OR ur.site_id IS NULL) AND r.role_name = ANY (@roleNames)) ORDER BY first_name, last_name, user_id",
                new { siteId, roleNames = roleNames.Split(',').Select(n => n.Trim()).ToArray() },
                ReadUser));
            return users;
        }

        /// <summary>
        /// The vendor's admin users that have the role (of any site).
        /// </summary>
        public AdminUserToVendorCollection GetAdminUserVendorAssociationsByVendorIdRole(int vendorId, string roleName)
        {
            // The role may be held for any site and in any enabled state, and the vendor
            // assignment's own flag is not checked either.
            return AdminUserToVendors(
                " WHERE vendor_id = @vendorId AND user_id IN (SELECT ur.user_id FROM user_role ur JOIN role r ON r.role_id = ur.role_id WHERE r.role_name = @roleName) ORDER BY admin_user_to_vendor_id",
                new { vendorId, roleName });
        }

        /// <summary>
        /// The vendors that the admin user is assigned to.
        /// </summary>
        public AdminUserToVendorCollection GetAdminUserVendorAssociationsByUserId(int userId)
        {
            return AdminUserToVendors(" WHERE user_id = @userId ORDER BY admin_user_to_vendor_id", new { userId });
        }

        /// <summary>
        /// Assigns the admin user to the vendor.
        /// </summary>
        public void SaveUserToVendor(AdminUserToVendor adminUserToVendor)
        {
            // Upserts on the user and vendor pair: assigning again re-enables the row and moves it
            // to the new site, and RETURNING writes the row's id back. The object's Enabled is not
            // used; the row is always enabled.
            adminUserToVendor.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO admin_user_to_vendor (user_id, vendor_id, site_id, enabled) VALUES (@UserId, @VendorId, @SiteId, TRUE) " +
                "ON CONFLICT (user_id, vendor_id) DO UPDATE SET site_id = EXCLUDED.site_id, enabled = TRUE RETURNING admin_user_to_vendor_id",
                new { adminUserToVendor.UserId, adminUserToVendor.VendorId, adminUserToVendor.SiteId });
        }

        /// <summary>
        /// Takes the admin user off all the vendors it is assigned to.
        /// </summary>
        public void DeleteAdminUserByUserId(int userId)
        {
            // Removes only the vendor assignments; the admin user itself stays, and
            // DeleteAdminUser removes it.
            DataAccess.Execute("DELETE FROM admin_user_to_vendor WHERE user_id = @userId", new { userId });
        }

        /// <summary>
        /// The where text is appended straight after the table name, so it must start with a space.
        /// </summary>
        private static AdminUserToVendorCollection AdminUserToVendors(string where, object args)
        {
            AdminUserToVendorCollection associations = new AdminUserToVendorCollection();
            associations.AddRange(DataAccess.Query(AdminUserToVendorColumns + where, args, ReadAdminUserToVendor));
            return associations;
        }

        internal static AdminUserToVendor ReadAdminUserToVendor(IDataRecord record)
        {
            // SiteId is read as a non-nullable int, unlike the nullable site of the role tables.
            return new AdminUserToVendor
            {
                Id = record.Get<int>("admin_user_to_vendor_id"),
                UserId = record.Get<int>("user_id"),
                VendorId = record.Get<int>("vendor_id"),
                SiteId = record.Get<int>("site_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static UserRole ReadUserRole(IDataRecord record)
        {
            // A null SiteId marks an all-site assignment.
            return new UserRole
            {
                Id = record.Get<int>("user_role_id"),
                UserId = record.Get<int>("user_id"),
                RoleId = record.Get<int>("role_id"),
                SiteId = record.Get<int?>("site_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion

        /// <summary>
        /// The site's public user logins whose e-mail addresses start with the text (any case), by address.
        /// </summary>
        public PublicUserLoginCollection GetFilteredPublicUserLogins(int siteId, string email)
        {
            PublicUserLoginCollection logins = new PublicUserLoginCollection();
            // A null filter becomes empty, which matches every login of the site; otherwise the
            // text is a prefix matched with ILIKE. Sorted by e-mail as stored, not by lower(email)
            // as GetPublicUsersWithPaging does.
            logins.AddRange(DataAccess.Query(
                PublicUserLoginColumns + " WHERE site_id = @siteId AND email ILIKE @email || '%' ORDER BY email",
                new { siteId, email = email ?? string.Empty },
                ReadPublicUserLogin));
            return logins;
        }
    }
}
