<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionManagement" %>
<asp:ValidationSummary ID="vsExhibition" runat="server" />
<table>
    <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" MaxLength="255" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter a name." Display="None" /></td></tr>
    <tr><td>Title</td><td><asp:TextBox ID="txtTitle" runat="server" MaxLength="255" />
        <asp:RequiredFieldValidator ID="rfvTitle" runat="server" ControlToValidate="txtTitle" ErrorMessage="Please enter a title." Display="None" /></td></tr>
    <tr><td>Fixed URL</td><td><asp:TextBox ID="txtFixedUrl" runat="server" Columns="50" />
        <asp:RequiredFieldValidator ID="rfvFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ErrorMessage="Please enter a fixed url." Display="None" />
        <asp:RegularExpressionValidator ID="revFixedUrl" runat="server" ControlToValidate="txtFixedUrl" ValidationExpression="^/[^\s]*$"
            ErrorMessage="A fixed url starts with / and has no spaces." Display="None" /></td></tr>
    <tr><td>Description</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" MaxLength="2000" /></td></tr>
    <tr><td>Article id</td><td><asp:TextBox ID="txtArticleId" runat="server" />
        <asp:RequiredFieldValidator ID="rfvArticle" runat="server" ControlToValidate="txtArticleId" ErrorMessage="Please enter an article." Display="None" /></td></tr>
    <tr><td>Start date (MM/dd/yyyy)</td><td><asp:TextBox ID="txtStartDate" runat="server" />
        <asp:RequiredFieldValidator ID="rfvStartDate" runat="server" ControlToValidate="txtStartDate" ErrorMessage="Please enter the start date." Display="None" /></td></tr>
    <tr><td>End date (MM/dd/yyyy)</td><td><asp:TextBox ID="txtEndDate" runat="server" />
        <asp:RequiredFieldValidator ID="rfvEndDate" runat="server" ControlToValidate="txtEndDate" ErrorMessage="Please enter the end date." Display="None" /></td></tr>
    <tr><td></td><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
    <tr><td>Logo</td><td><asp:Image ID="imgLogo" runat="server" /> <asp:FileUpload ID="fuLogo" runat="server" />
        <asp:RequiredFieldValidator ID="rfvLogo" runat="server" ControlToValidate="fuLogo" ErrorMessage="Please choose a logo." Display="None" /></td></tr>
</table>
