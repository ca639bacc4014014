<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AssociateVendors" %>
<p>
    Vendor:
    <asp:TextBox ID="txtVendorName" runat="server" onchange="var id = this.value.replace(/\s/g, ''); if (/^\d+$/.test(id)) { document.getElementById(this.id.replace('txtVendorName', 'hdnVendorId')).value = id; }" />
    <asp:HiddenField ID="hdnVendorId" runat="server" />
    <asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" OnClick="lbtnAdd_Click" />
    <asp:Label ID="lblMessage" runat="server" />
</p>
<asp:GridView ID="gvVendors" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvVendors_RowDataBound" OnRowCommand="gvVendors_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Vendor Id"><ItemTemplate><%# Eval("Vendor.Id") %></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Vendor"><ItemTemplate><asp:Literal ID="ltlVendorName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteVendor" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
