<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionVendorList" MasterPageFile="~/MasterPage.master" %>
<%@ Register TagPrefix="ex" Namespace="EvlaRix.ModuleAdmin.Exhibition" Assembly="EvlaRix" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Literal ID="ltlTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkAddExhibitionVendor" runat="server" CssClass="aDialog" Text="Add vendor" /> <asp:Label ID="lblMessage" runat="server" /></p>
    <asp:HiddenField ID="hdnExhibitionVendorId" runat="server" />
    <asp:GridView ID="gvExhibitionVendors" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No vendors."
        OnRowDataBound="gvExhibitionVendors_RowDataBound" OnRowCommand="gvExhibitionVendors_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Vendor"><ItemTemplate><asp:Literal ID="ltrVendorName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Booth" DataField="Booth" />
            <asp:BoundField HeaderText="Description" DataField="Description" />
            <asp:CheckBoxField HeaderText="Enabled" DataField="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkSpecials" runat="server" Text="Specials" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteVendor" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <ex:Pager ID="pgrExhibitionVendor" runat="server" />
    <p><asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" CausesValidation="false" /></p>
</asp:Content>
