<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.FixedUrlControl" %>
<table class="form">
    <tr>
        <td>Fixed URL</td>
        <td>
            <asp:TextBox ID="txtFixedUrl" runat="server" Width="400" />
            <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ErrorMessage="Please enter a fixed url." Display="Dynamic" />
            <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ValidationExpression="^((?:\/[a-zA-Z0-9]+(?:_[a-zA-Z0-9]+)*(?:\-[a-zA-Z0-9]+)*)+)/$" ErrorMessage="Fixed url is not in correct format." Display="Dynamic" />
        </td>
    </tr>
</table>
