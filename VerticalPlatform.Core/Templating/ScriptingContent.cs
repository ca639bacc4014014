namespace VerticalPlatform.Core.Templating
{
    /// <summary>
    /// The default templates of the e-mails that a review's author gets: a new review type starts with them, and the review
    /// e-mail designer edits them. A template is HTML with Ruby (ERB) marks: review.title, author.first_name, site.name.
    /// </summary>
    public static class ScriptingContent
    {
        public static string GetDefaultReviewConfirmationEmailTemplate()
        {
            return "<p>Dear <%= author.first_name %>,</p>\n" +
                "<p>Thank you for your review <strong><%= review.title %></strong>. We will check it and tell you when it is published.</p>\n" +
                "<p><%= site.name %></p>";
        }

        public static string GetDefaultReviewPublishedEmailTemplate()
        {
            return "<p>Dear <%= author.first_name %>,</p>\n" +
                "<p>Your review <strong><%= review.title %></strong> is published.</p>\n" +
                "<p><%= site.name %></p>";
        }
    }
}
