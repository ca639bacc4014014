<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.ChildVendorControl" %>
<div id="divChildVendorsData" runat="server">
    Vendor id: <asp:TextBox ID="txtChildVendors" runat="server" Width="80" />
    <asp:Button ID="btnAddChildVendors" runat="server" Text="Add Child Vendor" OnClick="btnAddChildVendors_Click" CausesValidation="false" />
</div>
<asp:GridView ID="gvChildVendorList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvChildVendorList_RowDataBound" OnRowCommand="gvChildVendorList_RowCommand">
    <Columns>
        <asp:BoundField DataField="Id" HeaderText="Id" />
        <asp:TemplateField HeaderText="Vendor"><ItemTemplate><asp:Label ID="lblVendorName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveChildVendor" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
