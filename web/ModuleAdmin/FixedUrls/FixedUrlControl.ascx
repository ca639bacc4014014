<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.FixedUrls.FixedUrlControl" %>
<table>
    <tr><td>Fixed URL</td><td>
        <asp:TextBox ID="txtUrl" runat="server" Columns="60" />
        <asp:RequiredFieldValidator ID="rfvUrl" runat="server" ControlToValidate="txtUrl" ErrorMessage="Please enter a fixed url." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revUrl" runat="server" ControlToValidate="txtUrl" ValidationExpression="^/[^\s]*$" ErrorMessage="A fixed url starts with / and has no spaces." Display="Dynamic" />
    </td></tr>
    <tr><td>Query string</td><td><asp:TextBox ID="txtQueryString" runat="server" Columns="60" /></td></tr>
</table>
