/*
 * Takes an upload of one or more files, either as multipart form files or as a raw request body
 * named by the "qqfile" parameter, and passes each file's bytes to the remote media service under
 * the site given by "sid". The request size is checked before any file is read. The reply is
 * always a small JSON object whose "success" flag becomes false, with an error text, when the size
 * limit is exceeded or a save raises an IOException.
 */
using System;
using System.Web;
using System.IO;
using System.Globalization;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core;

namespace EvlaRix.Handlers
{
    public class AjaxUploadHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string successResult = "{\"success\":true}";
            // The limit is compared in kilobytes. A 5,242,880-byte body gives 5120, so with a
            // limit of 4096 the request is rejected and no file is read. Integer division makes
            // any body under 1024 bytes count as 0.
            if (Configuration.GetHttpRequestLength() < context.Request.ContentLength / 1024)
            {
                // The JSON is built by replacing "true" in the success template with false plus an
                // error property; the same replacement is used for save failures below.
                successResult = successResult.Replace("true", "false, \"error\":'{file} is too large, maximum file size is {sizeLimit}.'");
                context.Response.Write(successResult);
            }
            else
            {
                // "sid" must be present and parse as an integer. It picks the site whose code the
                // files are stored under.
                var currentSiteId = Int32.Parse(context.Request.Params["sid"].ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
                string fileName = string.Empty;
                if (context.Request.Params["qqfile"] != null)
                {
                    fileName = context.Request.Params["qqfile"].ToString(CultureInfo.CurrentCulture);
                }
                var files = context.Request.Files;
                // Multipart uploads take this branch. Entries with an empty file name are skipped
                // inside the loop, so only named files are saved.
                if (files.Count > 0 && !string.IsNullOrEmpty(files[0].FileName))
                {
                    for (int i = 0; i < files.Count; i++)
                    {
                        var file = files[i];
                        if (!string.IsNullOrEmpty(file.FileName))
                        {
                            // Path.GetFileName drops any folder path sent by the client and keeps
                            // only the name.
                            fileName = Path.GetFileName(file.FileName);
                            byte[] buffer = new byte[file.ContentLength];
                            file.InputStream.Read(buffer, 0, file.ContentLength);
                            try
                            {
                                SaveImageFile(currentSiteId, fileName, buffer);
                            }
                            catch (IOException ex)
                            {
                                Log.Error(ex);
                                successResult = successResult.Replace("true", "false, \"error\":'" + ex.Message + "'");
                            }
                        }
                    }
                }
                else
                {
                    // With no form files, the whole request body is treated as the file. It is
                    // named by the "qqfile" value read above, or by an empty name if that
                    // parameter was absent.
                    var bytesRead = context.Request.ContentLength;
                    byte[] buffer = new byte[bytesRead];
                    context.Request.InputStream.Read(buffer, 0, bytesRead);
                    try
                    {
                        SaveImageFile(currentSiteId, fileName, buffer);
                    }
                    catch (IOException ex)
                    {
                        Log.Error(ex);
                        successResult = successResult.Replace("true", "false, \"error\":'" + ex.Message + "'");
                    }
                }
                context.Response.Write(successResult);
            }
        }

        /// <summary>
        /// Opens a media service client and authenticates it with the configured token. It then
        /// looks up the site to get its code and uploads the bytes as media content. The client is
        /// disposed when the using block ends, even if the upload throws.
        /// </summary>
        private static void SaveImageFile(int siteId, string fileName, byte[] fileBuffer)
        {
            using (VpMediaServiceReference.VpMediaService serviceClient = new VpMediaServiceReference.VpMediaService())
            {
                serviceClient.AuthenticationValue = new VpMediaServiceReference.Authentication() { Token = Configuration.GetMediaSiteAuthToken() };
                var currentSite = ServiceFactory.CreateService<SiteService>().GetSite(siteId);
                serviceClient.UploadContentTypeMediaFile(currentSite.Code, (int)ContentType.Media, fileBuffer, fileName);
            }
        }

        /// <summary>
        /// Returns true because the handler keeps no instance state, so ASP.NET may reuse one
        /// instance for many requests.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }
    }
}
