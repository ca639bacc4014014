<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.DirectorySettings" %>
<table class="form">
    <tr><th>Display Category Image</th><td><asp:CheckBox ID="chkDisplayCategoryImage" runat="server" /><asp:HiddenField ID="hdnDisplayCategoryImage" runat="server" /></td></tr>
    <tr><th>Thumbnail Size</th><td><asp:DropDownList ID="thumbnailSizeDropdown" runat="server" /><asp:HiddenField ID="thumbnailSizeHidden" runat="server" /></td></tr>
    <tr><th>Display Short Name</th><td><asp:CheckBox ID="chkDisplayShortName" runat="server" /><asp:HiddenField ID="hdnDisplayShortName" runat="server" /></td></tr>
    <tr><th>Enabled Product Count</th><td><asp:CheckBox ID="chkEnabledProductCount" runat="server" /><asp:HiddenField ID="hdnEnableProductCount" runat="server" /></td></tr>
    <tr><th>Category Level Product Display</th><td><asp:CheckBox ID="chkCategoryLevelProductDisplay" runat="server" /><asp:HiddenField ID="hdnCategoryLevelProductDisplay" runat="server" /></td></tr>
    <tr><th>Child Two Columns</th><td><asp:CheckBox ID="chkChildTwoColumns" runat="server" /><asp:HiddenField ID="hdnChildTwoColumns" runat="server" /></td></tr>
    <tr><th>Enable Sub Home</th><td><asp:CheckBox ID="chkEnableSubHome" runat="server" /><asp:HiddenField ID="hdnEnableSubHome" runat="server" /></td></tr>
    <tr><th>Sub Home Title Prefix</th><td><asp:CheckBox ID="chkSubHomeTitlePrefix" runat="server" /><asp:HiddenField ID="hdnSubHomeTitlePrefix" runat="server" /></td></tr>
    <tr><th>Subhome Normal View</th><td><asp:CheckBox ID="chkSubhomeNormalView" runat="server" /><asp:HiddenField ID="hdnSubhomeNormalView" runat="server" /></td></tr>
    <tr><th>Subhome Digest Length</th><td><asp:TextBox ID="txtSubhomeDigestLength" runat="server" /><asp:CompareValidator ID="cpvSubhomeDigestLength" runat="server" ControlToValidate="txtSubhomeDigestLength" ErrorMessage="Enter a valid subhome digest length." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /><asp:HiddenField ID="hdnSubHomeDigestLength" runat="server" /></td></tr>
    <tr><th>Manual Category</th><td><asp:TextBox ID="txtManualCategory" runat="server" /><asp:Button ID="btnAddCategory" runat="server" Text="Add Category" CausesValidation="false" OnClick="btnAddCategory_Click" /></td></tr>
    <tr><th>Categories</th><td><asp:ListBox ID="lstCategories" runat="server" Rows="5" /><asp:Button ID="btnRemoveCategory" runat="server" Text="Remove Category" CausesValidation="false" OnClick="btnRemoveCategory_Click" /><asp:HiddenField ID="hdnManualCategoryListing" runat="server" /></td></tr>
    <tr><th>Normal View</th><td><asp:CheckBox ID="chkNormalView" runat="server" /><asp:HiddenField ID="hdnNormalView" runat="server" /></td></tr>
    <tr><th>Digest Length</th><td><asp:TextBox ID="txtDigestLength" runat="server" /><asp:CompareValidator ID="cpvDigestLength" runat="server" ControlToValidate="txtDigestLength" ErrorMessage="Enter a valid digest length." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /><asp:HiddenField ID="hdnDigestLength" runat="server" /></td></tr>
    <tr><th>Default Title Prefix</th><td><asp:TextBox ID="txtDefaultTitlePrefix" runat="server" /><asp:HiddenField ID="hdnDefaultTitlePrefix" runat="server" /></td></tr>
    <tr><th>Directory Description</th><td><asp:TextBox ID="txtDirectoryDescription" runat="server" /><asp:HiddenField ID="hdnDirectoryDescription" runat="server" /><asp:HiddenField ID="hdnTabIndex" runat="server" /></td></tr>
</table>
