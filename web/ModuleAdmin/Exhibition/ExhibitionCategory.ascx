<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionCategory" %>
<table>
    <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" MaxLength="255" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="Dynamic" /></td></tr>
    <tr><td>Fixed URL</td><td><asp:TextBox ID="txtFixedUrl" runat="server" Columns="50" />
        <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ErrorMessage="Please enter a fixed url." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ValidationExpression="^/[^\s]*$"
            ErrorMessage="A fixed url starts with / and has no spaces." Display="Dynamic" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" MaxLength="2000" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
    <tr><td>Sort order</td><td><asp:TextBox ID="txtSortOrder" runat="server" />
        <asp:CompareValidator ID="cvSortOrder" runat="server" ControlToValidate="txtSortOrder" Operator="DataTypeCheck" Type="Integer" ErrorMessage="A number." Display="Dynamic" /></td></tr>
    <tr><td>Image</td><td><asp:Image ID="imgLogo" runat="server" /> <asp:FileUpload ID="fuLogo" runat="server" /></td></tr>
</table>
