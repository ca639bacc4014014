namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Checks on the texts that admins enter.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// True when every embedded script block of the template ("&lt;%" ... "%&gt;") is closed, and none opens inside another.
        /// </summary>
        public static bool ValidateRubyScript(string template)
        {
            bool inBlock = false;
            for (int i = 0; i + 1 < (template ?? string.Empty).Length; i++)
            {
                if (template[i] == '<' && template[i + 1] == '%')
                {
                    if (inBlock)
                    {
                        return false;
                    }

                    inBlock = true;
                    i++;
                }
                else if (template[i] == '%' && template[i + 1] == '>')
                {
                    if (!inBlock)
                    {
                        return false;
                    }

                    inBlock = false;
                    i++;
                }
            }

            return !inBlock;
        }
    }
}
