/*
 * Implements the MembershipProvider contract over membership_user with hand-written SQL, matching
 * user names case-insensitively through lower() on both sides. Initialize copies the configuration
 * into private fields, which the read-only properties report and which IsPasswordStrong and
 * ResetPassword consult. Every stored password goes through CreateSalt and HashPassword, whether
 * CreateUser or SetPassword writes it, and ValidateUser recomputes the hash with the stored salt.
 * ValidateUser also keeps the failed-attempt count and window that decide lock-out. ChangePassword
 * goes through ValidateUser, so a wrong old password counts as a failed attempt.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Security;
using VerticalPlatform.Core.Data;

namespace VerticalPlatform.Admin.Web.Security
{
    /// <summary>
    /// ASP.NET membership with the users in PostgreSQL (table membership_user), for the members the site calls: ValidateUser
    /// (locks the user out after maxInvalidPasswordAttempts wrong passwords within passwordAttemptWindow minutes), GetUser,
    /// CreateUser, ChangePassword, ResetPassword and UnlockUser. Passwords are stored hashed: password_salt is 16 random bytes
    /// and password_hash is SHA-256 over those bytes followed by the UTF-8 bytes of the password, both in Base64.
    /// Times are UTC. Settings (Web.config attributes): applicationName, maxInvalidPasswordAttempts (5),
    /// passwordAttemptWindow (10), minRequiredPasswordLength (7), minRequiredNonalphanumericCharacters (1),
    /// passwordStrengthRegularExpression (none), enablePasswordReset (true).
    /// </summary>
    public class PostgreSqlMembershipProvider : MembershipProvider
    {
        /// <summary>
        /// Column list shared by both GetUser overloads. A WHERE clause is appended to it, and
        /// ReadUser expects exactly these columns.
        /// </summary>
        private const string UserColumns = "SELECT user_id, user_name, email, is_approved, is_locked_out, creation_date, last_login_date, " +
            "last_password_changed_date, last_lockout_date FROM membership_user";

        /// <summary>
        /// These settings hold zero, null or false until Initialize runs.
        /// </summary>
        private int _maxInvalidPasswordAttempts;
        private int _passwordAttemptWindow;
        private int _minRequiredPasswordLength;
        private int _minRequiredNonAlphanumericCharacters;
        /// <summary>
        /// Initialize turns an absent setting into the empty string, which IsPasswordStrong reads
        /// as no pattern.
        /// </summary>
        private string _passwordStrengthRegularExpression;
        private bool _enablePasswordReset;

        #region Settings

        public override void Initialize(string name, NameValueCollection config)
        {
            // An empty name falls back to the class name, which ReadUser later passes as the
            // provider name of every MembershipUser.
            base.Initialize(string.IsNullOrEmpty(name) ? "PostgreSqlMembershipProvider" : name, config);
            ApplicationName = config["applicationName"] ?? "/";
            _maxInvalidPasswordAttempts = GetInt(config, "maxInvalidPasswordAttempts", 5);
            _passwordAttemptWindow = GetInt(config, "passwordAttemptWindow", 10);
            _minRequiredPasswordLength = GetInt(config, "minRequiredPasswordLength", 7);
            _minRequiredNonAlphanumericCharacters = GetInt(config, "minRequiredNonalphanumericCharacters", 1);
            _passwordStrengthRegularExpression = config["passwordStrengthRegularExpression"] ?? string.Empty;
            // An absent attribute means true. Any present value goes through bool.Parse, so
            // "False" disables reset and text other than true or false throws a FormatException.
            _enablePasswordReset = config["enablePasswordReset"] == null || bool.Parse(config["enablePasswordReset"]);
        }

        public override string ApplicationName { get; set; }

        public override bool EnablePasswordReset
        {
            get { return _enablePasswordReset; }
        }

        public override bool EnablePasswordRetrieval
        {
            // Hashes can't be turned back into passwords, so retrieval is off and GetPassword
            // throws.
            get { return false; }
        }

        public override int MaxInvalidPasswordAttempts
        {
            get { return _maxInvalidPasswordAttempts; }
        }

        public override int MinRequiredNonAlphanumericCharacters
        {
            get { return _minRequiredNonAlphanumericCharacters; }
        }

        public override int MinRequiredPasswordLength
        {
            get { return _minRequiredPasswordLength; }
        }

        public override int PasswordAttemptWindow
        {
            get { return _passwordAttemptWindow; }
        }

        public override MembershipPasswordFormat PasswordFormat
        {
            get { return MembershipPasswordFormat.Hashed; }
        }

        public override string PasswordStrengthRegularExpression
        {
            get { return _passwordStrengthRegularExpression; }
        }

        public override bool RequiresQuestionAndAnswer
        {
            // CreateUser ignores the question and answer it receives, and ResetPassword ignores
            // the answer.
            get { return false; }
        }

        public override bool RequiresUniqueEmail
        {
            // CreateUser checks only the user name for duplicates, never the e-mail.
            get { return false; }
        }

        #endregion

        #region Users

        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            // userIsOnline is ignored, so no activity time is written. CreateUser and
            // ResetPassword read a null result as no such user.
            return DataAccess.QuerySingle(UserColumns + " WHERE lower(user_name) = lower(@username)", new { username }, ReadUser);
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // Keys other than Guid are answered with null and no query runs for them.
            if (!(providerUserKey is Guid))
            {
                return null;
            }

            return DataAccess.QuerySingle(UserColumns + " WHERE user_id = @userId", new { userId = (Guid)providerUserKey }, ReadUser);
        }

        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer,
            bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            // A null key lets the insert generate a new Guid; any other non-Guid key is refused
            // before anything else is checked.
            if (providerUserKey != null && !(providerUserKey is Guid))
            {
                status = MembershipCreateStatus.InvalidProviderUserKey;
                return null;
            }

            if (string.IsNullOrWhiteSpace(username))
            {
                status = MembershipCreateStatus.InvalidUserName;
                return null;
            }

            // Strength is checked before the name is looked up, so a taken name with a weak
            // password reports InvalidPassword, not DuplicateUserName.
            if (!IsPasswordStrong(password))
            {
                status = MembershipCreateStatus.InvalidPassword;
                return null;
            }

            if (GetUser(username, false) != null)
            {
                status = MembershipCreateStatus.DuplicateUserName;
                return null;
            }

            string salt = CreateSalt();
            // One UTC instant fills both creation_date and last_password_changed_date; the failure
            // and lock-out columns are not written here.
            DataAccess.Execute(
                "INSERT INTO membership_user (user_id, user_name, email, password_hash, password_salt, is_approved, creation_date, last_password_changed_date) " +
                "VALUES (@userId, @username, @email, @hash, @salt, @isApproved, @now, @now)",
                new { userId = providerUserKey ?? Guid.NewGuid(), username, email, hash = HashPassword(password, salt), salt, isApproved, now = DateTime.UtcNow });
            status = MembershipCreateStatus.Success;
            // The row is read back so the returned user carries the stored values, including a
            // generated key.
            return GetUser(username, false);
        }

        #endregion

        #region Passwords

        /// <summary>
        /// True for the right password of an approved user who is not locked out; a wrong one counts towards the lock-out.
        /// </summary>
        public override bool ValidateUser(string username, string password)
        {
            // Only the columns needed for the check and for the failure counter are read.
            var row = DataAccess.QuerySingle(
                "SELECT user_id, password_hash, password_salt, is_approved, is_locked_out, failed_password_attempt_count, " +
                "failed_password_attempt_window_start FROM membership_user WHERE lower(user_name) = lower(@username)",
                new { username },
                r => new
                {
                    UserId = r.Get<Guid>("user_id"),
                    Hash = r.Get<string>("password_hash"),
                    Salt = r.Get<string>("password_salt"),
                    IsApproved = r.Get<bool>("is_approved"),
                    IsLockedOut = r.Get<bool>("is_locked_out"),
                    FailedCount = r.Get<int>("failed_password_attempt_count"),
                    WindowStart = r.Get<DateTime?>("failed_password_attempt_window_start")
                });
            // Unknown, unapproved and locked-out users get false here without their failure
            // counter moving. Even the right password fails until UnlockUser runs.
            if (row == null || !row.IsApproved || row.IsLockedOut)
            {
                return false;
            }

            DateTime now = DateTime.UtcNow;
            // The hash is recomputed with the row's own salt and compared as Base64 text.
            if (HashPassword(password, row.Salt) == row.Hash)
            {
                // Success clears the counter and window and stamps last_login_date.
                DataAccess.Execute(
                    "UPDATE membership_user SET failed_password_attempt_count = 0, failed_password_attempt_window_start = NULL, last_login_date = @now WHERE user_id = @userId",
                    new { userId = row.UserId, now });
                return true;
            }

            // Take a 10-minute window that starts at 12:00. A failure at 12:07 falls inside it and
            // adds one. A failure at 12:11 falls outside, so the count restarts at 1 and the
            // window restarts at 12:11.
            bool inWindow = row.WindowStart.HasValue && row.WindowStart.Value.AddMinutes(_passwordAttemptWindow) > now;
            int failedCount = inWindow ? row.FailedCount + 1 : 1;
            // With 5 allowed attempts, the fifth failure inside one window sets is_locked_out.
            // last_lockout_date changes only on that locking update and keeps its old value
            // otherwise.
            DataAccess.Execute(
                "UPDATE membership_user SET failed_password_attempt_count = @failedCount, failed_password_attempt_window_start = @windowStart, " +
                "is_locked_out = @lockedOut, last_lockout_date = CASE WHEN @lockedOut THEN @now ELSE last_lockout_date END WHERE user_id = @userId",
                new { userId = row.UserId, failedCount, windowStart = inWindow ? row.WindowStart.Value : now, lockedOut = failedCount >= _maxInvalidPasswordAttempts, now });
            return false;
        }

        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            // A weak new password is refused before ValidateUser runs, so it doesn't count as a
            // failed attempt. A wrong old password does count, and a right one also updates
            // last_login_date.
            if (!IsPasswordStrong(newPassword) || !ValidateUser(username, oldPassword))
            {
                return false;
            }

            SetPassword(username, newPassword);
            return true;
        }

        /// <summary>
        /// Gives the user a new generated password and returns it.
        /// </summary>
        public override string ResetPassword(string username, string answer)
        {
            if (!_enablePasswordReset)
            {
                throw new NotSupportedException("Password reset is not enabled.");
            }

            if (GetUser(username, false) == null)
            {
                throw new MembershipPasswordException("The user was not found.");
            }

            // The length is at least 10: with the default minimum of 7 it is 10, and with a
            // minimum of 12 it is 12. The generated password is not passed through
            // IsPasswordStrong.
            string password = Membership.GeneratePassword(Math.Max(_minRequiredPasswordLength, 10), _minRequiredNonAlphanumericCharacters);
            // SetPassword leaves is_locked_out alone, so a locked-out user stays locked after a
            // reset.
            SetPassword(username, password);
            return password;
        }

        public override bool UnlockUser(string userName)
        {
            // Also clears the failure counter and window. Returns true only when a row with that
            // name, in any letter case, was updated.
            return DataAccess.Execute(
                "UPDATE membership_user SET is_locked_out = FALSE, failed_password_attempt_count = 0, failed_password_attempt_window_start = NULL " +
                "WHERE lower(user_name) = lower(@userName)",
                new { userName }) > 0;
        }

        #endregion

        #region Not supported

        /// <summary>
        /// These members throw NotSupportedException, so callers can't use them.
        /// </summary>
        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            throw new NotSupportedException();
        }

        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            throw new NotSupportedException();
        }

        public override int GetNumberOfUsersOnline()
        {
            throw new NotSupportedException();
        }

        public override string GetPassword(string username, string answer)
        {
            throw new NotSupportedException();
        }

        public override string GetUserNameByEmail(string email)
        {
            throw new NotSupportedException();
        }

        public override void UpdateUser(MembershipUser user)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Helpers

        private void SetPassword(string username, string password)
        {
            // Each change draws a fresh salt, so the hash and salt are replaced together. The new
            // password's strength is left to the caller.
            string salt = CreateSalt();
            DataAccess.Execute(
                "UPDATE membership_user SET password_hash = @hash, password_salt = @salt, last_password_changed_date = @now WHERE lower(user_name) = lower(@username)",
                new { username, hash = HashPassword(password, salt), salt, now = DateTime.UtcNow });
        }

        private bool IsPasswordStrong(string password)
        {
            // With the defaults 7 and 1, "abcd!efg" passes (8 characters, one neither letter nor
            // digit), while "abcdefgh" fails for lack of such a character. The pattern is applied
            // only when one is set.
            return password != null
                && password.Length >= _minRequiredPasswordLength
                && password.Count(c => !char.IsLetterOrDigit(c)) >= _minRequiredNonAlphanumericCharacters
                && (_passwordStrengthRegularExpression.Length == 0 || Regex.IsMatch(password, _passwordStrengthRegularExpression));
        }

        private static string CreateSalt()
        {
            // 16 bytes give a 24-character Base64 string.
            byte[] salt = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }

            return Convert.ToBase64String(salt);
        }

        private static string HashPassword(string password, string salt)
        {
            byte[] saltBytes = Convert.FromBase64String(salt);
            // Salt bytes come first, then the UTF-8 password; changing this order or encoding
            // would make every stored hash fail to match. The 32-byte SHA-256 result is stored as
            // 44 Base64 characters.
            byte[] data = saltBytes.Concat(Encoding.UTF8.GetBytes(password)).ToArray();
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(data));
            }
        }

        private MembershipUser ReadUser(IDataRecord record)
        {
            // last_login_date serves as both the last login and the last activity time. Null dates
            // become DateTime.MinValue, and the password question and comment are null.
            return new MembershipUser(Name, record.Get<string>("user_name"), record.Get<Guid>("user_id"), record.Get<string>("email"), null, null,
                record.Get<bool>("is_approved"), record.Get<bool>("is_locked_out"), record.Get<DateTime>("creation_date"),
                record.Get<DateTime?>("last_login_date") ?? DateTime.MinValue, record.Get<DateTime?>("last_login_date") ?? DateTime.MinValue,
                record.Get<DateTime>("last_password_changed_date"), record.Get<DateTime?>("last_lockout_date") ?? DateTime.MinValue);
        }

        private static int GetInt(NameValueCollection config, string key, int defaultValue)
        {
            string value = config[key];
            // A missing key gives the default; a value that isn't an invariant-culture integer
            // throws FormatException.
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
