<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddSegment" %>
<table class="form">
    <tr><th>Name</th><td><asp:TextBox ID="txtName" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Enter the name." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revSegmentName" runat="server" ControlToValidate="txtName" ValidationExpression="^.{1,200}$" ErrorMessage="200 characters at most." Display="Dynamic" /></td></tr>
    <tr><th>Type</th><td><asp:DropDownList ID="ddlSegmentTypes" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSegmentTypes_SelectedIndexChanged" /></td></tr>
    <tr><th></th><td><asp:CheckBox ID="chkCappedApplicable" runat="server" Text="Capped" /></td></tr>
</table>
