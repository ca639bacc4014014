<%@ Control Language="C#" Inherits="EvlaRix.Platform.AddModuleInstance" %>
<table class="form">
    <tr><th>Module</th><td><asp:DropDownList ID="ddlModuleList" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="" Text="" /></asp:DropDownList></td></tr>
    <tr><th>Title</th><td><asp:TextBox ID="txtModuleTitle" runat="server" /></td></tr>
    <tr><th>Title link</th><td><asp:TextBox ID="txtTitleLinkUrl" runat="server" /></td></tr>
    <tr><th>Pane</th><td><asp:DropDownList ID="ddlModulePane" runat="server"><asp:ListItem Value="" Text="" /></asp:DropDownList></td></tr>
    <tr><th>CSS class</th><td><asp:TextBox ID="txtCustomStyle" runat="server" /></td></tr>
    <tr><th>Sort order</th><td><asp:TextBox ID="txtSortOrder" runat="server" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="chkModuleEnabled" runat="server" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
