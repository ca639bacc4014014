/*
 * Looks up details for the IP address in the ipAddress query string with an HTTP request whose
 * base URL and key come from app settings, and shows the first returned record in an OK-only
 * dialog. Page_Load gets the result from GetIPInformation, which returns null on a web error or an
 * empty response, and then either fills the labels through PopulateIPInformation or sets an error
 * message. A WebException is logged and its message shown; other exceptions are not caught here.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.UI.WebControls;
using VerticalPlatform.Core;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Dto;
using EvlaRix.Helpers;
using Newtonsoft.Json;
using EvlaRix.ModuleAdmin;

namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    public partial class IPAddressLookup : DialogBase
    {
        public override string Title
        {
            get { return "Lookup IP Address"; }
        }

        public override DialogButtons Buttons
        {
            get { return DialogButtons.OK; }
        }

        /// <summary>
        /// This is the raw query-string value, null when the parameter is absent, and it is added
        /// to the lookup URL as it stands.
        /// </summary>
        private string IPAddress
        {
            get { return Request.QueryString["ipAddress"]; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var ipLookupDto = GetIPInformation();

            // At least one Data entry is required. A failed request, an empty body or an empty
            // Data list all lead to the error message; after a WebException, GetIPInformation has
            // already set that exception's message as well.
            if (ipLookupDto != null && ipLookupDto.Data != null && ipLookupDto.Data.Any())
            {
                PopulateIPInformation(ipLookupDto);
            }
            else
            {
                NotifyHelper.SetMessage("No IP information available", "error");
            }
        }

        private IPLookupDto GetIPInformation()
        {
            var dbIpBaseurl = ConfigurationManager.AppSettings.Get("VerticalPlatform.SpiderService.DBIP.BaseUrl");
            var dbIpApiKey = ConfigurationManager.AppSettings.Get("VerticalPlatform.SpiderService.DBIP.ApiKey");

            // The URL is the base URL followed by "?key=" and "&ip=", with the setting and query
            // values inserted as read.
            var url = dbIpBaseurl + "?key=" + dbIpApiKey + "&ip=" + IPAddress;

            var req = System.Net.WebRequest.Create(new Uri(url));

            IPLookupDto ipLookupDto = null;

            Stream stream = null;

            try
            {
                var resp = req.GetResponse();

                stream = resp.GetResponseStream();

                string respJson;

                using (var sr = new StreamReader(stream))
                {
                    respJson = sr.ReadToEnd();
                }

                // An empty body leaves the result null and is not deserialized.
                if (!string.IsNullOrEmpty(respJson))
                    ipLookupDto = JsonConvert.DeserializeObject<IPLookupDto>(respJson);
            }
            catch (WebException exc)
            {
                Log.Error(exc);

                NotifyHelper.SetMessage(exc.Message, "error");
            }
            finally
            {
                // The response stream is disposed here whether or not reading succeeded.
                if (stream != null)
                    stream.Dispose();
            }

            return ipLookupDto;
        }

        private void PopulateIPInformation(IPLookupDto ipLookupDto)
        {
            // Only the first Data entry is shown. If that entry is null, the ?. operators set
            // every label's Text to null, leaving them blank; labels not assigned here keep their
            // markup values.
            name.Text = ipLookupDto.Data[0]?.Name;
            website.Text = ipLookupDto.Data[0]?.Website;
            street.Text = ipLookupDto.Data[0]?.Street;
            city.Text = ipLookupDto.Data[0]?.City;
            regionShort.Text = ipLookupDto.Data[0]?.RegionShort;
            region.Text = ipLookupDto.Data[0]?.Region;
            postal.Text = ipLookupDto.Data[0]?.Postal;
            countryShort.Text = ipLookupDto.Data[0]?.CountryShort;
            country.Text = ipLookupDto.Data[0]?.Country;
            phone.Text = ipLookupDto.Data[0]?.Phone;
            employees.Text = ipLookupDto.Data[0]?.Employees;
            revenue.Text = ipLookupDto.Data[0]?.Revenue;
            sicGroup.Text = ipLookupDto.Data[0]?.SicGroup;
            category.Text = ipLookupDto.Data[0]?.Category;
            naicsGroup.Text = ipLookupDto.Data[0]?.NaicsGroup;
            category2.Text = ipLookupDto.Data[0]?.Category2;
            naicsCode.Text = ipLookupDto.Data[0]?.NaicsCode;
            latitude.Text = ipLookupDto.Data[0]?.Latitude;
            longitude.Text = ipLookupDto.Data[0]?.Longitude;
            confidence.Text = ipLookupDto.Data[0]?.Confidence;
            isISP.Text = ipLookupDto.Data[0]?.IsISP;
            isWifi.Text = ipLookupDto.Data[0]?.IsWifi;
        }
    }
}
