<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.FixedUrls.FixedUrlSettingControl" %>
<asp:HiddenField ID="hdnBehindLead" runat="server" />
<asp:HiddenField ID="hdnRegistrationNotRequired" runat="server" />
<asp:HiddenField ID="hdnCategoryId" runat="server" />
<asp:HiddenField ID="hdnProductId" runat="server" />
<asp:HiddenField ID="hdnLeadType" runat="server" />
<asp:HiddenField ID="hdnBehindLogin" runat="server" />
<asp:HiddenField ID="loginPopupLoadTimeoutHidden" runat="server" />
<asp:HiddenField ID="hdnPassword" runat="server" />
<asp:HiddenField ID="enableUrlRedirectHidden" runat="server" />
<asp:HiddenField ID="redirectUrlHidden" runat="server" />
<table>
    <tr><td></td><td><asp:CheckBox ID="chkBehindLead" runat="server" Text="Behind lead" /></td></tr>
    <tr><td></td><td>
        <div id="dvRegistrationNotRequired" runat="server" visible="false">
            <asp:CheckBox ID="chkRegistrationNotRequired" runat="server" Text="Registration not required to submit the lead" />
        </div>
    </td></tr>
    <tr><td>Category id</td><td>
        <asp:TextBox ID="txtCategoryId" runat="server" />
        <asp:CustomValidator ID="cvCategoryId" runat="server" ErrorMessage="Please enter category id." Display="Dynamic" />
    </td></tr>
    <tr><td>Product id</td><td>
        <asp:TextBox ID="txtProductId" runat="server" />
        <asp:CustomValidator ID="cvProductId" runat="server" ErrorMessage="Please enter product id." Display="Dynamic" />
    </td></tr>
    <tr><td>Lead type</td><td>
        <asp:DropDownList ID="ddlLeadType" runat="server" />
        <asp:CustomValidator ID="cvLeadType" runat="server" ErrorMessage="Please select lead type." Display="Dynamic" />
    </td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkBehindLogin" runat="server" Text="Behind login" /></td></tr>
    <tr><td>Login popup load timeout</td><td><asp:TextBox ID="loginPopupLoadTimeout" runat="server" /></td></tr>
    <tr><td>Password</td><td>
        <asp:TextBox ID="txtPassword" runat="server" />
        <asp:CustomValidator ID="cvPassword" runat="server" ErrorMessage="Please enter a password." Display="Dynamic" />
    </td></tr>
    <tr><td></td><td><asp:CheckBox ID="enableUrlRedirect" runat="server" Text="Redirect" /></td></tr>
    <tr><td>Redirect URL</td><td>
        <asp:TextBox ID="redirectUrl" runat="server" Columns="60" />
        <asp:CustomValidator ID="redirectUrlCustomValidator" runat="server" ErrorMessage="Please enter a redirect url." Display="Dynamic" />
    </td></tr>
</table>
