/*
 * Edits two checkbox settings of the product image gallery: whether the product is used as the
 * gallery's first image, and whether the vendor image is shown. OnInit restores each box and its
 * stored Id from the matching setting. OnSave writes both states back with those Ids before the
 * base save.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
   public class ProductImageGallerySettings : DialogSettingBase
   {
      protected CheckBox chkValue;
      protected HiddenField hdnValue;

       protected CheckBox showVendorCheck;
       protected HiddenField showVendorHidden;


      public override string Title
      {
         get
         {
            return "Product Image Gallery";
         }
      }

      protected override void OnInit(EventArgs e)
      {
         base.OnInit(e);
         // With Settings null, both boxes keep their markup state and the hidden fields stay
         // unset. The two names are matched separately, so either may be absent.
         if (Settings != null)
         {
            foreach (ModuleInstanceSetting setting in Settings)
            {
               if (setting.Name == "ProductAsImageGalleryFirstImage")
               {
                  SetCheckBoxState(chkValue, hdnValue, setting);
               }
                if (setting.Name == "ProductImageGalleryDisplayVendorImage")
                {
                    SetCheckBoxState(showVendorCheck, showVendorHidden, setting);
                }
            }
         }
      }

      public override void OnSave()
      {         
            // GetCheckBoxState turns each box into the stored value, and the hidden field value
            // supplies the Id captured during OnInit.
            AddModuleSettingToCollection(hdnValue.Value, "ProductAsImageGalleryFirstImage",
               GetCheckBoxState(chkValue));

            AddModuleSettingToCollection(showVendorHidden.Value, "ProductImageGalleryDisplayVendorImage",
                GetCheckBoxState(showVendorCheck));

            base.OnSave();
      }
   }
}
