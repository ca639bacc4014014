<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Files.FileControl" %>
<table>
    <tr><td>File name</td><td>
        <asp:TextBox ID="txtFileName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvFileName" runat="server" ControlToValidate="txtFileName" ErrorMessage="File name required." Display="Dynamic" />
    </td></tr>
    <tr><td>MIME type</td><td>
        <asp:TextBox ID="txtMimeType" runat="server" />
        <asp:RequiredFieldValidator ID="rfvMimeType" runat="server" ControlToValidate="txtMimeType" ErrorMessage="MIME type required." Display="Dynamic" />
    </td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" CssClass="error" />
