<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.FixedUrlControl" %>
<table class="form">
    <tr id="trFixedUrl" runat="server">
        <td>Fixed URL</td>
        <td><asp:TextBox ID="txtFixedUrl" runat="server" Width="400" /></td>
    </tr>
    <tr>
        <td>Page</td>
        <td>
            <asp:Label ID="lblSelectedPage" runat="server" />
            <asp:HiddenField ID="hdnSelectedPage" runat="server" />
            <asp:DropDownList ID="ddlPage" runat="server" />
            <asp:Button ID="btnSetPage" runat="server" Text="Set Page" OnClick="btnSetPage_Click" CausesValidation="false" />
        </td>
    </tr>
    <tr>
        <td>Include in Sitemap</td>
        <td><asp:CheckBox ID="includeInSitemap" runat="server" /></td>
    </tr>
    <tr>
        <td>Redirect</td>
        <td>
            <asp:HiddenField ID="enableUrlRedirectHidden" runat="server" />
            <asp:CheckBox ID="enableUrlRedirect" runat="server" Text="Enable URL redirect" />
            <asp:HiddenField ID="redirectUrlHidden" runat="server" />
            <asp:TextBox ID="redirectUrl" runat="server" Width="400" />
            <asp:CustomValidator ID="redirectUrlCustomValidator" runat="server" ControlToValidate="redirectUrl" Display="Dynamic" />
        </td>
    </tr>
</table>
