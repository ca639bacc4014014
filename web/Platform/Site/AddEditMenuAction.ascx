<%@ Control Language="C#" Inherits="EvlaRix.Platform.Site.AddEditMenuAction" %>
<table class="form">
    <tr><th>Action</th><td><asp:DropDownList ID="menuActionTypeList" runat="server" />
        <asp:RequiredFieldValidator ID="rfvMenuActionType" runat="server" ControlToValidate="menuActionTypeList" InitialValue="-1" ErrorMessage="Choose an action." Display="Dynamic" /></td></tr>
    <tr><th>Text</th><td><asp:TextBox ID="menuActionText" runat="server" /></td></tr>
    <tr><th>CSS class</th><td><asp:TextBox ID="cssClassCustomText" runat="server" /></td></tr>
    <tr><th>Enabled</th><td><asp:CheckBox ID="enabledCheckbox" runat="server" Checked="true" /></td></tr>
</table>
