<%@ Control Language="C#" Inherits="EvlaRix.Platform.AddApplicationMessage" %>
<table class="form">
    <tr><th>Site</th><td><asp:DropDownList ID="ddlSites" runat="server" /></td></tr>
    <tr><th>Application</th><td><asp:DropDownList ID="ddlApplicationTypes" runat="server" /></td></tr>
    <tr><th>Type</th><td><asp:DropDownList ID="ddlMessageTypes" runat="server" /></td></tr>
    <tr><th>Start date</th><td><asp:TextBox ID="txtStartDate" runat="server" /> (MM/dd/yyyy; empty: today)</td></tr>
    <tr><th>End date</th><td><asp:TextBox ID="txtEndDate" runat="server" /> (MM/dd/yyyy; empty: no end)</td></tr>
    <tr><th>Message</th><td><asp:TextBox ID="txtMessage" runat="server" TextMode="MultiLine" Rows="4" Columns="50" />
        <asp:RequiredFieldValidator ID="rfvMessage" runat="server" ControlToValidate="txtMessage" ErrorMessage="Enter the message." Display="Dynamic" /></td></tr>
    <tr><th>Show</th><td><asp:CheckBox ID="chkShow" runat="server" Checked="true" /></td></tr>
</table>
