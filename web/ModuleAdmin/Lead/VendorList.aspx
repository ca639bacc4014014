<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Lead.VendorList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Lead vendors" /></h1>
    <p>
        <asp:TextBox ID="txtSearchVendors" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSearchVendors" runat="server" ControlToValidate="txtSearchVendors" ValidationGroup="search" ErrorMessage="Please enter a name." Display="Dynamic" />
        <asp:Button ID="btnSearchVendors" runat="server" Text="Search" OnClick="btnSearchVendors_Click" ValidationGroup="search" />
        <asp:Button ID="btnAllVendors" runat="server" Text="All vendors" OnClick="btnAllVendors_Click" CausesValidation="false" />
    </p>
    <asp:GridView ID="gvVendors" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid" EmptyDataText="No vendors."
        OnRowDataBound="gvVendors_DataBound" OnSorting="gvVendors_Sorting">
        <Columns>
            <asp:BoundField HeaderText="Id" DataField="Id" SortExpression="vendor_id" />
            <asp:TemplateField HeaderText="Vendor" SortExpression="vendor_name"><ItemTemplate><asp:HyperLink ID="lnkVendor" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created leads"><ItemTemplate><asp:Literal ID="ltlCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Confirmed leads"><ItemTemplate><asp:Literal ID="ltlConfirmed" runat="server" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="Pager1" runat="server" />
</asp:Content>
