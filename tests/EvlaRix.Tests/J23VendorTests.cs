/*
 * Each test in this class signs in as the admin and drives the vendor module's ASP.NET pages. It
 * creates its own vendor with AddVendor, which takes the new id from the URL after saving. InfoUrl
 * reopens that vendor's page, where PostBack switches tabs and InDialog works a popup served by
 * DialogHost.aspx and chosen by its pconid. Changes made in a popup are generally kept only after
 * the parent page's own Submit("btnSave") that follows. Assertions read page or dialog HTML, or
 * database rows through Site.Sql, and pass the HTML as the failure message.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J23: vendors, their tabs and dialogs, consolidation.
    public class J23Vendors
    {
        /// <summary>
        /// These values go into DialogHost.aspx's pconid query parameter to choose which popup it
        /// renders, so each one must equal the PopupControl member named beside it, or the dialog
        /// steps post to the wrong control.
        /// </summary>
        private const int ContactTypePopup = 208;        // (int)EvlaRix.PopupControl.VendorContactType
        private const int EnableDisablePopup = 126;      // EnableDisableVendor
        private const int SettingsTemplatePopup = 22;    // AddEditVendorSettingsTemplate
        private const int TemplateLocationsPopup = 216;  // VendorSettingsTemplateLocations
        private const int TopTenContentPopup = 218;      // VendorTopTenContent

        [Fact]
        public void VendorWithParametersIsListedAndKeepsAContactAddedThroughTheContactDialogs()
        {
            // Each test signs in its own browser session, and the using block disposes it when the
            // test ends.
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int vendorId = AddVendor(browser, "Acme Optics");
                // The list search uses only the first word of the name, so this also checks that a
                // partial match finds the vendor.
                Assert.True(browser.Get("/ModuleAdmin/Vendors/VendorList.aspx").Submit("btnSearchVendors", "txtSearchVendors", "Acme").Has("Acme Optics"), browser.Html);

                // Each Submit posts one step of the contact wizard in page order: the type, the
                // location list with Add Location, then the address, e-mail, phone and website. If
                // the chain and the wizard's steps get out of order, buttons are posted that are
                // not on the current page.
                browser.Get(InfoUrl(vendorId)).PostBack("lbtnContactDetail").InDialog(
                    "/DialogHost.aspx?pconid=" + ContactTypePopup,
                    dialog => dialog.Submit("btnSaveAndContinue", "ddlContactType", "14")
                        .Submit("btnAddLocation").Submit("btnSaveAndContinue")
                        .Submit("btnSaveAndContinue", "txtAddressLine1", "1 Lens Way", "txtCity", "Rochester", "ddlCountry", "1")
                        .Submit("btnAddEmail", "txtEmail", "sales@acme.example").Submit("btnSaveAndContinue")
                        .Submit("btnAddPhoneNumber", "txtPhoneNumber", "555-0100").Submit("btnSaveAndContinue")
                        .Submit("btnSave", "DdlWebsiteTypeList", "9", "txtWebsiteDisplayName", "Acme", "txtWebsite", "http://acme.example/"));
                // The final dialog save answers with script that resubmits the parent form, and
                // the parent page already lists the new e-mail before it is saved.
                Assert.True(browser.DialogHtml.Contains("parentForm.submit()") && browser.Has("sales@acme.example"), browser.DialogHtml + browser.Html);
                // Without this save on the vendor page, the contact entered in the dialog is not
                // expected to be kept.
                browser.Submit("btnSave");

                browser.Get(InfoUrl(vendorId)).PostBack("lbtnContactDetail");
                Assert.True(browser.Has("General Contact") && browser.Has("1 Lens Way, Rochester") && browser.Has("sales@acme.example")
                    && browser.Has("555-0100") && browser.Has("http://acme.example/") && browser.Has("All Countries"), browser.Html);
            }
        }

        [Fact]
        public void DisabledVendorIsListedDisabled()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int vendorId = AddVendor(browser, "Dim Lamps");
                // This InDialog overload opens the enable/disable popup, sets
                // rblEnableDisableVendor to 0 and submits btnSave in one step.
                browser.Get(InfoUrl(vendorId)).InDialog("/DialogHost.aspx?pconid=" + EnableDisablePopup, "btnSave", "rblEnableDisableVendor", "0");
                Assert.True(browser.DialogHtml.Contains("Disable vendor only"), browser.DialogHtml);
                browser.Submit("btnSave");

                // The tempered pattern (?:(?!</tr>).)* lets "Disabled" match only inside the row
                // whose cell holds the id, for example "<td>57</td>" with vid 57. Newlines are
                // replaced first because "." does not match them without Singleline.
                Assert.Matches("<td>" + vendorId + "</td>(?:(?!</tr>).)*Disabled", browser.Get("/ModuleAdmin/Vendors/VendorList.aspx").Submit("btnSearchVendors", "txtSearchVendorId", vendorId.ToString()).Html.Replace("\n", " "));
            }
        }

        [Fact]
        public void AddVendorsStatusLinkSetsTheNewVendorsStatus()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // With vid=0 the vendor has not been saved yet, so the status is chosen in the
                // popup before any vendor row exists.
                browser.Get("/ModuleAdmin/Vendors/AddVendor.aspx?vid=0").InDialog("/DialogHost.aspx?pconid=" + EnableDisablePopup + "&vid=0&vendored=False", "btnSave", "rblEnableDisableVendor", "0");
                // After the choice, the dialog shows the "Enable vendor only" text and the parent
                // page's status link reads Disable.
                Assert.True(browser.DialogHtml.Contains("Enable vendor only") && browser.Has(">Disable</a>"), browser.DialogHtml + browser.Html);
                browser.Submit("btnSave", "txtName", "Lit Lamps");
                // Site.Sql returns text, and "t" is PostgreSQL's text form of a true boolean, so
                // the vendor created by this save is stored enabled.
                Assert.Equal("t", Site.Sql("SELECT enabled FROM vendor WHERE vendor_name = 'Lit Lamps'"));
            }
        }

        [Fact]
        public void ConsolidationAddsTheSourceAsAChildOfTheTarget()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int parent = AddVendor(browser, "Parent Optics");
                int child = AddVendor(browser, "Child Lenses");
                // Each id box posts back as it is filled, child as source and parent as target,
                // before btnAddAsChild performs the consolidation.
                browser.Get("/ModuleAdmin/Vendors/VendorConsolidation.aspx").PostBack("txtSourceVendor", "txtSourceVendor", child.ToString())
                    .PostBack("txtTargetVendor", "txtTargetVendor", parent.ToString()).Submit("btnAddAsChild");
                Assert.True(browser.Has("have been added to the Target Parent Vendor"), browser.Html);

                browser.Get(InfoUrl(parent)).PostBack("lbtnChildVendors");
                Assert.True(browser.Has("Child Lenses"), browser.Html);
                browser.Get("/ModuleAdmin/Vendors/VendorList.aspx").PostBack("ddlFilterBy", "ddlFilterBy", "Child");
                // Under the Child filter, the parent is expected only as "name (id)" next to its
                // child, never as its own plain name cell.
                Assert.True(browser.Has("Child Lenses") && browser.Has("Parent Optics (" + parent + ")") && !browser.Has(">Parent Optics<"), browser.Html);
            }
        }

        [Fact]
        public void SettingsTemplateIsSavedOnceItHasALocation()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int vendorId = AddVendor(browser, "Template Optics");
                // With cid=0 the dialog makes a new template with a name and sort order, and the
                // vendor page's save that follows is what stores it.
                browser.Get(InfoUrl(vendorId)).PostBack("lbtnSettingsTemplate")
                    .InDialog("/DialogHost.aspx?pconid=" + SettingsTemplatePopup + "&cid=0", "btnSave", "txtSettingsTemplateName", "Europe", "txtSortOrder", "1");
                browser.Submit("btnSave");
                // The first save is refused because the template still has no location.
                Assert.True(browser.Has("Please set locations in all vendor settings templates."), browser.Html);

                // The locations dialog is opened with cid=-1 while the template has no saved id
                // yet. A country location is added and saved there, and it is attached to the
                // template when the vendor page is saved again.
                browser.InDialog("/DialogHost.aspx?pconid=" + TemplateLocationsPopup + "&cid=-1", dialog => dialog
                    .Submit("btnAddLocation", "locationType", "rdbCountry", "ddlCountry", "4").Submit("btnSave"));
                browser.Submit("btnSave");
                // The save now succeeds, and the browser is on VendorInfo.aspx with the success
                // text.
                Assert.True(browser.At("/VendorInfo.aspx") && browser.Has("saved successfully"), browser.Html);

                browser.Get(InfoUrl(vendorId)).PostBack("lbtnSettingsTemplate");
                // The template's real id is read from its grid label, so that the location can be
                // checked against the stored template and not the unsaved one.
                string templateId = Regex.Match(browser.Html, @"lblSettingsTemplateId_\d+"">(\d+)<").Groups[1].Value;
                Assert.True(browser.Has("Europe") && templateId.Length > 0, browser.Html);
                Assert.True(browser.Get("/DialogHost.aspx?pconid=" + TemplateLocationsPopup + "&cid=" + templateId).Has("Germany"), browser.Html);
            }
        }

        [Fact]
        public void ReportsTabListsTheVendorsOwnCampaignsAndThoseThatCarryItsProducts()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int vendorId = AddVendor(browser, "Report Optics");
                // The seeded rows carry the vendor id in their names so that reruns against the
                // same database don't collide. The campaign type is vendor-specific, tied to a
                // bulk e-mail type, and gets the e-mail template as its default HTML template.
                string template = Site.Sql("INSERT INTO email_template (site_id, template_name) VALUES (1, 'Vendor mail " + vendorId + "') RETURNING email_template_id");
                string bulkType = Site.Sql("INSERT INTO bulk_email_type (site_id, bulk_email_type_name) VALUES (1, 'Vendors " + vendorId + "') RETURNING bulk_email_type_id");
                string type = Site.Sql("INSERT INTO campaign_type (site_id, bulk_email_type_id, campaign_type_name, from_name, email_subject, vendor_specific) VALUES (1, " + bulkType + ", 'Spotlight " + vendorId + "', 'Editor', 'News', TRUE) RETURNING campaign_type_id");
                Site.Sql("INSERT INTO campaign_type_email_template (campaign_type_id, email_template_id, default_html_template) VALUES (" + type + ", " + template + ", TRUE)");

                // The tab's Add Campaign makes the vendor's own campaign; another campaign carries the vendor's product.
                browser.Get(InfoUrl(vendorId)).PostBack("lbtnReports").InDialog("/DialogHost.aspx?pconid=4&dshvid=" + vendorId, dialog => dialog
                    .PostBack("ddlCampaignTypes", "ddlCampaignTypes", type).Submit("btnSaveAndContinue", "txtName", "Own " + vendorId, "txtCampaignScheduledDate", "01/15/2030 10:00"));
                string own = Site.Sql("SELECT campaign_id FROM campaign WHERE campaign_name = 'Own " + vendorId + "'");
                // The new campaign's own dialog names the vendor, which shows that the campaign
                // was linked to it.
                Assert.True(browser.Get("/DialogHost.aspx?pconid=4&cmpid=" + own).Has("Report Optics"), browser.Html);
                string product = Site.Sql("INSERT INTO product (site_id, product_name) VALUES (1, 'Lens " + vendorId + "') RETURNING product_id");
                Site.Sql("INSERT INTO product_vendor (product_id, vendor_id) VALUES (" + product + ", " + vendorId + ")");
                // The second campaign is inserted directly and tied to the vendor only through a
                // product in its content, so it should appear under content-associated campaigns
                // and not vendor-specific ones.
                string carrying = Site.Sql("INSERT INTO campaign (site_id, campaign_type_id, campaign_name, campaign_status_id, html_template_id) VALUES (1, " + type + ", 'Carrying " + vendorId + "', 1, " + template + ") RETURNING campaign_id");
                Site.Sql("INSERT INTO campaign_content_data (campaign_id, content_type_id, content_id) VALUES (" + carrying + ", 1, " + product + ")");

                browser.Get(InfoUrl(vendorId)).PostBack("lbtnReports");
                // The combined tab counts both campaigns, and the carrying campaign is shown
                // through its product name.
                Assert.True(browser.Has("All Vendor Related Campaigns : 2 of 2") && browser.Has("Own " + vendorId) && browser.Has("Lens " + vendorId), browser.Html);
                browser.PostBack("lbtnVendorSpecificCampaigns");
                Assert.True(browser.Has("Vendor Specific Campaigns : 1 of 1") && browser.Has("Own " + vendorId) && !browser.Has("Carrying " + vendorId), browser.Html);
                browser.PostBack("lbtnContentAssociatedCampaigns");
                Assert.True(browser.Has("Content Associated Campaigns : 1 of 1") && browser.Has("Carrying " + vendorId) && browser.Has("Lens " + vendorId), browser.Html);
                // Only the own campaign's scheduled day lies in this filter range, so the count
                // drops from 2 to 1 and the carrying campaign is filtered out.
                browser.Submit("btnfilter", "txtStartDate", "01/01/2030", "txtEndDate", "01/15/2030");
                Assert.True(browser.Has("All Vendor Related Campaigns : 1 of 1") && browser.Has("Own " + vendorId) && !browser.Has("Carrying " + vendorId), browser.Html);
            }
        }

        [Fact]
        public void TopContentOfAnotherTypeWithTheSameIdIsAddedBesideTheFirst()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int vendorId = AddVendor(browser, "Top Optics");
                // The top-content dialog for this vendor is opened twice below with the same URL.
                string dialog = "/DialogHost.aspx?pconid=" + TopTenContentPopup + "&vid=" + vendorId;
                browser.Get(InfoUrl(vendorId)).PostBack("lbtnVendorProfileManagement");
                // Both rows use content id 920001 with different content types (1, then 16). The
                // test checks that the second is added as a separate row and does not replace the
                // first.
                browser.InDialog(dialog, "btnSave", "contentTypeddl", "1", "contentIdText", "920001", "sortOrderText", "1");
                browser.InDialog(dialog, "btnSave", "contentTypeddl", "16", "contentIdText", "920001", "sortOrderText", "2");
                // The grid label pattern counts the rows whose shown content id is 920001, and two
                // are expected.
                Assert.Equal(2, Regex.Matches(browser.Html, "vendorTopTenContentId_\\d+\">920001<").Count);

                // Remove takes the row's own item: the article goes, the product stays.
                browser.PostBack("ctl03$removeButtonTopContent");
                // One of the two rows remains after removal, and the "Association test article"
                // text is no longer on the page.
                Assert.True(Regex.Matches(browser.Html, "vendorTopTenContentId_\\d+\">920001<").Count == 1 && !browser.Has("Association test article"), browser.Html);
            }
        }

        [Fact]
        public void ContactKeepsItsFirstWebsiteWhenTheDialogSavesAnother()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int vendorId = AddVendor(browser, "Web Optics");
                // The wizard follows the same steps as in the first test but skips e-mail and
                // phone with bare saves. One website is added with BtnAddWebsite, and a second is
                // filled in on the final btnSave.
                browser.Get(InfoUrl(vendorId)).PostBack("lbtnContactDetail").InDialog(
                    "/DialogHost.aspx?pconid=" + ContactTypePopup,
                    dialog => dialog.Submit("btnSaveAndContinue", "ddlContactType", "14")
                        .Submit("btnAddLocation").Submit("btnSaveAndContinue")
                        .Submit("btnSaveAndContinue", "txtAddressLine1", "2 Lens Way", "txtCity", "Rochester", "ddlCountry", "1")
                        .Submit("btnSaveAndContinue").Submit("btnSaveAndContinue")
                        .Submit("BtnAddWebsite", "DdlWebsiteTypeList", "9", "txtWebsiteDisplayName", "Web", "txtWebsite", "http://web.example/")
                        .Submit("btnSave", "DdlWebsiteTypeList", "9", "txtWebsiteDisplayName", "Shop", "txtWebsite", "http://shop.web.example/"));
                browser.Submit("btnSave");

                browser.Get(InfoUrl(vendorId)).PostBack("lbtnContactDetail");
                // Both the added website and the one typed at final save are expected, so the
                // final save must not overwrite the first.
                Assert.True(browser.Has("http://web.example/") && browser.Has("http://shop.web.example/"), browser.Html);
            }
        }

        /// <summary>Adds a vendor through VendorInfo: its name on the vendor tab, the parameters tab opened, saved; returns its id.</summary>
        private static int AddVendor(Browser browser, string name)
        {
            // Add New opens an empty vendor page. The name is typed while posting back to the
            // parameters tab, and the save then redirects to a URL with the new vid.
            browser.Get("/ModuleAdmin/Vendors/VendorList.aspx").Submit("btnAddNew").PostBack("lbtnParameter", "txtName", name).Submit("btnSave");
            Match id = Regex.Match(browser.Url.Query, @"vid=(\d+)");
            // A missing or zero vid means the save did not create a vendor, and the message shows
            // the URL and page to say why.
            Assert.True(id.Success && id.Groups[1].Value != "0", browser.Url + "\n" + browser.Html);
            return int.Parse(id.Groups[1].Value);
        }

        private static string InfoUrl(int vendorId)
        {
            return "/ModuleAdmin/Vendors/VendorInfo.aspx?vid=" + vendorId;
        }
    }
}
