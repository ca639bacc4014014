/*
 * Lists the categories linked to a vendor and lets users with Services write rights add or remove
 * those links. The vendor id is read from the "vid" query value each time it is needed. The grid
 * is bound on the first request and rebound after a delete or an add attempt. Each row's data bind
 * looks up its category to fill the id and name and to set up the delete link.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
	using Category = VerticalPlatform.Core.Data.Entities.Category;

	public class VendorCategory : PageBase
	{
		private const int CategoryIdColumn = 0;
		readonly CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();	// Data service

		protected System.Web.UI.WebControls.Label lblHeader;
		protected System.Web.UI.WebControls.Literal ltlCategoryId;
		protected System.Web.UI.WebControls.TextBox txtCategory;
		protected System.Web.UI.WebControls.Button btnAssociateCategory;
		protected System.Web.UI.WebControls.Button btnCancelAssociate;
		protected System.Web.UI.WebControls.GridView gvCategory;

		protected override AdminSubsystem Subsystem { get { return AdminSubsystem.Services; } } // Navigation 
		protected override AdminOperation Operation { get { return AdminOperation.Read; } } // Navigation 

		/// <summary>
		/// Returns 0 when vid is absent or empty; a non-numeric value makes int.Parse throw.
		/// </summary>
		private int VendorId
		{
			get
			{
				// Get vendor id
				int vid = 0;
				string strVId = Request.QueryString["vid"];
				if (!string.IsNullOrEmpty(strVId))
				{
					vid = int.Parse(strVId, CultureInfo.InvariantCulture);
				}
				return vid;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Only the first request binds here; on postbacks the handlers below rebind after they
			// change associations.
			if (!IsPostBack)
			{
				BindCategoriesToGrid();
			}
		}

		private void BindCategoriesToGrid()
		{
			CategoryVendorCollection categoryVendors = _categoryService.GetCategoryVendors(VendorId);
			gvCategory.DataSource = categoryVendors;
			gvCategory.DataBind();
		}

		protected void gvCategory_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			// DataItem is a CategoryVendor only for data rows, so other rows are skipped. A row
			// whose category no longer exists keeps its controls empty.
			CategoryVendor categoryVendor = e.Row.DataItem as CategoryVendor;

			if (categoryVendor != null)
			{
				Category category = _categoryService.GetById(categoryVendor.CategoryId);

				if (category != null)
				{
					// Id
					System.Web.UI.WebControls.Literal idLiteral = e.Row.FindControl("ltlCategoryId") as System.Web.UI.WebControls.Literal;
					if (idLiteral != null)
					{
						idLiteral.Text = category.Id.ToString(CultureInfo.CurrentCulture);
					}

					// Name
					System.Web.UI.WebControls.Literal nameLiteral = e.Row.FindControl("ltlName") as System.Web.UI.WebControls.Literal;
					if (nameLiteral != null)
					{
						nameLiteral.Text = category.Name;
					}

					// Delete link
					System.Web.UI.WebControls.LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as System.Web.UI.WebControls.LinkButton;
					if (lbtnDelete != null)
					{
						if (AdminContext.IsAuthorized(AdminSubsystem.Services, AdminOperation.Write))
						{
							// The delete command carries the association's own Id, not the
							// category id, and gvCategory_RowCommand passes it to
							// DeleteCategoryVendor.
							lbtnDelete.CommandArgument = categoryVendor.Id.ToString(CultureInfo.InvariantCulture);
						}
						else
						{
							lbtnDelete.Visible = false;
						}
					}
				}
			}
		}

		protected void gvCategory_RowCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			// The write check is repeated here, so a posted delete is ignored for users without
			// that right even though their link is hidden.
			if (e.CommandName == "DeleteAssociation" && AdminContext.IsAuthorized(AdminSubsystem.Services, AdminOperation.Write))   // Delete Category to Vendor association
			{
				int id = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);

				try
				{
					_categoryService.DeleteCategoryVendor(id);
					// The grid is rebound only after a successful delete; on DataException it
					// keeps its earlier rows, and the failing id is logged.
					BindCategoriesToGrid();
				}
				catch (VerticalPlatform.Core.Data.DataException ex)
				{
					NotifyHelper.SetMessage("Association delete failed.", "error");
					Log.Error("Deleting Category to Vendor association " + id + " failed.");
					Log.Error(ex);
				}
			}
		}

		protected void btnAssociateCategory_Click(object sender, EventArgs e)
		{
			int categoryId = 0;
			// Nothing is saved, and no message is set, when the user lacks write rights or the
			// text is not an integer.
			if (AdminContext.IsAuthorized(AdminSubsystem.Services, AdminOperation.Write) && !string.IsNullOrEmpty(txtCategory.Text) && int.TryParse(txtCategory.Text, out categoryId))
			{
				CategoryVendor categoryVendor = _categoryService.GetCategoryVendor(categoryId, VendorId);
				// An existing link for this category and vendor blocks a duplicate and shows a
				// warning. A category id with no matching category saves nothing and shows no
				// message.
				if (categoryVendor is null)
				{
					Category category = _categoryService.GetById(categoryId);
					if (category is object)
					{
						CategoryVendor newCategoryVendor = new CategoryVendor();
						newCategoryVendor.CategoryId = categoryId;
						newCategoryVendor.VendorId = VendorId;
						newCategoryVendor.Enabled = true;

						_categoryService.SaveCategoryVendor(newCategoryVendor);

						// Display message.
						NotifyHelper.SetMessage("Category '" + category.Name + "' successfully associated.", "ok");
						txtCategory.Text = string.Empty;
					}
				}
				else
				{
					NotifyHelper.SetMessage("This category is already associated to the vendor.", "warning");
				}
			}
			// Rebinds after every click, whichever branch ran, so a new association appears at
			// once.
			BindCategoriesToGrid();
		}

		protected void btnCancelAssociate_Click(object sender, EventArgs e)
		{
			Response.Redirect(Navigation.GetVendorListPageUrl());
		}
	}
}
