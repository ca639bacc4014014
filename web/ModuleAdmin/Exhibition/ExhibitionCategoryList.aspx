<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionCategoryList" MasterPageFile="~/MasterPage.master" %>
<%@ Register TagPrefix="ex" Namespace="EvlaRix.ModuleAdmin.Exhibition" Assembly="EvlaRix" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Literal ID="ltlTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkAdd" runat="server" CssClass="aDialog" Text="Add category" /></p>
    <asp:HiddenField ID="hdnExhibitionCategoryId" runat="server" />
    <asp:GridView ID="gvExhibitionCategory" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No categories."
        OnRowDataBound="gvExhibitionCategory_RowDataBound" OnRowCommand="gvExhibitionCategory_RowCommand">
        <Columns>
            <asp:BoundField HeaderText="Name" DataField="Name" />
            <asp:BoundField HeaderText="Description" DataField="Description" />
            <asp:BoundField HeaderText="Sort order" DataField="SortOrder" />
            <asp:CheckBoxField HeaderText="Enabled" DataField="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkSort" runat="server" CssClass="aDialog" Text="Sort vendors" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteCategory" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <ex:Pager ID="pgrExhibitionCategory" runat="server" />
    <p><asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" CausesValidation="false" /></p>
</asp:Content>
