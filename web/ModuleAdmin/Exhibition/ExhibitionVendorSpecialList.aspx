<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionVendorSpecialList" MasterPageFile="~/MasterPage.master" %>
<%@ Register TagPrefix="ex" Namespace="EvlaRix.ModuleAdmin.Exhibition" Assembly="EvlaRix" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Literal ID="ltlTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkAddSpecial" runat="server" CssClass="aDialog" Text="Add special" /> <asp:Label ID="lblMessage" runat="server" /></p>
    <asp:HiddenField ID="hdnExhibitionVendorSpecialId" runat="server" />
    <asp:GridView ID="gvSpecials" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No specials."
        OnRowDataBound="gvSpecials_RowDataBound" OnRowCommand="gvSpecials_RowCommand">
        <Columns>
            <asp:BoundField HeaderText="Title" DataField="Title" />
            <asp:BoundField HeaderText="Description" DataField="Description" />
            <asp:CheckBoxField HeaderText="Enabled" DataField="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteSpecial" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <ex:Pager ID="pagerVendors" runat="server" />
    <p><asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" CausesValidation="false" /></p>
</asp:Content>
