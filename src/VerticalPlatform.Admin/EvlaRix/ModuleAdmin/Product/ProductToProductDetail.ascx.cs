/*
 * Shows the product's related-product list from the shared ProductTabInformationModel in a grid
 * and builds popup links for adding or editing its entries. OnInit resolves the product id first.
 * It then points the add link at the popup without a row index and binds the grid. During binding,
 * RowDataBound gives each row's edit link the same product id plus that row's index. RowDeleting
 * removes one entry from the list and rebinds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EvlaRix.ModuleAdmin.Product;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EvlaRix.ModuleAdmin.Product
{
	public class ProductToProductDetail : ControlBase
	{
		#region member variable
		/// <summary>
		/// Stays 0 when the prid query value is absent. It is set once in OnInit and reused by
		/// every row link built later in the same request.
		/// </summary>
		private int _productId;
		#endregion

		protected HtmlGenericControl divOuterProduct;
		protected HyperLink lnkAddProduct;
		protected GridView gvRelatedProducts;

		#region properties
		private ProductToProductInformationCollection ProductToProductList
		{
			get
			{
				return ProductTabInformationModel.ProductToProductList;
			}
		}
		#endregion
		#region event handlers
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// A prid of 0 falls back to the model's product id when a product is loaded, so prid=0
			// with product 42 gives 42. A non-numeric prid makes Convert.ToInt32 throw.
			if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
			{
				_productId = Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
				if (_productId == 0 && ProductTabInformationModel.Product != null)
				{
					_productId = ProductTabInformationModel.Product.Id;
				}
			}
			SetAddProductToProductPopupUrl(lnkAddProduct, _productId, null);
			BindProductToProductInformationToGrid();

		}
		#endregion

		/// <summary>
		/// Passing null for collectionIndex produces an add link that carries only prid. A row
		/// index adds colIndx, so row 3 of product 42 yields prid=42 and colIndx=3 as popup
		/// parameters.
		/// </summary>
		private void SetAddProductToProductPopupUrl(HyperLink lnkProduct, int productId, int? collectionIndex)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("prid", productId.ToString(CultureInfo.InvariantCulture));
			if (collectionIndex != null)
			{
				parameters.Add("colIndx", collectionIndex.ToString());
			}
			lnkProduct.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddProductToProduct, parameters);
		}


		#region events

		private void BindProductToProductInformationToGrid()
		{
			gvRelatedProducts.DataSource = ProductToProductList;
			gvRelatedProducts.DataBind();
		}
		#endregion

		protected void gvRelatedProducts_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				HyperLink lnkProductToProduct = (HyperLink)e.Row.FindControl("lnkEdit");
				if (lnkProductToProduct != null)
				{
					SetAddProductToProductPopupUrl(lnkProductToProduct, _productId, e.Row.RowIndex);
				}
			}
		}

		protected void gvRelatedProducts_RowDeleting(object sender, GridViewDeleteEventArgs e)
		{
			// The grid is bound straight to this list, so the row index equals the list position.
			// Rebinding afterwards rebuilds every edit link with the shifted indices.
			ProductToProductInformation productToProductInformation = ProductToProductList[e.RowIndex];
			ProductToProductList.Remove(productToProductInformation);
			BindProductToProductInformationToGrid();
		}
	}
}
