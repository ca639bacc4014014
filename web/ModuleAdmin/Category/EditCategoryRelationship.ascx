<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.EditCategoryRelationship" %>
<p><asp:Literal ID="ltlMessage" runat="server" /></p>
<table id="categoryLinkDetails" runat="server" class="form">
    <tr><td>Hidden</td><td><asp:CheckBox ID="hidden" runat="server" /></td></tr>
    <tr><td>Jump Page Display Name</td><td><asp:TextBox ID="jumpPageDisplayName" runat="server" /></td></tr>
</table>
