<%@ Control Language="C#" Inherits="EvlaRix.Platform.ClonePage" %>
<table class="form">
    <tr><th>Name of the copy</th><td><asp:TextBox ID="pageNameTextBox" runat="server" />
        <asp:RequiredFieldValidator ID="rfvPageName" runat="server" ControlToValidate="pageNameTextBox" ErrorMessage="Enter the new page's name." Display="Dynamic" /></td></tr>
    <tr><th>Title</th><td><asp:TextBox ID="pageTitleTextBox" runat="server" /></td></tr>
</table>
