<%@ Control Language="C#" Inherits="EvlaRix.Platform.Site.AddEditCustomProperty" AutoEventWireup="true" %>
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="txtPropertyName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvPropertyName" runat="server" ControlToValidate="txtPropertyName" ErrorMessage="Enter the property's name." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revPropertyName" runat="server" ControlToValidate="txtPropertyName" ValidationExpression="^[A-Za-z][A-Za-z0-9 _]*$" ErrorMessage="Letters, digits, spaces and _ only." Display="Dynamic" /></td></tr>
    <tr><th>Data type</th><td><asp:DropDownList ID="ddlDataType" runat="server" /></td></tr>
    <tr><th>Nullable</th><td><asp:CheckBox ID="chkIsNullable" runat="server" /></td></tr>
</table>
<asp:Label ID="lblMessage" runat="server" EnableViewState="false" />
