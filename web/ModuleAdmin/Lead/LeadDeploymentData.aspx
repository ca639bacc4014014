<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Lead.LeadDeploymentData" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Lead deployment data</h1>
    <p>The e-mail that takes the site's leads to their vendors.</p>
    <asp:HiddenField ID="hdnLeadDeployDataId" runat="server" />
    <table class="form">
        <tr><th>From name</th><td><asp:TextBox ID="txtFromName" runat="server" />
            <asp:RequiredFieldValidator ID="rfvFromName" runat="server" ControlToValidate="txtFromName" ErrorMessage="Please enter the sender's name." Display="Dynamic" /></td></tr>
        <tr><th>From e-mail</th><td><asp:TextBox ID="txtFromEmail" runat="server" />
            <asp:CustomValidator ID="emailAddressValidator" runat="server" ControlToValidate="txtFromEmail" ErrorMessage="Please enter a valid e-mail address." Display="Dynamic" /></td></tr>
        <tr><th>Subject</th><td><asp:TextBox ID="txtSubject" runat="server" Columns="60" />
            <asp:RequiredFieldValidator ID="rfvSubject" runat="server" ControlToValidate="txtSubject" ErrorMessage="Please enter a subject." Display="Dynamic" /></td></tr>
        <tr><th>Body</th><td><asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" Rows="8" Columns="60" /></td></tr>
        <tr><th>SMTP server</th><td><asp:TextBox ID="txtSmtpServer" runat="server" />
            <asp:RequiredFieldValidator ID="rfvSmtpServer" runat="server" ControlToValidate="txtSmtpServer" ErrorMessage="Please enter the SMTP server." Display="Dynamic" /></td></tr>
    </table>
    <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></p>
</asp:Content>
