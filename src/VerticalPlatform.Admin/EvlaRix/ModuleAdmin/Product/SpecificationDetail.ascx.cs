/*
 * Sets up two popup links for adding specifications to a product: one opens the
 * product-specification popup and the other the category-related specification popup. OnInit
 * resolves the product id first, and both URL builders then read it from the field. The builders
 * must therefore run after that resolution, or they would carry 0.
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
	public class SpecificationDetail : ControlBase
	{
		#region member variable
		/// <summary>
		/// 0 when prid is missing. When prid is 0, it takes the model's product id if a product is
		/// loaded, so prid=0 with product 42 gives 42.
		/// </summary>
		private int _productId;
		#endregion

		protected HtmlGenericControl divOuterSpec;
		protected HyperLink lnkAddCategorySpecification;
		protected HyperLink lnkAddProductSpecification;

		#region event handlers
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
			{
				_productId = Convert.ToInt32(Request.QueryString["prid"], CultureInfo.InvariantCulture);
				if (_productId == 0 && ProductTabInformationModel.Product != null)
				{
					_productId = ProductTabInformationModel.Product.Id;
				}
			}
			SetAddSpecificationToProductPopupUrl(lnkAddProductSpecification);
			SetAddSpecificationToCategoryPopupUrl(lnkAddCategorySpecification);
		}
		#endregion

		/// <summary>
		/// Both builders pass only prid and differ solely in which popup they target. Neither adds
		/// a row index, unlike the related-product and vendor links.
		/// </summary>
		private void SetAddSpecificationToProductPopupUrl(HyperLink lnkSpecification)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("prid", _productId.ToString(CultureInfo.InvariantCulture));
			lnkSpecification.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ProductSpecification, parameters);
		}

		private void SetAddSpecificationToCategoryPopupUrl(HyperLink lnkSpecification)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("prid", _productId.ToString(CultureInfo.InvariantCulture));
			lnkSpecification.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.CategoryRelatedProductSpecification, parameters);
		}
	}
}
