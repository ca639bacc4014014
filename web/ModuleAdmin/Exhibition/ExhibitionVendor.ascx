<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionVendor" %>
<%@ Register Src="~/Controls/ContentList.ascx" TagPrefix="uc" TagName="ContentList" %>
<table>
    <tr><td>Vendor</td><td><uc:ContentList ID="clVendors" runat="server" ControlContentType="Vendor" EnableContentIdInput="true" /></td></tr>
    <tr><td>Booth</td><td><asp:TextBox ID="txtBoothNumber" runat="server" MaxLength="100" /></td></tr>
    <tr><td>Fixed URL</td><td><asp:TextBox ID="txtFixedUrl" runat="server" Columns="50" />
        <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ErrorMessage="Please enter a fixed url." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ValidationExpression="^/[^\s]*$"
            ErrorMessage="A fixed url starts with / and has no spaces." Display="Dynamic" /></td></tr>
    <tr><td>Article</td><td><uc:ContentList ID="clArticle" runat="server" ControlContentType="Article" EnableContentIdInput="true" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" MaxLength="2000" /></td></tr>
    <tr><td>Categories</td><td><asp:CheckBoxList ID="chklCategories" runat="server" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
    <tr><td>Logo</td><td><asp:Image ID="imgLogo" runat="server" /> <asp:FileUpload ID="fuLogo" runat="server" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" />
