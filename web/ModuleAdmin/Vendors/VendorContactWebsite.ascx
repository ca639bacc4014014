<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorContactWebsite" %>
<table class="form">
    <tr><td>Website type</td><td><asp:DropDownList ID="DdlWebsiteTypeList" runat="server" /></td></tr>
    <tr>
        <td>Display name</td>
        <td><asp:TextBox ID="txtWebsiteDisplayName" runat="server" Width="300" /> <asp:RequiredFieldValidator ID="rfvWebsiteDisplayName" runat="server" ControlToValidate="txtWebsiteDisplayName" ErrorMessage="Please enter a display name." Display="Dynamic" /></td>
    </tr>
    <tr>
        <td>URL</td>
        <td>
            <asp:TextBox ID="txtWebsite" runat="server" Width="300" />
            <asp:RequiredFieldValidator ID="rfvWebsite" runat="server" ControlToValidate="txtWebsite" ErrorMessage="Please enter a url." Display="Dynamic" />
            <asp:RegularExpressionValidator ID="revWebsite" runat="server" ControlToValidate="txtWebsite" ValidationExpression="^https?://.+$" ErrorMessage="Please enter a valid url." Display="Dynamic" />
        </td>
    </tr>
</table>
<asp:Button ID="BtnAddWebsite" runat="server" Text="Add Website" OnClick="BtnAddWebsite_Click" />
<asp:GridView ID="GVWebsites" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="GVWebsites_RowDataBound" OnRowCommand="GVWebsites_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Label ID="lblWebsiteType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Display Name"><ItemTemplate><asp:Label ID="lblWebsiteDisplayName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="URL"><ItemTemplate><asp:Label ID="lblWebsite" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveWebsite" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
