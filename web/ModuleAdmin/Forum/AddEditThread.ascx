<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Forum.AddEditThread" %>
<table class="form">
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="ddlTopic" Text="Topic:" /></td>
        <td><asp:DropDownList ID="ddlTopic" runat="server" /></td>
    </tr>
    <tr>
        <td><asp:Label runat="server" AssociatedControlID="txtTitle" Text="Title:" /></td>
        <td>
            <asp:TextBox ID="txtTitle" runat="server" Columns="50" />
            <asp:RequiredFieldValidator ID="rfvTitle" runat="server" ControlToValidate="txtTitle" Display="Dynamic" ErrorMessage="Enter the title." />
        </td>
    </tr>
    <tr id="fixedUrlRow" runat="server">
        <td><asp:Label runat="server" AssociatedControlID="txtFixedUrl" Text="Fixed URL:" /></td>
        <td>
            <asp:TextBox ID="txtFixedUrl" runat="server" Columns="50" />
            <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" Display="Dynamic" ErrorMessage="Enter the fixed URL." />
            <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" Display="Dynamic"
                ValidationExpression="^[A-Za-z0-9/_.\-]+$" ErrorMessage="A fixed URL has letters, digits and / _ . - only." />
        </td>
    </tr>
    <tr>
        <td></td>
        <td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td>
    </tr>
</table>
