<%@ Control Language="C#" Inherits="EvlaRix.Platform.AddEditPageType" %>
<table class="form">
    <tr><th>Page</th><td><asp:DropDownList ID="ddlPage" runat="server" /></td></tr>
    <tr><th>Category</th><td><asp:DropDownList ID="ddlPageCategory" runat="server" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="chkEnabled" runat="server" Checked="true" /></td></tr>
</table>
