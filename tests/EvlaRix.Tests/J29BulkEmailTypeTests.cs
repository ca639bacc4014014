/*
 * Tests bulk e-mail types. A type is created through its dialog, and a subscription field and
 * three public users are inserted straight into the database. The field is attached to the type,
 * and the type's subscribed-user count is checked before and after one user unsubscribes and
 * another changes e-mail address.
 */
using System;
using System.Linq;
using Xunit;

namespace EvlaRix.Tests
{
    // J29: bulk e-mail types, their user fields and subscribed users, the subscribers (~/ModuleAdmin/BulkEmail/).
    public class J29BulkEmailTypeTests
    {
        private const int BulkEmailType = 73;         // (int)EvlaRix.PopupControl.BulkEmailType
        private const int BulkEmailTypeField = 74;    // (int)EvlaRix.PopupControl.BulkEmailTypeField
        private const int BulkEmailUsers = 75;        // (int)EvlaRix.PopupControl.BulkEmailUsers
        private const int EditPublicUserEmail = 122;  // (int)EvlaRix.PopupControl.EditPublicUserEmail

        /// <summary>
        /// Hex of UTC ticks, which makes the type name, field name and e-mail addresses unique to
        /// this run.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminAddsATypeWithAUserFieldAndSeesItsSubscribers()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/DialogHost.aspx?pconid=" + BulkEmailType).Submit("btnSave", "txtName", "Newsletter " + Run, "txtEmailsPerUser", "2");
                admin.Get("/ModuleAdmin/BulkEmail/BulkEmailTypeList.aspx");
                Assert.True(admin.Has("Newsletter " + Run) && admin.Has("Wired Minds"), admin.Html);
                string typeId = Site.Sql("SELECT bulk_email_type_id FROM bulk_email_type WHERE bulk_email_type_name = 'Newsletter " + Run + "'");

                // The registration form's field that subscribes to the type, and three public users of the public site who filled it
                // in (one of them has opted out of e-mail), with their profiles: they register on the public site, not here.
                string fieldId = Site.Sql("INSERT INTO field (site_id, field_name, field_type_id, field_content_type_id) VALUES (1, 'Subscribe " + Run + "', 1, 12) RETURNING field_id");
                // All three users answer yes to the field, but only cid is opted out, which is why
                // the count below is 2 rather than 3.
                foreach (string user in new[] { "ann", "bob", "cid" })
                {
                    // The e-mail address is the user's name plus Run, which lets the assertions
                    // match each user without the domain.
                    string userId = Site.Sql("INSERT INTO public_user (site_id, email, email_opt_out) VALUES (1, '" + user + Run + "@example.com', " + (user == "cid" ? "TRUE" : "FALSE") + ") RETURNING public_user_id");
                    Site.Sql("INSERT INTO public_user_profile (public_user_id, first_name, last_name) VALUES (" + userId + ", '" + user + "', 'Doe')");
                    Site.Sql("INSERT INTO public_user_field (public_user_id, field_id, field_value) VALUES (" + userId + ", " + fieldId + ", 'yes')");
                }

                // Attaching the field is what makes its yes-answering users count as the type's
                // subscribers.
                admin.Get("/DialogHost.aspx?pconid=" + BulkEmailTypeField + "&bemtid=" + typeId).Submit("btnAddField", "ddlFields", fieldId);
                Assert.True(admin.Has("Subscribe " + Run), admin.Html);

                admin.Get("/DialogHost.aspx?pconid=" + BulkEmailUsers + "&bemtid=" + typeId);
                // The expected count is 2: ann and bob, with cid left out because of the opt-out.
                Assert.True(admin.Has("No of subscribed users: 2") && admin.Has("ann" + Run) && admin.Has("bob" + Run) && !admin.Has("cid" + Run), admin.Html);

                // Subscribers: Ann unsubscribes and leaves the type's users; Bob's e-mail changes.
                admin.Get("/ModuleAdmin/BulkEmail/SubscriberList.aspx").Submit("btnApply", "txtEmail", "ann" + Run);
                Assert.True(admin.Has("ann" + Run) && !admin.Has("bob" + Run), admin.Html);
                admin.PostBack("lbtnSubscription");
                Assert.True(admin.Has("Unsubscribed"), admin.Html);
                string bobId = Site.Sql("SELECT public_user_id FROM public_user WHERE email = 'bob" + Run + "@example.com'");
                // Bob's address is changed through the public-user dialog. The type's users must
                // then list the new address.
                admin.Get("/DialogHost.aspx?pconid=" + EditPublicUserEmail + "&puid=" + bobId).Submit("btnSave", "txtEmail", "robert" + Run + "@example.com");
                admin.Get("/DialogHost.aspx?pconid=" + BulkEmailUsers + "&bemtid=" + typeId);
                // Ann has unsubscribed, so only robert remains and the count drops to 1.
                Assert.True(admin.Has("No of subscribed users: 1") && admin.Has("robert" + Run) && !admin.Has("ann" + Run), admin.Html);
            }
        }
    }
}
