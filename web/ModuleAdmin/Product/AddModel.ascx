<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddModel" %>
<asp:Label ID="lblMessage" runat="server" />
<table class="form">
    <tr><td><asp:Literal ID="ltlModelName" runat="server" Text="Model Name" /></td><td><asp:TextBox ID="txtModelName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvModelName" runat="server" ControlToValidate="txtModelName" ErrorMessage="Please enter the model name." Display="Dynamic" /></td></tr>
    <tr><td><asp:Literal ID="ltlCatalogNumber" runat="server" Text="Catalog Number" /></td><td><asp:TextBox ID="txtCatalogNumber" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCatalogNumber" runat="server" ControlToValidate="txtCatalogNumber" ErrorMessage="Please enter the catalog number." Display="Dynamic" /></td></tr>
    <tr><td><asp:Literal ID="ltlDisplayOrder" runat="server" Text="Display Order" /></td><td><asp:TextBox ID="txtDisplayOrder" runat="server" />
        <asp:CompareValidator ID="cvDisplayOrder" runat="server" ControlToValidate="txtDisplayOrder" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" /></td></tr>
    <tr><td><asp:Label ID="lblEnableModel" runat="server" Text="Enabled" /></td><td><asp:CheckBox ID="chkModelEnabled" runat="server" /></td></tr>
</table>
