/*
 * Walks the advertisement admin pages in one test. It picks a site and inserts a vendor row
 * directly. It creates an ad type through its DialogHost popup and finds the type's id on the slot
 * page. It opens the slot popup for that type and saves a slot for the vendor, then checks that
 * the slot is listed under the type. Last, it deletes the slot with ids read from the database and
 * verifies that its url row is removed too.
 */
using System;
using System.Linq;
using Xunit;

namespace EvlaRix.Tests
{
    // J11: advertisement types and slots (~/Platform/Advertisement/).
    public class J11AdvertisementTests
    {
        private const int AdvertisementSlotPopup = 52;  // (int)EvlaRix.PopupControl.AdvertisementSlotPopup
        private const int AdvertisementTypePopup = 53;  // (int)EvlaRix.PopupControl.AdvertisementTypePopup

        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminAddsATypeAndASlotThenDeletesTheSlot()
        {
            using (Browser admin = Users.SignIn(Users.Admin, Users.AdminPassword))
            {
                admin.Get("/DialogHost.aspx?pconid=181");
                // The site id is kept because the vendor insert below needs it.
                string siteId = admin.Options("ddlSite").First(o => int.TryParse(o.Key, out int id) && id > 0).Key;
                admin.Submit("btnOk", "ddlSite", siteId);
                // Vendors are made on the vendor pages of another area: one for the slot.
                Site.Sql("INSERT INTO vendor (site_id, vendor_name) VALUES (" + siteId + ", 'Vendor " + Run + "')");

                admin.Get("/DialogHost.aspx?pconid=" + AdvertisementTypePopup).Submit("btnSave", "txtAdTypeName", "Banner " + Run, "txtWidth", "468", "txtHeight", "60");
                admin.Get("/Platform/Advertisement/AdvertisementType.aspx");
                Assert.True(admin.Has("Banner " + Run), admin.Html);

                admin.Get("/Platform/Advertisement/AdvertisementSlot.aspx");
                // The type id comes from the database, so it is looked up by the option's text.
                // First throws if the type was not saved.
                string typeId = admin.Options("ddlAdvertisementType").First(o => o.Value == "Banner " + Run).Key;
                // Selecting the type on the slot page comes before opening the slot popup with
                // that type as adtid.
                admin.PostBack("ddlAdvertisementType", "ddlAdvertisementType", typeId);
                admin.Get("/DialogHost.aspx?pconid=" + AdvertisementSlotPopup + "&adtid=" + typeId);
                string vendorId = admin.Options("ddlVendor").First(o => o.Value == "Vendor " + Run).Key;
                admin.Submit("btnSave", "ddlVendor", vendorId, "txtDescription", "Sale " + Run, "txtUrl", "http://www.example.com/sale",
                    "txtStartDate", "03/01/2027", "txtEndDate", "03/31/2027");

                // The slot list shows only the chosen type's slots, so the type is selected again
                // after reloading.
                admin.Get("/Platform/Advertisement/AdvertisementSlot.aspx").PostBack("ddlAdvertisementType", "ddlAdvertisementType", typeId);
                Assert.True(admin.Has("Sale " + Run) && admin.Has("Vendor " + Run) && admin.Has("03/31/2027"), admin.Html);

                // The delete postback needs both the slot id and its url id in hidden fields, so
                // both are read from advertisement_slot.
                string slotId = Site.Sql("SELECT advertisement_slot_id FROM advertisement_slot WHERE description = 'Sale " + Run + "'");
                string urlId = Site.Sql("SELECT url_id FROM advertisement_slot WHERE advertisement_slot_id = " + slotId);
                admin.PostBack("lbtnDelete", "hdnAdSlotId", slotId, "hdnUrlId", urlId);
                Assert.False(admin.Has("Sale " + Run), admin.Html);
                // Deleting the slot also removes the url row it pointed to.
                Assert.Equal("0", Site.Sql("SELECT count(*) FROM url WHERE url_id = " + urlId));
            }
        }
    }
}
