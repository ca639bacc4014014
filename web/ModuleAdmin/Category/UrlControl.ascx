<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.UrlControl" %>
<table class="form">
    <tr>
        <td>External URL</td>
        <td><asp:TextBox ID="txtUrl" runat="server" Width="400" /></td>
    </tr>
    <tr>
        <td>Open in New Window</td>
        <td><asp:CheckBox ID="chkOpeninNewWindow" runat="server" /></td>
    </tr>
</table>
