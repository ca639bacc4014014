<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.EditPublicUserEmail" %>
<p>E-mail <asp:TextBox ID="txtEmail" runat="server" Columns="40" />
    <asp:RequiredFieldValidator ID="rfvEmail" runat="server" ControlToValidate="txtEmail" ErrorMessage="Enter the e-mail." Display="Dynamic" /></p>
