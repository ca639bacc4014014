<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddEmailTemplate" %>
<ul class="form">
    <li>Name <asp:TextBox ID="txtTemplateName" runat="server" Columns="50" />
        <asp:RequiredFieldValidator ID="rfvTemplateName" runat="server" ControlToValidate="txtTemplateName" ErrorMessage="Enter the template name." Display="Dynamic" /></li>
    <li id="liTemplate" runat="server">Template (HTML; a pane is marked [Pane name])<br />
        <asp:TextBox ID="txtTemplate" runat="server" TextMode="MultiLine" Rows="20" Columns="90" />
        <asp:RequiredFieldValidator ID="rfvTemplate" runat="server" ControlToValidate="txtTemplate" ErrorMessage="Enter the template." Display="Dynamic" /></li>
    <li><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></li>
</ul>
