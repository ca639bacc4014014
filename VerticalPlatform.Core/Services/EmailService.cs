using System;
using System.Net.Mail;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// E-mail addresses.
    /// </summary>
    public class EmailService
    {
        private static readonly char[] Separators = { ',', ';', ' ', '\r', '\n', '\t' };

        /// <summary>
        /// True when each address of the list (separated by commas, semicolons or spaces) is a valid e-mail address; an empty list is valid.
        /// </summary>
        public bool ValidateEmails(string emails)
        {
            foreach (string email in (emails ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    if (new MailAddress(email).Address != email)
                    {
                        return false;
                    }
                }
                catch (FormatException)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
