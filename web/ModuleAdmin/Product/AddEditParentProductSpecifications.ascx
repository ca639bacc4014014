<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddEditParentProductSpecifications" %>
<table class="form">
    <tr><td>Specification Type</td><td><asp:DropDownList ID="ddlSpecificationType" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="ddlSpecificationType_SelectedIndexChanged">
        <asp:ListItem Value="-1" Text="-Select Specification Type-" /></asp:DropDownList></td></tr>
    <tr><td>Value of the products</td><td><asp:DropDownList ID="ddlSpecification" runat="server" /></td></tr>
    <tr><td>New value</td><td><asp:CheckBox ID="chkNewSpecification" runat="server" /> <asp:TextBox ID="txtSpecification" runat="server" /></td></tr>
</table>
