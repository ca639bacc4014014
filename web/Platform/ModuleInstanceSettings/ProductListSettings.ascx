<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ProductListSettings" %>
<div id="divMode" runat="server">
    Filtering Mode <asp:DropDownList ID="ddlFilteringMode" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFilteringMode_SelectedIndexChanged" /><asp:HiddenField ID="hdnFilteringMode" runat="server" />
</div>
<div id="divAutomaticFiltering" runat="server">
    Filter By <asp:CheckBoxList ID="chklstAutomaticFilter" runat="server" /><asp:HiddenField ID="hdnAutomaticFilter" runat="server" />
</div>
<div id="divManualFiltering" runat="server">
    <asp:CheckBox ID="chkDisplayFeaturedProducts" runat="server" Text="Display Featured Products" AutoPostBack="true" OnCheckedChanged="chkDisplayFeaturedProducts_CheckedChanged" /><asp:HiddenField ID="hdnDisplayFeaturedProducts" runat="server" />
    <div id="divFeaturedProducts" runat="server" visible="false">
        Product Id <asp:TextBox ID="txtFeaturedProducts" runat="server" /><asp:Button ID="btnAddFeaturedProducts" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddFeaturedProducts_Click" />
        <asp:ListBox ID="lstFeaturedProducts" runat="server" Rows="5" /><asp:HiddenField ID="hdnFeaturedProducts" runat="server" />
        <asp:Button ID="btnFeaturedMoveUp" runat="server" Text="Up" CausesValidation="false" OnClick="btnFeaturedMoveUp_Click" /><asp:Button ID="btnFeaturedMoveDown" runat="server" Text="Down" CausesValidation="false" OnClick="btnFeaturedMoveDown_Click" /><asp:Button ID="btnFeaturedRemove" runat="server" Text="Remove" CausesValidation="false" OnClick="btnFeaturedRemove_Click" />
    </div>
    <div id="divFilterCategories" runat="server">
        Category Id <asp:TextBox ID="txtCategory" runat="server" /><asp:Button ID="btnAddCategory" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddCategory_Click" />
        <asp:ListBox ID="lstCategories" runat="server" Rows="5" /><asp:HiddenField ID="hdnCategories" runat="server" /><asp:Button ID="btnRemoveCategory" runat="server" Text="Remove" CausesValidation="false" OnClick="btnRemoveCategory_Click" />
        Ranks <asp:CheckBoxList ID="chklstRank" runat="server" /><asp:HiddenField ID="hdnRank" runat="server" />
    </div>
</div>
<div id="divPaging" runat="server">
    <asp:CheckBox ID="chkEnablePaging" runat="server" Text="Enable Paging" /><asp:HiddenField ID="hdnEnablePaging" runat="server" />
    Page Size <asp:TextBox ID="txtPageSize" runat="server" /><asp:HiddenField ID="hdnPagingSize" runat="server" /><asp:CompareValidator ID="cpvPagingSize" runat="server" ControlToValidate="txtPageSize" ErrorMessage="Enter a valid page size." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" />
</div>
<div id="divSubhomes" runat="server">
    <asp:CheckBox ID="chkSubHomeFilter" runat="server" Text="Sub-home Filtering" /><asp:HiddenField ID="hdnSubHomeFilter" runat="server" />
    <asp:CheckBox ID="chkSubhomeTitle" runat="server" Text="Display Sub-home Prefix" /><asp:HiddenField ID="hdnSubhomeTitle" runat="server" />
    Default Title Prefix <asp:TextBox ID="txtDefaultTitlePrefix" runat="server" /><asp:HiddenField ID="hdnDefaultTitlePrefix" runat="server" />
</div>
<div id="divSettings" runat="server">
    <table class="form">
        <tr><th>Product List Display Settings</th><td><asp:DropDownList ID="ddlProductListSetting" runat="server" /><asp:Button ID="btnAddProductListSetting" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddProductListSetting_Click" /></td></tr>
        <tr><th></th><td><asp:ListBox ID="lstProductListDisplaySetting" runat="server" Rows="6" /><asp:Button ID="btnMoveUp" runat="server" Text="Up" CausesValidation="false" OnClick="btnMoveUp_Click" /><asp:Button ID="btnMoveDown" runat="server" Text="Down" CausesValidation="false" OnClick="btnMoveDown_Click" /><asp:Button ID="btnRemove" runat="server" Text="Remove" CausesValidation="false" OnClick="btnRemove_Click" /><asp:HiddenField ID="hdnProductListDisplaySettings" runat="server" /></td></tr>
        <tr><th>Product Links Go To</th><td><asp:RadioButton ID="rdoProductDetails" runat="server" GroupName="productLink" Text="Product Detail" Checked="true" /><asp:RadioButton ID="rdoLeadForm" runat="server" GroupName="productLink" Text="Lead Form" /><asp:HiddenField ID="hdnRedirectionPageSettingId" runat="server" /></td></tr>
        <tr><th>Product Description Length</th><td><asp:TextBox ID="txtDescriptionLength" runat="server" /><asp:HiddenField ID="hdnDescriptionLength" runat="server" /><asp:CompareValidator ID="cpvDescriptionLength" runat="server" ControlToValidate="txtDescriptionLength" ErrorMessage="Enter a valid description length." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /></td></tr>
        <tr><th>Thumbnail Image Size</th><td><asp:DropDownList ID="ddlThumbnailSize" runat="server" /><asp:HiddenField ID="hdnThumbnailSize" runat="server" /></td></tr>
    </table>
</div>
<div id="divSorting" runat="server">
    Sort Products By <asp:DropDownList ID="ddlProductSorting" runat="server" /><asp:HiddenField ID="hdnSortParameter" runat="server" />
    Max Number Of Products <asp:TextBox ID="maxNumberOfProducts" runat="server" /><asp:HiddenField ID="hiddenFieldMaxProducts" runat="server" /><asp:CompareValidator ID="cpvMaxProducts" runat="server" ControlToValidate="maxNumberOfProducts" ErrorMessage="Enter a valid number of products." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" />
</div>
