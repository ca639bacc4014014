<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Forum.AddEditPost" %>
<table class="form">
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtSubject" Text="Subject:" /></td>
        <td>
            <asp:TextBox ID="txtSubject" runat="server" Columns="50" />
            <asp:RequiredFieldValidator ID="rfvSubject" runat="server" ControlToValidate="txtSubject" Display="Dynamic" ErrorMessage="Enter the subject." />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtBody" Text="Post:" /></td>
        <td>
            <asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" Rows="6" Columns="50" />
            <asp:RequiredFieldValidator ID="rfvBody" runat="server" ControlToValidate="txtBody" Display="Dynamic" ErrorMessage="Enter the post." />
        </td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtAdminNote" Text="Admin note:" /></td>
        <td><asp:TextBox ID="txtAdminNote" runat="server" TextMode="MultiLine" Rows="3" Columns="50" /></td>
    </tr>
    <tr>
        <td></td>
        <td><asp:CheckBox ID="chkPostEnabled" runat="server" Text="Enabled" Checked="true" /></td>
    </tr>
</table>
