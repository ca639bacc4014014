/*
 * Lets an administrator list the images of one content item, resize or crop a chosen one, then
 * save the result to the item's folder or delete a file there, all through the media service.
 * OnLoad reads the content type and id from the query string and rebuilds the image list on every
 * request, so each button handler works against those ids. Resize and crop find the chosen image
 * by matching the client-sent address against the service's list, then put the edited bytes into
 * editedImage as a base64 data URI. Save reads that data URI back, strips the prefix and uploads
 * the bytes.
 */
namespace EvlaRix.Platform.Media
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;
    using EvlaRix.VpMediaServiceReference;
    using Page = VerticalPlatform.Admin.Web.UI.PageBase;

    public partial class ImageManager : Page
    {
        /// <summary>
        /// Built per page instance with the configured media auth token; every list, upload and
        /// delete call here goes through this client.
        /// </summary>
        private readonly VpMediaService _verticalPlatformMediaService = new VpMediaService
        {
            AuthenticationValue = new Authentication
            {
                Token = Configuration.GetMediaSiteAuthToken()
            }
        };

        /// <summary>
        /// Pixel size of the canvas the crop selection is made on; cropButton_Click divides the
        /// original size by these to map the selection back to source pixels.
        /// </summary>
        private const int EditCanvasWidth = 420;
        private const int EditCanvasHight = 300;

        /// <summary>
        /// saveButton_Click removes exactly this many characters from editedImage.Src, so both edit
        /// paths must build Src with this prefix.
        /// </summary>
        private const string Base64SourcePrefix = "data:image/jpg;base64,";

        /// <summary>
        /// Zero when the query string lacks the key; sent as-is to every media service call and
        /// checked in SetContentSpecificSetails.
        /// </summary>
        private int _contentTypeId;
        private int _contentId;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Request.QueryString["ctid"] != null)
            {
                // int.Parse throws on a non-numeric value, which stops the request before any
                // handler runs.
                _contentTypeId = int.Parse(Request.QueryString["ctid"].ToString(), CultureInfo.InvariantCulture);
            }

            if (Request.QueryString["cid"] != null)
            {
                _contentId = int.Parse(Request.QueryString["cid"].ToString(), CultureInfo.InvariantCulture);
            }

            // Runs on postbacks too, before the click handlers, so handlers that change files call
            // LoadContentImages again to show the new state.
            LoadContentImages();
            SetContentSpecificSetails();
        }

        /// <summary>
        /// Copies the region at (x, y) of size width by height, in source pixels, onto a bitmap of
        /// the same size and returns it as JPEG. The returned stream is left at its end, so callers
        /// reset Position before reading; on any failure it sets an error message and returns null.
        /// </summary>
        private static MemoryStream Crop(string imgUrl, int width, int height, int x, int y)
        {
            try
            {
                var webClient = new WebClient();
                var data = webClient.DownloadData(imgUrl);
                using (var sourceStream = new MemoryStream(data))
                {
                    using (var image = System.Drawing.Image.FromStream(sourceStream))
                    {
                        using (var bitMap = new Bitmap(width, height))
                        {
                            // Keeps the source DPI on the output so the saved JPEG reports the
                            // same resolution.
                            bitMap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                            using (var graphic = Graphics.FromImage(bitMap))
                            {
                                graphic.SmoothingMode = SmoothingMode.AntiAlias;
                                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                                graphic.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                // Source and destination rectangles share width and height, so
                                // pixels copy 1:1 with no scaling; areas past the source's edges
                                // get no source pixels.
                                graphic.DrawImage(image, new Rectangle(0, 0, width, height), x, y, width, height, GraphicsUnit.Pixel);

                                // Not disposed here because it is returned; the caller's using
                                // block owns it.
                                var memoryStream = new MemoryStream();
                                bitMap.Save(memoryStream, ImageFormat.Jpeg);

                                return memoryStream;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                NotifyHelper.SetMessage("Couldn't crop the image.", "error");
                return null;
            }
        }

        private void LoadContentImages()
        {
            // RenderImage appends, so the list must be cleared first or images would repeat.
            imageList.InnerHtml = string.Empty;

            var images = _verticalPlatformMediaService.GetContentImageList(
                AdminContext.Current.Site.Code, _contentTypeId, _contentId, AdminContext.Current.Site.MediaUrl);

            foreach (string image in images)
            {
                // Empty entries from the service are skipped so no img tag without a source is
                // written.
                if (!string.IsNullOrEmpty(image))
                {
                    RenderImage(image);
                }
            }
        }

        /// <summary>
        ///     The address of the content's image that the chosen image's address names (the path the browser resolved), or null.
        /// </summary>
        private string GetContentImageUrl(string imageUrl)
        {
            Uri requestedUrl;
            // Relative addresses resolve against the page's own address. Comparing AbsolutePath
            // drops the query, so "/media/a.jpg?noCache=123" matches the listed "/media/a.jpg".
            if (string.IsNullOrEmpty(imageUrl) || !Uri.TryCreate(Request.Url, imageUrl, out requestedUrl))
            {
                return null;
            }

            var images = _verticalPlatformMediaService.GetContentImageList(
                AdminContext.Current.Site.Code, _contentTypeId, _contentId, AdminContext.Current.Site.MediaUrl);

            foreach (string image in images)
            {
                Uri imageUri;
                if (Uri.TryCreate(Request.Url, image, out imageUri) &&
                    string.Equals(imageUri.AbsolutePath, requestedUrl.AbsolutePath, StringComparison.OrdinalIgnoreCase))
                {
                    // Returns the service's address, not the client's, so only images in this
                    // content's list are downloaded.
                    return imageUri.AbsoluteUri;
                }
            }

            return null;
        }

        private void RenderImage(string imageUrl)
        {
            var r = new Random();
            int value = r.Next(1, 500000);
            // Gives each render a different address so the browser refetches an image saved under
            // an unchanged name.
            imageUrl = imageUrl + "?noCache=" + value;

            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                var htmlWriter = new HtmlTextWriter(writer);
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "editImage");
                htmlWriter.AddAttribute(HtmlTextWriterAttribute.Src, imageUrl);
                htmlWriter.RenderBeginTag(HtmlTextWriterTag.Img);
                htmlWriter.RenderEndTag();

                // Appends one img tag per call; ordering follows the service's list.
                imageList.InnerHtml += writer.ToString();
            }
        }

        /// <summary>
        ///     Gets the subsytem for the page.
        /// </summary>
        /// <value>The subsytem.</value>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Media;
            }
        }

        /// <summary>
        ///     Gets the operation for the page.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Manage;
            }
        }

        protected void resizeButton_Click(object sender, EventArgs e)
        {
            var width = 0;
            var height = 0;

            var webClient = new WebClient();

            // editingImgUrl is a hidden field filled in the browser with the src of the chosen
            // image, noCache suffix included.
            string contentImageUrl = GetContentImageUrl(editingImgUrl.Value);
            if (contentImageUrl != null)
            {
                var data = webClient.DownloadData(contentImageUrl);
                var memoryStream = new MemoryStream(data);

                // TryParse sets width to 0 on failure, so the check below skips the resize; both
                // error messages can be set in one request.
                if (!int.TryParse(resizeWidth.Text.Trim(), out width))
                {
                    NotifyHelper.SetMessage("Please enter a valid number for width.", "error");
                }

                if (!int.TryParse(resizeHeight.Text.Trim(), out height))
                {
                    NotifyHelper.SetMessage("Please enter a valid number for height.", "error");
                }

                if (width != 0 && height != 0)
                {
                    // A width or height below zero is not filtered here and reaches the Bitmap
                    // constructor.
                    GenerateResizedImage(width, height, memoryStream);
                }

                LoadContentImages();
            }
            else
            {
                NotifyHelper.SetMessage("No image selected to resize.", "error");
            }
        }

        /// <summary>
        /// Stretches the whole source to width by height with no regard for aspect ratio, e.g.
        /// 800×600 resized to 400×400 squeezes horizontally. The result is encoded in the source's
        /// own format and shown only in editedImage; nothing is stored until save.
        /// </summary>
        private void GenerateResizedImage(int width, int height, Stream source)
        {
            using (var image = System.Drawing.Image.FromStream(source))
            {
                var resizedImage = new Bitmap(width, height);
                Graphics graphics = Graphics.FromImage(resizedImage);
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                var rectangle = new Rectangle(0, 0, width, height);
                // Drawing into the full destination rectangle is what scales the image.
                graphics.DrawImage(image, rectangle);

                using (var memoryStream = new MemoryStream())
                {
                    resizedImage.Save(memoryStream, image.RawFormat);
                    var image64Based = Convert.ToBase64String(memoryStream.ToArray());
                    editedImage.Src = Base64SourcePrefix + image64Based;
                }
            }
        }

        protected void cropButton_Click(object sender, EventArgs e)
        {
            // Only cropWidth is checked; the other hidden fields are converted with
            // Convert.ToInt32, which throws on non-numeric text.
            if (!string.IsNullOrEmpty(cropWidth.Value))
            {
                int width = Convert.ToInt32(cropWidth.Value, CultureInfo.InvariantCulture);
                int height = Convert.ToInt32(cropHeight.Value, CultureInfo.InvariantCulture);
                int x = Convert.ToInt32(cropX.Value, CultureInfo.InvariantCulture);
                int y = Convert.ToInt32(cropY.Value, CultureInfo.InvariantCulture);

                int originalWidth = Convert.ToInt32(originalImageWidth.Value, CultureInfo.InvariantCulture);
                int originalHeight = Convert.ToInt32(originalImageHeight.Value, CultureInfo.InvariantCulture);

                // Example: an 840×600 original shown on the 420×300 canvas gives ratios 2 and 2,
                // so a 100×50 selection at (10, 20) becomes 200×100 at (20, 40). The int casts
                // truncate fractional pixels.
                float widthRatio = (float)originalWidth / EditCanvasWidth;
                float heightRatio = (float)originalHeight / EditCanvasHight;

                int realCroppedWidth = (int)(width * widthRatio);
                int realCroppedHeight = (int)(height * heightRatio);

                int realX = (int)(x * widthRatio);
                int realY = (int)(y * heightRatio);

                string contentImageUrl = GetContentImageUrl(editingImgUrl.Value);
                if (contentImageUrl == null)
                {
                    NotifyHelper.SetMessage("Couldn't crop the image.", "error");
                    return;
                }

                // A null result means Crop already set the error message, so nothing further is
                // shown here.
                using (MemoryStream memoryStream = Crop(contentImageUrl, realCroppedWidth, realCroppedHeight, realX, realY))
                {
                    if (memoryStream != null)
                    {
                        // Crop hands back the stream at its end; rewinding lets FromStream parse
                        // it, which throws if the bytes are not a valid image. ToArray returns the
                        // whole buffer regardless of Position.
                        memoryStream.Position = 0;
                        using (System.Drawing.Image croppedImage = System.Drawing.Image.FromStream(memoryStream, true))
                        {
                            var base64Image = Convert.ToBase64String(memoryStream.ToArray());
                            editedImage.Src = Base64SourcePrefix + base64Image;
                        }
                    }
                }
            }
        }

        protected void saveButton_Click(object sender, EventArgs e)
        {
            // Src stays empty until a crop or resize has filled it.
            if (!string.IsNullOrEmpty(editedImage.Src))
            {
                // Assumes Src starts with Base64SourcePrefix; FromBase64String throws if the
                // remainder is not valid base64.
                var base64Image = editedImage.Src.Substring(Base64SourcePrefix.Length);
                var image = Convert.FromBase64String(base64Image);

                // Only emptiness and the presence of a dot are checked before the name goes to the
                // service.
                var saveFileName = fileName.Text.Trim();
                if (!string.IsNullOrEmpty(saveFileName))
                {
                    // if the file name does not contain a file extension, add ".jpg" to the end by default
                    if (!saveFileName.Contains("."))
                    {
                        saveFileName = saveFileName + ".jpg";
                    }

                    var siteCode = AdminContext.Current.Site.Code;

                    _verticalPlatformMediaService.UploadImageToContentFolder(siteCode, _contentTypeId, _contentId, saveFileName, image);

                    NotifyHelper.SetMessage("Image saved successfully.", "ok");

                    // Reload so the newly saved file appears in the list.
                    LoadContentImages();
                }
                else
                {
                    NotifyHelper.SetMessage("Please enter a file name.", "error");
                }
            }
            else
            {
                NotifyHelper.SetMessage("Resize or crop an image to save.", "info");
            }
        }

        protected void deleteButton_Click(object sender, EventArgs e)
        {
            var siteCode = AdminContext.Current.Site.Code;

            // Deletes by the typed file name, not the selected image; on a false result no message
            // is set and the list is not reloaded.
            if (_verticalPlatformMediaService.DeleteImageFromContentFolder(siteCode, _contentTypeId, _contentId, fileName.Text.Trim()))
            {
                NotifyHelper.SetMessage("Image deleted successfully.", "ok");
                LoadContentImages();
            }
        }

        /// <summary>
        ///     When a new entity is selected sets correct navigation url.
        /// </summary>
        private void SetContentSpecificSetails()
        {
            // Only the Article content type gets a back link and header text; other types keep the
            // markup's defaults.
            if (_contentTypeId == (int)MediaContentTypes.Article)
            {
                var articleService = ServiceFactory.CreateService<ArticleService>();
                backButton.NavigateUrl = Navigation.GetArticleEditUrl(_contentId, false);
                Article article = articleService.GetArticle(_contentId);
                if (article != null)
                {
                    headerText.Text = "Manage Article Images: " + article.Title + " (" + article.Id + ")";
                }
            }
        }
    }
}
