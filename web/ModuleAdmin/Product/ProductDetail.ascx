<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductDetail" %>
<table class="form">
    <tr><td><asp:Literal ID="ltlProductIdText" runat="server" Text="Product Id" /></td><td><asp:Literal ID="ltlProductId" runat="server" /></td></tr>
    <tr><td>Name</td><td><asp:TextBox ID="txtProductName" runat="server" Columns="60" /></td></tr>
    <tr><td>Catalog Number</td><td><asp:TextBox ID="txtCatalogNumber" runat="server" /></td></tr>
    <tr><td>Type</td><td><asp:DropDownList ID="ddlProductType" runat="server" /></td></tr>
    <tr><td>Status</td><td><asp:DropDownList ID="ddlStatus" runat="server" /></td></tr>
    <tr><td>Rank</td><td><asp:DropDownList ID="ddlProductRank" runat="server" /></td></tr>
    <tr><td>Default Rank</td><td><asp:DropDownList ID="ddlDefaultProductRank" runat="server" /></td></tr>
    <tr><td>Search Rank</td><td><asp:TextBox ID="txtSearchRank" runat="server" Text="0" />
        <asp:CompareValidator ID="cvSearchRank" runat="server" ControlToValidate="txtSearchRank" Operator="DataTypeCheck" Type="Double" ErrorMessage="Enter a number." Display="Dynamic" /></td></tr>
    <tr><td>Default Search Rank</td><td><asp:TextBox ID="txtDefaultSearchRank" runat="server" Text="0" />
        <asp:CompareValidator ID="cvDefaultSearchRank" runat="server" ControlToValidate="txtDefaultSearchRank" Operator="DataTypeCheck" Type="Double" ErrorMessage="Enter a number." Display="Dynamic" /></td></tr>
    <tr><td>Business Value</td><td><asp:TextBox ID="txtBusinessValue" runat="server" Text="0" />
        <asp:CompareValidator ID="cvBusinessValue" runat="server" ControlToValidate="txtBusinessValue" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" /></td></tr>
    <tr><td>Enabled</td><td><asp:CheckBox ID="chkProductEnable" runat="server" /></td></tr>
    <tr><td>Hidden</td><td><asp:CheckBox ID="chkHidden" runat="server" /></td></tr>
    <tr><td>Show in Matrix</td><td><asp:CheckBox ID="chkShowInMatrix" runat="server" /></td></tr>
    <tr><td>Show Detail Page</td><td><asp:CheckBox ID="chkShowDetailPage" runat="server" /></td></tr>
    <tr><td>Ignore in Rapid</td><td><asp:CheckBox ID="chkIgnoreInRapid" runat="server" /></td></tr>
    <tr id="fixedUrlRow" runat="server"><td>Fixed URL</td><td><asp:TextBox ID="txtFixedUrl" runat="server" Columns="60" /></td></tr>
    <tr id="includeInSitemapRow" runat="server"><td>Include in Sitemap</td><td><asp:CheckBox ID="includeInSitemap" runat="server" /></td></tr>
    <tr><td>Has Image</td><td><asp:CheckBox ID="chkHasImage" runat="server" /> <asp:FileUpload ID="fuImage" runat="server" />
        <asp:CheckBox ID="chkResizeImage" runat="server" Text="Make the image sizes" /><br />
        <asp:Image ID="imgProduct" runat="server" /></td></tr>
</table>
<asp:HiddenField ID="hdnHasImage" runat="server" />
<asp:HiddenField ID="hdnHasTemporaryImage" runat="server" />
<asp:HiddenField ID="hdnTemporaryFileName" runat="server" />
<asp:HiddenField ID="hdnGeneric" runat="server" />
<asp:Panel ID="pnlProductArticles" runat="server" />
