/*
 * Declares user operations: a user looked up by its ASP.NET user Guid, and roles, auth tokens and
 * a two-factor flag, each keyed by the integer user id.
 */
using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Admin users, their roles and their two-factor tokens.
    /// </summary>
    public interface IUserService
    {
        User GetUser(Guid aspnetUserId);

        UserRoleCollection GetEnableUserRoles(int userId);

        UserToken GetAuthTokenForUserByUserId(int userId);

        void SaveUserToken(UserToken userToken);

        void DeleteUserAuthToken(int userId);

        void UpdateUserTwoFactorAuthStatus(int userId, bool enabled);
    }
}
