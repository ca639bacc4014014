<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.ParameterControl" %>
<p><asp:HyperLink ID="quickLinksButton" runat="server" Text="Quick Links" CssClass="aDialog" /></p>
<table id="tableShowSearchPanel" runat="server" class="form">
        <tr><td>Search panel category</td><td><asp:DropDownList ID="ddlSearchPanelCategory" runat="server" /></td></tr>
        <tr><td>Override category page title</td><td><asp:RadioButtonList ID="rblOverrideCategoryPageTitle" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
</table>
<div id="fixedGuidedBrowses" runat="server">
    <h3>Fixed Guided Browses</h3>
    <asp:HyperLink ID="addFixedGuidedBrowse" runat="server" Text="Add Fixed Guided Browse" CssClass="aDialog" />
    <asp:GridView ID="fixedGuidedBrowseList" runat="server" AutoGenerateColumns="false" CssClass="grid"
        OnRowCommand="fixedGuidedBrowseList_RowCommand" OnRowDataBound="fixedGuidedBrowseList_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="Id" DataField="Id" />
            <asp:BoundField HeaderText="Name" DataField="Name" />
            <asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="category" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="editButton" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="removeButton" runat="server" Text="Remove" CommandName="RemoveFixedGuidedBrowseSetting" CausesValidation="false" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:Button ID="applyChanges" runat="server" Text="Apply Changes" OnClick="applyChanges_Click" CausesValidation="false" />
</div>
<table id="tableLeafParameters" runat="server" visible="false" class="form">
        <tr><td>Specification length</td><td><asp:RadioButton ID="rdbInheritSpecLength" runat="server" GroupName="txtSpecLength" Text="Inherit" Checked="true" /><asp:RadioButton ID="rdbSpecifySpecLength" runat="server" GroupName="txtSpecLength" Text="Specify" /><asp:TextBox ID="txtSpecLength" runat="server" /><asp:CompareValidator ID="cvSpecLength" runat="server" ControlToValidate="txtSpecLength" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /></td></tr>
        <tr><td>Request button text</td><td><asp:RadioButton ID="rdbInheritButtonText" runat="server" GroupName="txtButtonText" Text="Inherit" Checked="true" /><asp:RadioButton ID="rdbSpecifyButtonText" runat="server" GroupName="txtButtonText" Text="Specify" /><asp:TextBox ID="txtButtonText" runat="server" /></td></tr>
        <tr><td>Request all button text</td><td><asp:RadioButton ID="rdbInheritAllButtonText" runat="server" GroupName="txtAllButtonText" Text="Inherit" Checked="true" /><asp:RadioButton ID="rdbSpecifyAllButtonText" runat="server" GroupName="txtAllButtonText" Text="Specify" /><asp:TextBox ID="txtAllButtonText" runat="server" /></td></tr>
        <tr><td>Selected items message</td><td><asp:RadioButton ID="rdbInheritSelectedInfo" runat="server" GroupName="txtSelectedInfoText" Text="Inherit" Checked="true" /><asp:RadioButton ID="rdbSpecifySelectedInfo" runat="server" GroupName="txtSelectedInfoText" Text="Specify" /><asp:TextBox ID="txtSelectedInfoText" runat="server" /></td></tr>
        <tr><td>Specification rows</td><td><asp:TextBox ID="txtNoOfRows" runat="server" Width="60" /><asp:CompareValidator ID="cvNoOfRows" runat="server" ControlToValidate="txtNoOfRows" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /></td></tr>
        <tr><td>Vendor profile link</td><td><asp:RadioButtonList ID="rblVendorProfileLink" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Request information link</td><td><asp:RadioButtonList ID="rbdlShowRequestInformationLink" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Secondary product actions</td><td><asp:RadioButtonList ID="rblShowSecondaryAction" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Direct click through</td><td><asp:RadioButtonList ID="rblDirectClickTrough" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Related product images</td><td><asp:RadioButtonList ID="rblDisplayRelatedProductImages" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Catalog number in metadata</td><td><asp:CheckBoxList ID="includeCatalogNumberSettings" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Quantity in metadata</td><td><asp:CheckBoxList ID="includeQuantitySettings" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Image in compare page</td><td><asp:RadioButtonList ID="rblShowImageInComparePage" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Manufacturer</td><td><asp:RadioButtonList ID="rblShowManufacturer" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Distributor</td><td><asp:RadioButtonList ID="rblShowDistributor" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Specification</td><td><asp:RadioButtonList ID="rblShowSpecification" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Item price</td><td><asp:RadioButtonList ID="rblShowItemPrice" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Link to item detail</td><td><asp:RadioButtonList ID="rblShowLinkToItemDetail" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Link to content association</td><td><asp:RadioButtonList ID="rblShowLinkToContentAssociation" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Link to vendor product page</td><td><asp:RadioButtonList ID="rblShowLinkToVendorProductPage" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Request info for all button</td><td><asp:RadioButtonList ID="rblShowRequestInfoForAllButton" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Horizontal request info for all button</td><td><asp:RadioButtonList ID="rblShowHorizontalRequestInfoForAllButton" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Vertically stacked matrix images</td><td><asp:RadioButtonList ID="rblShowVerticalMatrixImages" runat="server" RepeatDirection="Horizontal" /></td></tr>
        <tr><td>Vendor address</td><td><asp:RadioButtonList ID="rblShowVendorAddress" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Column based matrix</td><td><asp:RadioButtonList ID="rblColumnBasedMatrix" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Category level leads</td><td><asp:RadioButtonList ID="rblCategoryLevelLeads" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Missing products</td><td><asp:RadioButtonList ID="rblDisplayMissingProducts" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Ratings</td><td><asp:RadioButtonList ID="rblDisplayRatings" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Citations</td><td><asp:RadioButtonList ID="showCitationsOptions" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
</table>
<table class="form">
        <tr><td>Featured item count</td><td><asp:TextBox ID="txtFeaturedItemCount" runat="server" Width="60" /><asp:CompareValidator ID="cmpvFeaturedCount" runat="server" ControlToValidate="txtFeaturedItemCount" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /></td></tr>
        <tr><td>Featured relevancy %</td><td><asp:TextBox ID="txtFeaturedRelavancyPercentage" runat="server" Width="60" /><asp:CompareValidator ID="cmpvFeaturedRelavancy" runat="server" ControlToValidate="txtFeaturedRelavancyPercentage" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /><asp:RangeValidator ID="rnvFeaturedRelavancy" runat="server" ControlToValidate="txtFeaturedRelavancyPercentage" Type="Integer" MinimumValue="0" MaximumValue="100" ErrorMessage="Out of range." Display="Dynamic" /></td></tr>
        <tr><td>Completeness multiplier %</td><td><asp:TextBox ID="txtCompletenessMultiplier" runat="server" Width="60" /><asp:CompareValidator ID="cmpvCompletenessMultiplier" runat="server" ControlToValidate="txtCompletenessMultiplier" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /><asp:RangeValidator ID="rnvCompletenessMultiplier" runat="server" ControlToValidate="txtCompletenessMultiplier" Type="Integer" MinimumValue="0" MaximumValue="1000" ErrorMessage="Out of range." Display="Dynamic" /></td></tr>
        <tr><td>Business value multiplier %</td><td><asp:TextBox ID="txtBusinessValueMultiplier" runat="server" Width="60" /><asp:CompareValidator ID="cmpvBusinessValueMultiplier" runat="server" ControlToValidate="txtBusinessValueMultiplier" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /><asp:RangeValidator ID="rnvBusinessValueMultiplier" runat="server" ControlToValidate="txtBusinessValueMultiplier" Type="Integer" MinimumValue="0" MaximumValue="1000" ErrorMessage="Out of range." Display="Dynamic" /></td></tr>
        <tr><td>Vendor compression</td><td><asp:RadioButtonList ID="rblEnableVendorCompression" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Vendors per page</td><td><asp:TextBox ID="txtVendorsPerPage" runat="server" Width="60" /><asp:CompareValidator ID="cmvVendorsPerPage" runat="server" ControlToValidate="txtVendorsPerPage" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /></td></tr>
        <tr><td>Vendor compression initial count</td><td><asp:TextBox ID="txtVendorCompressionInitialCount" runat="server" Width="60" /><asp:CompareValidator ID="cmvVendorCompressionInitialCount" runat="server" ControlToValidate="txtVendorCompressionInitialCount" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /><asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtVendorCompressionInitialCount" Type="Integer" MinimumValue="0" MaximumValue="1000" ErrorMessage="Out of range." Display="Dynamic" /></td></tr>
        <tr><td>Vendor compression expand count</td><td><asp:TextBox ID="txtVendorCompressionExpandCount" runat="server" Width="60" /><asp:CompareValidator ID="cmvVendorCompressionExpandCount" runat="server" ControlToValidate="txtVendorCompressionExpandCount" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a number." Display="Dynamic" /><asp:RangeValidator ID="rnvVendorCompressionExpandCount" runat="server" ControlToValidate="txtVendorCompressionExpandCount" Type="Integer" MinimumValue="0" MaximumValue="1000" ErrorMessage="Out of range." Display="Dynamic" /></td></tr>
        <tr><td>Single guided browse image</td><td><asp:RadioButtonList ID="addSingleImageClassRadio" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
</table>
<table id="tableGuidedBrowseParameters" runat="server" visible="false" class="form">
        <tr><td>Show search text</td><td><asp:RadioButtonList ID="showSearchText" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Naming rule</td><td><asp:TextBox ID="txtSearchCategoryNamingRule" runat="server" Width="400" /></td></tr>
        <tr><td>Search panel title</td><td><asp:TextBox ID="txtSearchPanelTitle" runat="server" /></td></tr>
        <tr><td>Override page title</td><td><asp:RadioButtonList ID="rblOverridePageTitle" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Vendor filter</td><td><asp:RadioButtonList ID="rblDisplayVendorFilter" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Vendor filter panel filtering</td><td><asp:RadioButtonList ID="VendorFilterFiltering" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="True" Text="Yes" /><asp:ListItem Value="False" Text="No" Selected="True" /></asp:RadioButtonList></td></tr>
        <tr><td>Description (singular)</td><td><asp:TextBox ID="txtCategoryDescriptionSingular" runat="server" /></td></tr>
        <tr><td>Description (plural)</td><td><asp:TextBox ID="txtCategoryDescriptionPlural" runat="server" /></td></tr>
        <tr><td>Show products initially</td><td><asp:CheckBox ID="defaultShowProductsInInitialView" runat="server" /></td></tr>
        <tr><td>Default search text</td><td><asp:TextBox ID="defaultSearchText" runat="server" /></td></tr>
        <tr><td>Default search aspect</td><td><asp:DropDownList ID="defaultSearchAspect" runat="server" /></td></tr>
        <tr><td>Default search options</td><td><asp:TextBox ID="defaultSearchOptionSelector" runat="server" Width="80" /> <asp:Button ID="addSearchOption" runat="server" Text="Add" OnClick="addSearchOption_click" CausesValidation="false" /> <asp:Button ID="removeSearchOption" runat="server" Text="Remove" OnClick="removeSearchOption_click" CausesValidation="false" /><br /><asp:ListBox ID="defaultSearchOptions" runat="server" /></td></tr>
</table>
