<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionVendorSpecial" %>
<table>
    <tr><td>Title</td><td><asp:TextBox ID="txtTitle" runat="server" MaxLength="255" />
        <asp:RequiredFieldValidator ID="rfvTitle" runat="server" ControlToValidate="txtTitle" ErrorMessage="Please enter a title." Display="Dynamic" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" MaxLength="2000" />
        <asp:RequiredFieldValidator ID="rvrDescription" runat="server" ControlToValidate="txtDescription" ErrorMessage="Please enter a description." Display="Dynamic" /></td></tr>
    <tr><td>Image</td><td><asp:Image ID="imgLogo" runat="server" /> <asp:FileUpload ID="fuLogo" runat="server" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" />
