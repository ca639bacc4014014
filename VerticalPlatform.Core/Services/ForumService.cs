/*
 * Reads and writes a site's forum topics, their threads and the threads' posts through DataAccess,
 * using PostgreSQL SQL (ILIKE, RETURNING, casts, array functions). Rows are turned into entities
 * by ReadTopic, ReadThread and ReadPost, which all the queries share. Paged queries add COUNT(*)
 * OVER () to each row, and the row-reading lambda copies that count into the collection's
 * TotalCount. Saving a topic or thread and saving its fixed URL share one TransactionScope, and
 * the URL is saved after the row so it can use a newly returned id. Deletes run one SQL batch that
 * removes posts and fixed URLs before their threads and topic.
 */
using System;
using System.Data;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The sites' forums: topics in their order, the topics' threads and the threads' posts.
    /// </summary>
    public class ForumService
    {
        /// <summary>
        /// Holds no FROM clause, so every caller appends "FROM forum_topic t", and the alias t that
        /// the column names use must stay.
        /// </summary>
        private const string TopicColumns = "SELECT t.forum_topic_id, t.site_id, t.title, t.description, t.sort_order, t.enabled, t.created";

        /// <summary>
        /// Uses the alias th and has no FROM. QueryThreads and the other callers append "FROM
        /// forum_thread th", and the paged ones append a total_count column as well.
        /// </summary>
        private const string ThreadColumns =
            "SELECT th.forum_thread_id, th.forum_topic_id, th.title, th.user_id, th.is_public_user, th.status, th.enabled, th.search_content_modified, th.created";

        /// <summary>
        /// Uses the alias p and has no FROM. Callers append "FROM forum_thread_post p", joining
        /// threads and topics when they filter by site.
        /// </summary>
        private const string PostColumns =
            "SELECT p.forum_thread_post_id, p.forum_thread_id, p.subject, p.post, p.admin_note, p.user_id, p.is_public_user, p.status, p.enabled, p.created";

        #region Topics

        /// <summary>
        /// The site's topics in their order.
        /// </summary>
        public ForumTopicCollection GetForumTopics(int siteId)
        {
            ForumTopicCollection topics = new ForumTopicCollection();
            // forum_topic_id breaks ties between equal sort_order values, so the list order is
            // stable. ChangeOrderOfForumTopic depends on that because it swaps topics by their
            // position in this list.
            topics.AddRange(DataAccess.Query(TopicColumns + " FROM forum_topic t WHERE t.site_id = @siteId ORDER BY t.sort_order, t.forum_topic_id", new { siteId }, ReadTopic));
            return topics;
        }

        /// <summary>
        /// The site's topics in their order from row startRow to row endRow (from 1), with the count of all.
        /// </summary>
        public ForumTopicCollection GetForumTopicsWithPaging(int siteId, int startRow, int endRow)
        {
            // TotalCount is only set from rows. When the page holds no rows (for example when
            // startRow lies past the last topic), the lambda never runs and TotalCount stays 0.
            ForumTopicCollection topics = new ForumTopicCollection { TotalCount = 0 };
            // The 1-based inclusive row range becomes OFFSET and LIMIT. For example, startRow 11
            // and endRow 20 give skip 10 and take 10. An endRow below startRow gives take 0, and a
            // startRow below 1 counts as 1.
            topics.AddRange(DataAccess.Query(
                TopicColumns + ", COUNT(*) OVER () AS total_count FROM forum_topic t WHERE t.site_id = @siteId ORDER BY t.sort_order, t.forum_topic_id OFFSET @skip LIMIT @take",
                new { siteId, skip = Math.Max(startRow - 1, 0), take = Math.Max(endRow - startRow + 1, 0) },
                r =>
                {
                    // The window count is worked out before OFFSET and LIMIT, so every row carries
                    // the count of all of the site's topics. count returns bigint, so the value is
                    // read as long and then narrowed to int.
                    topics.TotalCount = (int)r.Get<long>("total_count");
                    return ReadTopic(r);
                }));
            return topics;
        }

        /// <summary>
        /// The topic, or null.
        /// </summary>
        public ForumTopic GetForumTopic(int forumTopicId)
        {
            // The lookup is by id alone, so any site's topic can be returned.
            return DataAccess.QuerySingle(TopicColumns + " FROM forum_topic t WHERE t.forum_topic_id = @forumTopicId", new { forumTopicId }, ReadTopic);
        }

        /// <summary>
        /// Adds (Id 0) or updates the topic, and its fixed URL when one is given.
        /// </summary>
        public void SaveForumTopic(ForumTopic forumTopic, string fixedUrl)
        {
            // The INSERT and the UPDATE share these arguments. The INSERT ignores id, and the
            // UPDATE ignores siteId, so saving never moves a topic to another site.
            object args = new { id = forumTopic.Id, siteId = forumTopic.SiteId, title = forumTopic.Title, description = forumTopic.Description, sortOrder = forumTopic.SortOrder, enabled = forumTopic.Enabled };
            // If anything throws before Complete, disposing the scope rolls back both the topic
            // write and the fixed URL write.
            using (TransactionScope scope = new TransactionScope())
            {
                if (forumTopic.Id == 0)
                {
                    // The id from RETURNING is written back to the entity before SaveFixedUrl
                    // runs, so a new topic's fixed URL points at its real id.
                    forumTopic.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO forum_topic (site_id, title, description, sort_order, enabled) VALUES (@siteId, @title, @description, @sortOrder, @enabled) RETURNING forum_topic_id",
                        args);
                }
                else
                {
                    DataAccess.Execute(
                        "UPDATE forum_topic SET title = @title, description = @description, sort_order = @sortOrder, enabled = @enabled WHERE forum_topic_id = @id", args);
                }

                // The content id is needed here, so this step must follow the insert.
                SaveFixedUrl(forumTopic.SiteId, ContentType.ForumTopic, forumTopic.Id, fixedUrl);
                scope.Complete();
            }
        }

        /// <summary>
        /// Moves the topic one place up or down among the site's topics: it changes places with its neighbour.
        /// </summary>
        public void ChangeOrderOfForumTopic(int forumTopicId, bool moveUp, int siteId)
        {
            ForumTopicCollection topics = GetForumTopics(siteId);
            int index = topics.FindIndex(t => t.Id == forumTopicId);
            // Moving up swaps with the previous list entry, and moving down swaps with the next
            // one.
            int neighbour = moveUp ? index - 1 : index + 1;
            // An unknown topic (index -1), moving the first topic up, or moving the last topic
            // down returns with nothing written.
            if (index < 0 || neighbour < 0 || neighbour >= topics.Count)
            {
                return;
            }

            using (TransactionScope scope = new TransactionScope())
            {
                // Places by position, so that topics of equal sort orders move too.
                for (int i = 0; i < topics.Count; i++)
                {
                    // Every topic is given its position, with the two chosen positions swapped.
                    // For example, with topics A, B, C and B moved up (index 1, neighbour 0), the
                    // loop writes A=2, B=1, C=3. All of the site's topics are renumbered 1..n, so
                    // any earlier gaps or duplicate sort orders disappear.
                    int position = i == index ? neighbour : (i == neighbour ? index : i);
                    // One UPDATE is run per topic, all inside the scope.
                    DataAccess.Execute("UPDATE forum_topic SET sort_order = @sortOrder WHERE forum_topic_id = @id", new { sortOrder = position + 1, id = topics[i].Id });
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Deletes the topic with its threads and their posts.
        /// </summary>
        public void DeleteThreads(int forumTopicId)
        {
            // Children are deleted before parents: posts first, then the threads' fixed URLs
            // (found through forum_thread, so this must come before the threads are deleted), then
            // the threads, the topic's fixed URL and finally the topic. The statements run as one
            // batch through a single Execute.
            DataAccess.Execute(
                "DELETE FROM forum_thread_post WHERE forum_thread_id IN (SELECT forum_thread_id FROM forum_thread WHERE forum_topic_id = @forumTopicId); " +
                "DELETE FROM fixed_url WHERE content_type_id = @threadType AND content_id IN (SELECT forum_thread_id FROM forum_thread WHERE forum_topic_id = @forumTopicId); " +
                "DELETE FROM forum_thread WHERE forum_topic_id = @forumTopicId; " +
                "DELETE FROM fixed_url WHERE content_type_id = @topicType AND content_id = @forumTopicId; " +
                "DELETE FROM forum_topic WHERE forum_topic_id = @forumTopicId",
                new { forumTopicId, threadType = (int)ContentType.ForumThread, topicType = (int)ContentType.ForumTopic });
        }

        #endregion

        #region Threads

        /// <summary>
        /// The topic's threads, newest first, from row startRow to row endRow (from 1), with the count of all.
        /// </summary>
        public ForumThreadCollection GetForumThreadsWithPaging(int forumTopicId, int startRow, int endRow)
        {
            // QueryThreads adds the columns, the newest-first order and the paging. This caller
            // only adds the topic filter and the skip and take values.
            return QueryThreads("WHERE th.forum_topic_id = @forumTopicId", new { forumTopicId, skip = Math.Max(startRow - 1, 0), take = Math.Max(endRow - startRow + 1, 0) });
        }

        /// <summary>
        /// The site's threads, newest first, from row startRow to row endRow (from 1), with the count of all, of the topic when given,
        /// found as searchType says: 1 the most recent, 2 the thread of threadId, 4 those made between fromDate and toDate.
        /// </summary>
        public ForumThreadCollection GetForumThreads(int searchType, int? forumTopicId, int? threadId, DateTime? fromDate, DateTime? toDate, int startRow, int endRow, int siteId)
        {
            // The text begins with a JOIN, which QueryThreads places right after "FROM
            // forum_thread th". The ::integer cast gives a null topicId a type, so a null topic
            // means any topic of the site. Any searchType other than 2 or 4 adds no further
            // filter, so only the site and topic limit the rows. toDate is exclusive.
            return QueryThreads(
                "JOIN forum_topic t ON t.forum_topic_id = th.forum_topic_id WHERE t.site_id = @siteId AND (@topicId::integer IS NULL OR th.forum_topic_id = @topicId) " +
                "AND (@searchType <> 2 OR th.forum_thread_id = @threadId) AND (@searchType <> 4 OR (th.created >= @fromDate AND th.created < @toDate))",
                new
                {
                    siteId,
                    topicId = forumTopicId,
                    searchType,
                    threadId,
                    fromDate,
                    toDate,
                    skip = Math.Max(startRow - 1, 0),
                    take = Math.Max(endRow - startRow + 1, 0)
                });
        }

        /// <summary>
        /// The thread, or null.
        /// </summary>
        public ForumThread GetForumThread(int forumThreadId)
        {
            // The lookup is by id alone, with no site check.
            return DataAccess.QuerySingle(ThreadColumns + " FROM forum_thread th WHERE th.forum_thread_id = @forumThreadId", new { forumThreadId }, ReadThread);
        }

        /// <summary>
        /// Adds (Id 0) or updates the thread, leaving its posts as they are, and its fixed URL when one is given.
        /// </summary>
        public void SaveForumThreadWithoutUpdatingPosts(ForumThread forumThread, string fixedUrl)
        {
            // The UPDATE sets neither user_id nor is_public_user, so a saved thread keeps its
            // author. It can, however, move the thread to another topic.
            object args = new
            {
                id = forumThread.Id,
                topicId = forumThread.TopicId,
                title = forumThread.Title,
                userId = forumThread.UserId,
                isPublicUser = forumThread.IsPublicUser,
                status = forumThread.Status,
                enabled = forumThread.Enabled
            };
            using (TransactionScope scope = new TransactionScope())
            {
                // Id 0 means a new thread. The returned id is written back before the fixed URL is
                // saved.
                if (forumThread.Id == 0)
                {
                    forumThread.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO forum_thread (forum_topic_id, title, user_id, is_public_user, status, enabled) VALUES (@topicId, @title, @userId, @isPublicUser, @status, @enabled) " +
                        "RETURNING forum_thread_id",
                        args);
                }
                else
                {
                    DataAccess.Execute(
                        "UPDATE forum_thread SET forum_topic_id = @topicId, title = @title, status = @status, enabled = @enabled WHERE forum_thread_id = @id", args);
                }

                // A thread has no site column, so its site is read from its topic by reusing args'
                // topicId. If no such topic row exists, the unboxing cast throws and the scope
                // rolls back.
                int siteId = (int)DataAccess.ExecuteScalar("SELECT site_id FROM forum_topic WHERE forum_topic_id = @topicId", args);
                SaveFixedUrl(siteId, ContentType.ForumThread, forumThread.Id, fixedUrl);
                scope.Complete();
            }
        }

        /// <summary>
        /// Marks whether the thread changed since the search index took it.
        /// </summary>
        public void UpdateForumThreadSearchContentModified(int forumThreadId, bool searchContentModified)
        {
            // Only this flag is written; every other thread column stays as it is.
            DataAccess.Execute("UPDATE forum_thread SET search_content_modified = @searchContentModified WHERE forum_thread_id = @forumThreadId", new { forumThreadId, searchContentModified });
        }

        /// <summary>
        /// Deletes the thread's posts, then its fixed URL, then the thread itself, in one batch, so
        /// nothing is left pointing at the removed thread.
        /// </summary>
        public void DeleteThreadAndPosts(int forumThreadId)
        {
            DataAccess.Execute(
                "DELETE FROM forum_thread_post WHERE forum_thread_id = @forumThreadId; " +
                "DELETE FROM fixed_url WHERE content_type_id = @threadType AND content_id = @forumThreadId; " +
                "DELETE FROM forum_thread WHERE forum_thread_id = @forumThreadId",
                new { forumThreadId, threadType = (int)ContentType.ForumThread });
        }

        #endregion

        #region Posts

        /// <summary>
        /// The site's posts, newest first, from row startRow to row endRow (from 1), with the count of all, of the topic when given,
        /// found as searchType says: 1 the most recent, 2 those of the thread threadId, 3 the post postId, 4 those made between
        /// fromDate and toDate.
        /// </summary>
        public ForumThreadPostCollection GetThreadPosts(int searchType, int? forumTopicId, int? threadId, int? postId, DateTime? fromDate, DateTime? toDate,
            int startRow, int endRow, int siteId)
        {
            // TotalCount starts at 0 and stays 0 when the page holds no rows.
            ForumThreadPostCollection posts = new ForumThreadPostCollection { TotalCount = 0 };
            // Posts reach the site through their thread's topic. searchType 2 limits the posts to
            // one thread, 3 to one post id, and 4 to a creation range with toDate excluded. Any
            // other value adds no filter. Posts are ordered newest first, with the post id
            // breaking ties so the paging is stable.
            posts.AddRange(DataAccess.Query(
                PostColumns + ", COUNT(*) OVER () AS total_count FROM forum_thread_post p JOIN forum_thread th ON th.forum_thread_id = p.forum_thread_id " +
                "JOIN forum_topic t ON t.forum_topic_id = th.forum_topic_id WHERE t.site_id = @siteId AND (@topicId::integer IS NULL OR th.forum_topic_id = @topicId) " +
                "AND (@searchType <> 2 OR p.forum_thread_id = @threadId) AND (@searchType <> 3 OR p.forum_thread_post_id = @postId) " +
                "AND (@searchType <> 4 OR (p.created >= @fromDate AND p.created < @toDate)) " +
                "ORDER BY p.created DESC, p.forum_thread_post_id DESC OFFSET @skip LIMIT @take",
                new
                {
                    siteId,
                    topicId = forumTopicId,
                    searchType,
                    threadId,
                    postId,
                    fromDate,
                    toDate,
                    skip = Math.Max(startRow - 1, 0),
                    take = Math.Max(endRow - startRow + 1, 0)
                },
                r =>
                {
                    // Each row carries the count of all matching posts, worked out before paging.
                    posts.TotalCount = (int)r.Get<long>("total_count");
                    return ReadPost(r);
                }));
            return posts;
        }

        /// <summary>
        /// The post, or null.
        /// </summary>
        public ForumThreadPost GetForumThreadPost(int forumThreadPostId)
        {
            // The lookup is by id alone, without joining the thread or topic.
            return DataAccess.QuerySingle(PostColumns + " FROM forum_thread_post p WHERE p.forum_thread_post_id = @forumThreadPostId", new { forumThreadPostId }, ReadPost);
        }

        /// <summary>
        /// Adds (Id 0) or updates the post.
        /// </summary>
        public void SaveForumThreadPost(ForumThreadPost post)
        {
            // The UPDATE leaves user_id and is_public_user as they are. It can move the post to
            // another thread through forum_thread_id.
            object args = new
            {
                id = post.Id,
                threadId = post.ForumThreadId,
                subject = post.Subject,
                text = post.Post,
                adminNote = post.AdminNote,
                userId = post.UserId,
                isPublicUser = post.IsPublicUser,
                status = post.Status,
                enabled = post.Enabled
            };
            // Unlike topics and threads, posts have no fixed URL, so the write needs no
            // transaction scope.
            if (post.Id == 0)
            {
                post.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO forum_thread_post (forum_thread_id, subject, post, admin_note, user_id, is_public_user, status, enabled) " +
                    "VALUES (@threadId, @subject, @text, @adminNote, @userId, @isPublicUser, @status, @enabled) RETURNING forum_thread_post_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE forum_thread_post SET forum_thread_id = @threadId, subject = @subject, post = @text, admin_note = @adminNote, status = @status, enabled = @enabled " +
                    "WHERE forum_thread_post_id = @id",
                    args);
            }
        }

        public void DeleteForumThreadPost(int forumThreadPostId)
        {
            // Removes only the post row; the thread and its other posts remain.
            DataAccess.Execute("DELETE FROM forum_thread_post WHERE forum_thread_post_id = @forumThreadPostId", new { forumThreadPostId });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gives the content item the fixed URL, when one is given.
        /// </summary>
        private static void SaveFixedUrl(int siteId, ContentType contentType, int contentId, string url)
        {
            // A null or empty URL leaves any existing fixed URL as it is. A whitespace-only URL
            // passes this check and is saved trimmed to an empty string.
            if (!string.IsNullOrEmpty(url))
            {
                // The content's existing fixed URL is reused so that its id is kept and the save
                // updates it. Otherwise a new enabled one is built for the site.
                FixedUrl fixedUrl = ServiceFactory.CreateService<SiteService>().GetFixedUrl(contentType, contentId)
                    ?? new FixedUrl { SiteId = siteId, ContentType = contentType, ContentId = contentId, Enabled = true };
                fixedUrl.Url = url.Trim();
                // Both services are obtained from ServiceFactory on each call.
                ServiceFactory.CreateService<FixedUrlService>().SaveFixedUrl(fixedUrl);
            }
        }

        /// <summary>
        /// The where text goes straight after "FROM forum_thread th", so it may start with a JOIN.
        /// args must supply skip and take, because the ORDER BY and paging appended here use them.
        /// </summary>
        private static ForumThreadCollection QueryThreads(string where, object args)
        {
            // TotalCount stays 0 when the query returns no rows.
            ForumThreadCollection threads = new ForumThreadCollection { TotalCount = 0 };
            threads.AddRange(DataAccess.Query(
                ThreadColumns + ", COUNT(*) OVER () AS total_count FROM forum_thread th " + where + " ORDER BY th.created DESC, th.forum_thread_id DESC OFFSET @skip LIMIT @take",
                args,
                r =>
                {
                    // The window count covers every matching thread, not just the page, and is
                    // read as long because count returns bigint.
                    threads.TotalCount = (int)r.Get<long>("total_count");
                    return ReadThread(r);
                }));
            return threads;
        }

        /// <summary>
        /// ReadTopic needs exactly the columns that TopicColumns selects.
        /// </summary>
        private static ForumTopic ReadTopic(IDataRecord record)
        {
            return new ForumTopic
            {
                Id = record.Get<int>("forum_topic_id"),
                SiteId = record.Get<int>("site_id"),
                Title = record.Get<string>("title"),
                Description = record.Get<string>("description"),
                SortOrder = record.Get<int>("sort_order"),
                Enabled = record.Get<bool>("enabled"),
                Created = record.Get<DateTime>("created")
            };
        }

        /// <summary>
        /// user_id is read as nullable, so a thread can have no user id.
        /// </summary>
        private static ForumThread ReadThread(IDataRecord record)
        {
            return new ForumThread
            {
                Id = record.Get<int>("forum_thread_id"),
                TopicId = record.Get<int>("forum_topic_id"),
                Title = record.Get<string>("title"),
                UserId = record.Get<int?>("user_id"),
                IsPublicUser = record.Get<bool>("is_public_user"),
                Status = record.Get<int>("status"),
                Enabled = record.Get<bool>("enabled"),
                SearchContentModified = record.Get<bool>("search_content_modified"),
                Created = record.Get<DateTime>("created")
            };
        }

        /// <summary>
        /// ReadPost needs exactly the columns that PostColumns selects, including admin_note.
        /// </summary>
        private static ForumThreadPost ReadPost(IDataRecord record)
        {
            return new ForumThreadPost
            {
                Id = record.Get<int>("forum_thread_post_id"),
                ForumThreadId = record.Get<int>("forum_thread_id"),
                Subject = record.Get<string>("subject"),
                Post = record.Get<string>("post"),
                AdminNote = record.Get<string>("admin_note"),
                UserId = record.Get<int?>("user_id"),
                IsPublicUser = record.Get<bool>("is_public_user"),
                Status = record.Get<int>("status"),
                Enabled = record.Get<bool>("enabled"),
                Created = record.Get<DateTime>("created")
            };
        }

        #endregion

        #region Lists of ids

        /// <summary>
        /// The topics of the comma-separated ids, in the order of the ids.
        /// </summary>
        public ForumTopicCollection GetForumTopics(string forumTopicIds)
        {
            ForumTopicCollection topics = new ForumTopicCollection();
            // The database splits the comma-separated text and casts the parts to integer[].
            // array_position then sorts the rows by each id's place in that list, so "7,3,9" comes
            // back as 7, 3, 9. Ids with no row are skipped, and a part that is not a number makes
            // the cast fail in the database.
            topics.AddRange(DataAccess.Query(
                TopicColumns + " FROM forum_topic t WHERE t.forum_topic_id = ANY (string_to_array(@ids, ',')::integer[]) " +
                "ORDER BY array_position(string_to_array(@ids, ',')::integer[], t.forum_topic_id)",
                new { ids = forumTopicIds },
                ReadTopic));
            return topics;
        }

        /// <summary>
        /// The threads of the comma-separated ids, in the order of the ids.
        /// </summary>
        public ForumThreadCollection GetForumThreads(string forumThreadIds)
        {
            ForumThreadCollection threads = new ForumThreadCollection();
            // The ids work as in GetForumTopics(string): matched rows come back in the listed
            // order, and unknown ids are skipped.
            threads.AddRange(DataAccess.Query(
                ThreadColumns + " FROM forum_thread th WHERE th.forum_thread_id = ANY (string_to_array(@ids, ',')::integer[]) " +
                "ORDER BY array_position(string_to_array(@ids, ',')::integer[], th.forum_thread_id)",
                new { ids = forumThreadIds },
                ReadThread));
            return threads;
        }

        #endregion

        #region Autocompletes and pickers

        /// <summary>
        /// The site's enabled threads from row startIndex to row endIndex (from 1) ordered by sortColumn ("title", else the date made)
        /// and sortOrder (asc, desc), with the count of all.
        /// </summary>
        public ForumThreadCollection GetEnableForumThreadsBySiteId(int startIndex, int endIndex, string sortColumn, string sortOrder, int siteId)
        {
            // Only fixed SQL fragments are chosen, and the caller's text is never concatenated.
            // "title" in any case sorts by title, and any other value sorts by creation time.
            // "desc" in any case sorts descending, and anything else ascending.
            string orderBy = (string.Equals(sortColumn, "title", StringComparison.OrdinalIgnoreCase) ? "th.title" : "th.created") +
                (string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC");
            ForumThreadCollection threads = new ForumThreadCollection { TotalCount = 0 };
            // Only enabled threads of the site's topics are returned. forum_thread_id breaks ties
            // so the paging is stable.
            threads.AddRange(DataAccess.Query(
                ThreadColumns + ", COUNT(*) OVER () AS total_count FROM forum_thread th JOIN forum_topic t ON t.forum_topic_id = th.forum_topic_id " +
                "WHERE t.site_id = @siteId AND th.enabled ORDER BY " + orderBy + ", th.forum_thread_id OFFSET @skip LIMIT @take",
                new { siteId, skip = Math.Max(startIndex - 1, 0), take = Math.Max(endIndex - startIndex + 1, 0) },
                r =>
                {
                    // Each row carries the count of all enabled threads of the site. TotalCount
                    // stays 0 when the page is empty.
                    threads.TotalCount = (int)r.Get<long>("total_count");
                    return ReadThread(r);
                }));
            return threads;
        }

        /// <summary>
        /// At most pageSize of the site's topics whose titles start with the text (any case), by title.
        /// </summary>
        public ForumTopicCollection GetForumTopicContentResult(int siteId, int pageSize, string text)
        {
            ForumTopicCollection topics = new ForumTopicCollection();
            // A null text becomes empty, which matches every title, so the first pageSize titles
            // come back. The % and _ characters in text act as ILIKE wildcards.
            topics.AddRange(DataAccess.Query(
                TopicColumns + " FROM forum_topic t WHERE t.site_id = @siteId AND t.title ILIKE @text || '%' ORDER BY t.title LIMIT @pageSize",
                new { siteId, pageSize, text = text ?? string.Empty },
                ReadTopic));
            return topics;
        }

        /// <summary>
        /// At most pageSize of the site's threads whose titles start with the text (any case), by title.
        /// </summary>
        public ForumThreadCollection GetForumThreadContentResult(int siteId, int pageSize, string text)
        {
            ForumThreadCollection threads = new ForumThreadCollection();
            // This works the same way for thread titles, reaching the site through each thread's
            // topic.
            threads.AddRange(DataAccess.Query(
                ThreadColumns + " FROM forum_thread th JOIN forum_topic t ON t.forum_topic_id = th.forum_topic_id " +
                "WHERE t.site_id = @siteId AND th.title ILIKE @text || '%' ORDER BY th.title LIMIT @pageSize",
                new { siteId, pageSize, text = text ?? string.Empty },
                ReadThread));
            return threads;
        }

        #endregion
    }
}
