using System;
using System.Text.RegularExpressions;
using Xunit;

namespace EvlaRix.Tests
{
    // J23: vendors, their tabs and dialogs, consolidation.
    public class J23Vendors
    {
        private const int ContactTypePopup = 208;  // (int)EvlaRix.PopupControl.VendorContactType

        [Fact]
        public void VendorWithParametersIsListedAndKeepsAContactAddedThroughTheContactDialogs()
        {
            using (Browser browser = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                int vendorId = AddVendor(browser, "Acme Optics");
                Assert.True(browser.Get("/ModuleAdmin/Vendors/VendorList.aspx").Has("Acme Optics"), browser.Html);

                browser.Get(InfoUrl(vendorId)).PostBack("lbtnContactDetail").InDialog(
                    "/DialogHost.aspx?pconid=" + ContactTypePopup,
                    dialog => dialog.Submit("btnSaveAndContinue", "ddlContactType", "14")
                        .Submit("btnAddLocation").Submit("btnSaveAndContinue")
                        .Submit("btnSaveAndContinue", "txtAddressLine1", "1 Lens Way", "txtCity", "Rochester", "ddlCountry", "1")
                        .Submit("btnAddEmail", "txtEmail", "sales@acme.example").Submit("btnSaveAndContinue")
                        .Submit("btnAddPhoneNumber", "txtPhoneNumber", "555-0100").Submit("btnSaveAndContinue")
                        .Submit("btnSave", "DdlWebsiteTypeList", "9", "txtWebsiteDisplayName", "Acme", "txtWebsite", "http://acme.example/"));
                Assert.True(browser.Has("sales@acme.example"), browser.Html);
                browser.Submit("btnSave");

                browser.Get(InfoUrl(vendorId)).PostBack("lbtnContactDetail");
                Assert.True(browser.Has("General Contact") && browser.Has("1 Lens Way, Rochester") && browser.Has("sales@acme.example")
                    && browser.Has("555-0100") && browser.Has("http://acme.example/") && browser.Has("All Countries"), browser.Html);
            }
        }

        /// <summary>Adds a vendor through VendorInfo: its name on the vendor tab, the parameters tab opened, saved; returns its id.</summary>
        private static int AddVendor(Browser browser, string name)
        {
            browser.Get("/ModuleAdmin/Vendors/VendorList.aspx").Submit("btnAddNew").PostBack("lbtnParameter", "txtName", name).Submit("btnSave");
            Match id = Regex.Match(browser.Url.Query, @"vid=(\d+)");
            Assert.True(id.Success && id.Groups[1].Value != "0", browser.Url + "\n" + browser.Html);
            return int.Parse(id.Groups[1].Value);
        }

        private static string InfoUrl(int vendorId)
        {
            return "/ModuleAdmin/Vendors/VendorInfo.aspx?vid=" + vendorId;
        }
    }
}
