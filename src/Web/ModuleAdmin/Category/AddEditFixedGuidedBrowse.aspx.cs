/*
 * Edits one fixed guided browse entry held in CategoryInfoModel.FixedGuidedBrowses, chosen by the
 * "colIndx" query value, or creates a new one when that index is negative or absent. On first load
 * the entry's fields are copied into the form and an image is chosen for display. On save the form
 * values are copied back, a new entry gets a non-positive placeholder id, the image choice is
 * stored as a "FixedGuidedBrowse.HasImage" content parameter, and an upload is staged as a
 * temporary file keyed by entry id. Changes go only into the in-memory model, and the parent is
 * refreshed when the dialog closes.
 */
using System;
using System.IO;
using System.Linq;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
	public partial class AddEditFixedGuidedBrowse : DialogBase
	{
		/// <summary>
		/// Used only to find the live image path for entries whose id is positive.
		/// </summary>
		private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

		public int CollectionIndex
		{
			get
			{
				// -1 marks add mode; a missing or non-numeric value such as "abc" leaves it at -1,
				// while "-5" parses and is also treated as add mode.
				int collectionIndex = -1;
				int tryCollectionIndex;
				if (int.TryParse(Request.QueryString["colIndx"], out tryCollectionIndex))
				{
					collectionIndex = tryCollectionIndex;
				}
				return collectionIndex;
			}
		}

		public override string Title
		{
			get
			{
				return "Add/Edit Fixed Guided Browse";
			}
		}

		public override bool RefreshParentOnClose
		{
			get
			{
				return true;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Filling only on the first request keeps what the user typed across postbacks.
			if (!Page.IsPostBack)
			{
				if (CollectionIndex > -1)
				{
					LoadFixedGuidedBrowse();
				}
			}
		}

		private void LoadFixedGuidedBrowse()
		{
			if (CollectionIndex > -1)
			{
				// The index is not range-checked, so a value past the end of the list throws.
				FixedGuidedBrowseInformation fgbInfo = CategoryInfoModel.FixedGuidedBrowses[CollectionIndex];
				if (fgbInfo != null)
				{
					FixedGuidedBrowse fgb = fgbInfo.FixedGuidedBrowse;
					txtFixedGuidedBrowseName.Text = fgb.Name;
					txtGuidedBrowseNamingRule.Text = fgb.NamingRule;
					txtGuidedBrowsePrefix.Text = fgb.Prefix;
					txtGuidedBrowseSuffix.Text = fgb.Suffix;
					chkEnabled.Checked = fgb.Enabled;
					isDynamic.Checked = fgb.IsDynamic;
					includeInSitemap.Checked = fgb.IncludeInSitemap;
					secondaryNamingRuleTxt.Text = fgb.SecondaryNamingRule;
					excludePrimaryOptions.Checked = fgb.ExcludePrimaryOptions;
					DisplayFgbImage(fgbInfo);
					// A null segment size leaves the textbox empty.
					if (fgb.SegmentSize.HasValue)
					{
						txtSegmentSize.Text = fgb.SegmentSize.ToString();
					}
				}
			}
		}

		public override void OnSave()
		{
			FixedGuidedBrowseInformation fgbInfo = null;
			string changed = "updated";
			if (CollectionIndex < 0)
			{
				fgbInfo = new FixedGuidedBrowseInformation();
				fgbInfo.FixedGuidedBrowse = new FixedGuidedBrowse();
				// The placeholder id is set before the image step, which uses it as the image
				// collection key and as the parameter's ContentId.
				fgbInfo.FixedGuidedBrowse.Id = GetFixedGuidedBrowseMinId();
				CategoryInfoModel.FixedGuidedBrowses.Add(fgbInfo);
				changed = "added";
			}
			else
			{
				fgbInfo = CategoryInfoModel.FixedGuidedBrowses[CollectionIndex];
			}
			fgbInfo.FixedGuidedBrowse.Name = txtFixedGuidedBrowseName.Text;
			fgbInfo.FixedGuidedBrowse.NamingRule = txtGuidedBrowseNamingRule.Text;
			fgbInfo.FixedGuidedBrowse.Prefix = txtGuidedBrowsePrefix.Text;
			fgbInfo.FixedGuidedBrowse.Suffix = txtGuidedBrowseSuffix.Text;
			fgbInfo.FixedGuidedBrowse.Enabled = chkEnabled.Checked;
			fgbInfo.FixedGuidedBrowse.IsDynamic = isDynamic.Checked;
			fgbInfo.FixedGuidedBrowse.IncludeInSitemap = includeInSitemap.Checked;
			fgbInfo.FixedGuidedBrowse.SecondaryNamingRule = secondaryNamingRuleTxt.Text;
			fgbInfo.FixedGuidedBrowse.ExcludePrimaryOptions = excludePrimaryOptions.Checked;
			// Empty or non-numeric text clears the size, so "12" gives 12 and "" gives null.
			int tempSize = 0;
			if (int.TryParse(txtSegmentSize.Text, out tempSize))
			{
				fgbInfo.FixedGuidedBrowse.SegmentSize = tempSize;
			}
			else
			{
				fgbInfo.FixedGuidedBrowse.SegmentSize = null;
			}
			// Only entries with a non-positive id that are not dynamic get the flag set; other
			// entries keep whatever value they already had.
			if (fgbInfo.FixedGuidedBrowse.Id <= 0 && !fgbInfo.FixedGuidedBrowse.IsDynamic)
			{
				fgbInfo.FixedGuidedBrowse.BuildOptionList = true;
			}
			SaveTemporaryImage(fgbInfo);

			base.OnDialogEvent(this, DialogEventResult.Save, "Fixed Guided browse " + changed + " successfully.", true);
		}

		// Called on page load to display the image for the given FixedGuidedBrowseInformation.
		// Order of selection for image display:
		//		1. Temporary file associated with the temporary filename in the CategoryInfoModel.FixedGuidedBrowseImageCollection.
		//			This collection saves the image if the user chose to remove the current one and use a different one.
		//		2. Live FGB image found by FGB id.
		private void DisplayFgbImage(FixedGuidedBrowseInformation fixedGuidedBrowseInfo)
		{
			string absoluteFgbImageUrl = string.Empty;

			// bool.ToString() writes "True", which is what this comparison expects.
			var fgbImageNameParameter = fixedGuidedBrowseInfo.ContentParameters.FirstOrDefault(cp => cp.ContentParameterType == "FixedGuidedBrowse.HasImage");
			//fgbImageNameParameter is null until it's saved and added to db.
			if (fgbImageNameParameter != null && fgbImageNameParameter.ContentParameterValue == "True")
			{
				// A staged temporary image takes precedence over the live one.
				if (!CategoryInfoModel.FixedGuidedBrowseImageCollection.ContainsKey(fixedGuidedBrowseInfo.FixedGuidedBrowse.Id))
				{
					// An entry with a non-positive id has no live image, so the URL stays empty
					// and the image is hidden.
					if (fixedGuidedBrowseInfo.FixedGuidedBrowse.Id > 0)
					{
						string fgbImageFilePath = _mediaService.GetContentImage(VerticalPlatform.Admin.Web.AdminContext.Current.Site, ContentType.FixedGuidedBrowse, fixedGuidedBrowseInfo.FixedGuidedBrowse.Id);
						absoluteFgbImageUrl = PathHelper.CacheBust(fgbImageFilePath);
					}
				}
				else
				{
					absoluteFgbImageUrl = FileUploadHelper.GetTemporaryFileVirtualPathCacheBusted(CategoryInfoModel.FixedGuidedBrowseImageCollection[fixedGuidedBrowseInfo.FixedGuidedBrowse.Id]);
				}

				if (!string.IsNullOrEmpty(absoluteFgbImageUrl))
				{
					fgbImg.ImageUrl = absoluteFgbImageUrl;
				}
				else
				{
					fgbImg.Visible = false;
				}
			}
			else
			{
				fgbImg.Visible = false;
			}
			// The checkbox mirrors the stored flag even when no image URL was found.
			hasImageCheck.Checked = (fgbImageNameParameter != null && fgbImageNameParameter.ContentParameterValue == "True");
		}

		private void SaveTemporaryImage(FixedGuidedBrowseInformation fixedGuidedBrowseInfo)
		{
			var fgbParamHasImage = fixedGuidedBrowseInfo.ContentParameters.FirstOrDefault(cp => cp.ContentParameterType == "FixedGuidedBrowse.HasImage");
			// A missing parameter is created with the value False and the entry's current id,
			// which is negative for a new entry.
			if (fgbParamHasImage == null)
			{
				fgbParamHasImage = new ContentParameter();
				fgbParamHasImage.ContentId = fixedGuidedBrowseInfo.FixedGuidedBrowse.Id;
				fgbParamHasImage.ContentTypeId = ContentType.FixedGuidedBrowse;
				fgbParamHasImage.ContentParameterType = "FixedGuidedBrowse.HasImage";
				fgbParamHasImage.Enabled = true;
				fgbParamHasImage.ContentParameterValue = false.ToString();
				fixedGuidedBrowseInfo.ContentParameters.Add(fgbParamHasImage);
			}
			if (hasImageCheck.Checked)
			{
				//If the user wants to save an image, and they've uploaded one or changed which one to upload:
				//Save the uploaded file to a temporary file.
				if (imageUpload.HasFile && PathHelper.IsAllowedImageType(imageUpload.FileName))
				{
					//Add the new image to the collection. This collection is what we referenced during the
					// post-save image display process. It saves the image from being deleted if the
					// user changes their mind and uploads another image.
					if (!CategoryInfoModel.FixedGuidedBrowseImageCollection.ContainsKey(fixedGuidedBrowseInfo.FixedGuidedBrowse.Id))
					{
						// The temporary name is reserved once per entry, so a later upload is
						// saved under the same name and keeps the first upload's extension.
						CategoryInfoModel.FixedGuidedBrowseImageCollection.Add(fixedGuidedBrowseInfo.FixedGuidedBrowse.Id,
								FileUploadHelper.GetTemporaryFileName(Path.GetExtension(imageUpload.FileName)));
					}
					FileUploadHelper.SaveTemporaryFile(CategoryInfoModel.FixedGuidedBrowseImageCollection[fixedGuidedBrowseInfo.FixedGuidedBrowse.Id], imageUpload.FileBytes);
				}
				// The flag is set even without a new upload, so an already stored or staged image
				// is kept.
				fgbParamHasImage.ContentParameterValue = true.ToString();
			}
			else
			{
				// Unchecking only clears the flag; any staged temporary name stays in the
				// collection.
				fgbParamHasImage.ContentParameterValue = false.ToString();
			}

		}


		/// <summary>
		/// Returns a non-positive id for a new entry, derived from the smallest id in the list. An
		/// empty list gives -1, ids {5, 8} give -5, ids {3, -2} give -3, and ids {0, 4} give -1.
		/// </summary>
		private int GetFixedGuidedBrowseMinId()
		{
			if (CategoryInfoModel.FixedGuidedBrowses.Count == 0)
			{
				return -1;
			}

			var fgbMinId = CategoryInfoModel.FixedGuidedBrowses.Select(fgbInfo => fgbInfo.FixedGuidedBrowse).Min(l => l.Id);
			if (fgbMinId > 0)
			{
				return -1 * fgbMinId;
			}
			else
			{
				return fgbMinId - 1;
			}
		}
	}
}
