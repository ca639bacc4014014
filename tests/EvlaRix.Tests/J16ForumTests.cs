/*
 * Exercises the forum admin pages. A topic is added through its popup. A thread is added under it
 * with ftid and a post under the thread with fthid, and each id is read from the link on the list
 * page that shows it. The ordering test adds two topics and clicks the second one's move-up
 * control. It compares the topics' places by where their links fall in the page's HTML.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J16: forum topics, their threads and the threads' posts.
    public class J16Forums
    {
        /// <summary>
        /// pconid values of the post, thread and topic dialogs.
        /// </summary>
        private const int AddEditPostPopup = 16;
        private const int AddEditThreadPopup = 20;
        private const int AddEditTopicPopup = 21;

        [Fact]
        public void TopicThreadAndPostAreAddedAndTheListsLinkThem()
        {
            using (Browser browser = Content.Admin())
            {
                string topicId = AddTopic(browser, Content.Unique("Topic"));

                string thread = Content.Unique("Thread");
                browser.Get("/DialogHost.aspx?pconid=" + AddEditThreadPopup + "&ftid=" + topicId).Submit("btnSave", "txtTitle", thread);
                browser.Get("/ModuleAdmin/Forum/ForumThread.aspx?ftid=" + topicId);
                // The link must be followed directly by the thread's escaped title, so the
                // captured fthid is this thread's.
                Match threadLink = Regex.Match(browser.Html, @"ForumThreadPost\.aspx\?fthid=(\d+)&amp;detail=yes"">" + Regex.Escape(thread));
                Assert.True(threadLink.Success, browser.Html);

                string subject = Content.Unique("Post");
                browser.Get("/DialogHost.aspx?pconid=" + AddEditPostPopup + "&fthid=" + threadLink.Groups[1].Value)
                    .Submit("btnSave", "txtSubject", subject, "txtBody", "<p>The first post</p>");
                // The detail view must list the post's subject and render its body HTML unencoded.
                browser.Get("/ModuleAdmin/Forum/ForumThreadPost.aspx?fthid=" + threadLink.Groups[1].Value + "&detail=yes");
                Assert.True(Content.Lists(browser, subject), browser.Html);
                Assert.True(browser.Has("<p>The first post</p>"), browser.Html);
            }
        }

        [Fact]
        public void TopicMovesUpAboveTheTopicBeforeIt()
        {
            using (Browser browser = Content.Admin())
            {
                string first = AddTopic(browser, Content.Unique("First"));
                string second = AddTopic(browser, Content.Unique("Second"));
                // A newly added topic is listed after the ones before it.
                Assert.True(Position(browser, first) < Position(browser, second), browser.Html);

                // Lazily matches from the second topic's link to the first lbtnMoveUp postback
                // after it, which is the control in that topic's row.
                string moveUp = Regex.Match(browser.Html, @"ftid=" + second + @""".*?__doPostBack\(&#39;([^&]*lbtnMoveUp)&#39;", RegexOptions.Singleline).Groups[1].Value;
                browser.PostBack(moveUp);
                Assert.True(Position(browser, second) < Position(browser, first), browser.Html);
            }
        }

        /// <summary>Adds a topic through its dialog and gives its id from the topic list.</summary>
        private static string AddTopic(Browser browser, string title)
        {
            browser.Get("/DialogHost.aspx?pconid=" + AddEditTopicPopup).Submit("btnSave", "txtTitle", title, "txtDescription", "<p>About " + title + "</p>");
            browser.Get("/ModuleAdmin/Forum/ForumTopic.aspx");
            // The "<" after the title stops a longer title with the same beginning from matching.
            Match link = Regex.Match(browser.Html, @"ForumThread\.aspx\?ftid=(\d+)"">" + Regex.Escape(title) + "<");
            Assert.True(link.Success, browser.Html);
            return link.Groups[1].Value;
        }

        private static int Position(Browser browser, string topicId)
        {
            // Returns the ordinal index of the topic's link, or -1 when it is absent. The closing
            // quote keeps an id such as 12 from matching 123.
            return browser.Html.IndexOf("ForumThread.aspx?ftid=" + topicId + "\"", System.StringComparison.Ordinal);
        }
    }
}
