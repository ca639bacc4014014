/*
 * Tests segments. Dynamic and e-mail list segments are created through their dialogs. A rule is
 * saved and read back by posting JSON to BulkEmailWebService, as the rule editor's script does,
 * and a recipient preview is checked. Pasted addresses must be listed HTML-encoded. A dynamic
 * segment and a list are merged into a new list. Field values and public users are inserted
 * straight into the database so each test controls exactly who should be selected.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J31: segments, their rules (through BulkEmailWebService, as the rule editor's script saves them) and their addresses.
    public class J31SegmentTests
    {
        private const int AddSegment = 43;                          // (int)EvlaRix.PopupControl.AddSegment
        private const int AddSegmentAdditionalEmailAddresses = 44;  // (int)EvlaRix.PopupControl.AddSegmentAdditionalEmailAddresses
        /// <summary>
        /// The constant's name differs from the enum member noted beside it. The value is what
        /// selects the merge dialog below.
        /// </summary>
        private const int MergeSegments = 167;                      // (int)EvlaRix.PopupControl.ReSaveBulkEmailSegment
        /// <summary>
        /// The service method name is appended to this path, and PostJson sends the arguments as a
        /// JSON body.
        /// </summary>
        private const string Service = "/Services/BulkEmailWebService.asmx/";

        /// <summary>
        /// Hex of UTC ticks, shared by all three tests, which keeps segment, field and address
        /// names unique to this run.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminMakesASegmentWithARuleAndOneWithPastedAddresses()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // A dynamic segment; its Rules link opens the rule editor.
                admin.Get("/DialogHost.aspx?pconid=" + AddSegment).Submit("btnSave", "txtName", "Gold " + Run, "ddlSegmentTypes", "1");
                // Filtering by Run alone keeps out segments from other runs.
                admin.Get("/ModuleAdmin/BulkEmail/SegmentList.aspx").Submit("btnApply", "txtSegmentName", Run);
                Assert.True(admin.Has("Gold " + Run) && admin.Has("Dynamic"), admin.Html);
                string segmentId = Site.Sql("SELECT segment_id FROM segment WHERE segment_name = 'Gold " + Run + "'");
                // Only &amp; is decoded, which is enough to turn the link's query string into a
                // requestable URL.
                admin.Get(Regex.Match(admin.Html, "href=\"([^\"]*SegmentRuleEditor.aspx\\?segid=" + segmentId + "[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
                Assert.True(admin.Has("Segment Rule Editor - 'Gold " + Run) && admin.Has("SegmentRuleEditor.js"), admin.Html);

                // Public users of the site who filled in the registration form's field Level (one opted out of e-mail).
                string fieldId = Site.Sql("INSERT INTO field (site_id, field_name, field_type_id, field_content_type_id) VALUES (1, 'Level " + Run + "', 1, 12) RETURNING field_id");
                // Each entry is name:value:opt-out. Ann is gold and opted in, bob is silver, and
                // cid is gold but opted out.
                foreach (string user in new[] { "ann:gold:FALSE", "bob:silver:FALSE", "cid:gold:TRUE" })
                {
                    string[] parts = user.Split(':');
                    // parts[2] is TRUE or FALSE, inserted unquoted as an SQL boolean.
                    string userId = Site.Sql("INSERT INTO public_user (site_id, email, email_opt_out) VALUES (1, '" + parts[0] + Run + "@example.com', " + parts[2] + ") RETURNING public_user_id");
                    Site.Sql("INSERT INTO public_user_field (public_user_id, field_id, field_value) VALUES (" + userId + ", " + fieldId + ", '" + parts[1] + "')");
                }

                // The rule Level equals gold (a Profile field rule), saved and shown again, selects Ann only.
                string rule = "{\"segment\":{\"Id\":" + segmentId + ",\"Name\":\"Gold\",\"TypeId\":1,\"SegmentFields\":[{\"Id\":0,\"FieldId\":" + fieldId +
                    ",\"TypeId\":2,\"Conditions\":[{\"Id\":0,\"OperatorId\":1,\"Value\":\"GOLD\"}]}]}}";
                // The condition value is "GOLD" while the stored values are lowercase, yet ann is
                // expected below, so the comparison is expected to ignore case.
                admin.PostJson(Service + "SaveSegment", rule);
                admin.PostJson(Service + "GetSegment", "{\"segmentId\":" + segmentId + "}");
                Assert.True(admin.Has("\"FieldId\":" + fieldId) && admin.Has("\"Value\":\"GOLD\""), admin.Html);
                // Captures the object inside {"d": ... } at the end of the response, which is the
                // saved segment as the service returns it. That object is sent back unchanged for
                // the preview.
                string saved = Regex.Match(admin.Html, "\\{\"d\":(.*)\\}$").Groups[1].Value;
                // Asks for the first ten recipients with no search text.
                admin.PostJson(Service + "GetCampaignRecipientsPreview", "{\"segment\":" + saved + ",\"startIndex\":1,\"endIndex\":10,\"searchText\":\"\"}");
                // TotalCount 1 leaves only ann: bob fails the rule and cid is opted out.
                Assert.True(admin.Has("ann" + Run) && !admin.Has("bob" + Run) && !admin.Has("cid" + Run) && admin.Has("\"TotalCount\":1"), admin.Html);

                // An e-mail list segment: its Rules link lists the addresses pasted into it.
                admin.Get("/DialogHost.aspx?pconid=" + AddSegment).Submit("btnSave", "txtName", "Pasted " + Run, "ddlSegmentTypes", "2");
                string listId = Site.Sql("SELECT segment_id FROM segment WHERE segment_name = 'Pasted " + Run + "'");
                // The addresses are separated by a comma, CRLF and a space. The list is expected
                // to hold them as two entries, shown with "(2)".
                admin.Get("/DialogHost.aspx?pconid=" + AddSegmentAdditionalEmailAddresses + "&segid=" + listId)
                    .Submit("btnSave", "txtEmailList", "dan" + Run + "@example.com,\r\n eve" + Run + "@example.com");
                admin.Get("/ModuleAdmin/BulkEmail/SegmentList.aspx").Submit("btnApply", "txtSegmentName", "Pasted " + Run);
                // Same link lookup and &amp; decoding as the Rules link above, here for the e-mail
                // list page.
                admin.Get(Regex.Match(admin.Html, "href=\"([^\"]*SegmentAdditionalEmailList.aspx\\?segid=" + listId + "[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
                Assert.True(admin.Has("dan" + Run + "@example.com") && admin.Has("eve" + Run + "@example.com") && admin.Has("(2)"), admin.Html);
            }
        }

        [Fact]
        public void PastedAddressIsListedAsText()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/DialogHost.aspx?pconid=" + AddSegment).Submit("btnSave", "txtName", "Ampersand " + Run, "ddlSegmentTypes", "2");
                string listId = Site.Sql("SELECT segment_id FROM segment WHERE segment_name = 'Ampersand " + Run + "'");
                admin.Get("/DialogHost.aspx?pconid=" + AddSegmentAdditionalEmailAddresses + "&segid=" + listId)
                    .Submit("btnSave", "txtEmailList", "tom&jerry" + Run + "@example.com");
                admin.Get("/ModuleAdmin/BulkEmail/SegmentAdditionalEmailList.aspx?segid=" + listId);
                // The & must appear as &amp; inside the cell text, meaning the address is written
                // out as text, not as markup.
                Assert.True(admin.Has(">tom&amp;jerry" + Run + "@example.com<"), admin.Html);
            }
        }

        [Fact]
        public void MergeSegmentsSavesADynamicSegmentsRecipientsAndAListsAddressesAsANewList()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // A dynamic segment whose rule (the field Tier filled in) selects Fay, and an e-mail list with Gus.
                string fieldId = Site.Sql("INSERT INTO field (site_id, field_name, field_type_id, field_content_type_id) VALUES (1, 'Tier " + Run + "', 1, 12) RETURNING field_id");
                // One statement both inserts the user and, through the CTE's returned id, records
                // fay's Tier value.
                Site.Sql("WITH u AS (INSERT INTO public_user (site_id, email) VALUES (1, 'fay" + Run + "@example.com') RETURNING public_user_id) " +
                    "INSERT INTO public_user_field (public_user_id, field_id, field_value) SELECT public_user_id, " + fieldId + ", 'top' FROM u");
                // Type 1 is the type the list page shows as Dynamic, and type 2 is the
                // pasted-address list.
                string dynamicId = Site.Sql("INSERT INTO segment (site_id, segment_name, segment_type_id) VALUES (1, 'Tier " + Run + "', 1) RETURNING segment_id");
                Site.Sql("INSERT INTO segment_field (segment_id, field_id, segment_field_type_id) VALUES (" + dynamicId + ", " + fieldId + ", 2)");
                string listId = Site.Sql("INSERT INTO segment (site_id, segment_name, segment_type_id) VALUES (1, 'Mix " + Run + "', 2) RETURNING segment_id");
                Site.Sql("INSERT INTO segment_additional_email (segment_id, email) VALUES (" + listId + ", 'gus" + Run + "@example.com')");

                // The type drop-down must be posted first, because choosing type 1 fills
                // segmentDropDownList with segments of that type. Only then can the dynamic
                // segment be picked and added.
                admin.Get("/DialogHost.aspx?pconid=" + MergeSegments).PostBack("segmentTypeDropDownList", "segmentTypeDropDownList", "1").Submit("addSegmentButton", "segmentDropDownList", dynamicId);
                admin.PostBack("segmentTypeDropDownList", "segmentTypeDropDownList", "2").Submit("addSegmentButton", "segmentDropDownList", listId);
                // New segment type 2 saves the merge as an e-mail list, which is why its addresses
                // are looked for in segment_additional_email.
                admin.Submit("btnSave", "segmentName", "Merged " + Run, "newSegmentTypeDropDownList", "2");
                // string_agg sorts by address, so the result has a fixed order: fay before gus.
                Assert.Equal("fay" + Run + "@example.com|gus" + Run + "@example.com", Site.Sql("SELECT string_agg(e.email, '|' ORDER BY e.email) FROM segment s " +
                    "JOIN segment_additional_email e USING (segment_id) WHERE s.segment_name = 'Merged " + Run + "' AND s.segment_type_id = 2"));
            }
        }
    }
}
