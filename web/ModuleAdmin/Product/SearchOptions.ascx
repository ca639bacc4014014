<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.SearchOptions" %>
<p><asp:HyperLink ID="lnkAddSearchOption" runat="server" Text="Add Search Options" CssClass="aDialog" /></p>
<asp:GridView ID="gvSearchOption" runat="server" EnableViewState="false" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid" EmptyDataText="No search options."
    OnRowDataBound="gvSearchOption_RowDataBound" OnRowDeleting="gvSearchOption_RowDeleting" OnSorting="gvSearchOption_Sorting">
    <Columns>
        <asp:BoundField DataField="SearchOptionId" HeaderText="Id" />
        <asp:TemplateField HeaderText="Option" SortExpression="Option"><ItemTemplate><asp:Literal ID="ltlOptionName" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Group Id"><ItemTemplate><asp:Literal ID="ltlOptionGroupid" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Group" SortExpression="Group"><ItemTemplate><asp:Literal ID="ltlOptionGroup" runat="server" Mode="Encode" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Locked"><ItemTemplate><asp:CheckBox ID="lockedCheckBox" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" Text="Remove" CommandName="Delete" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<asp:Button ID="applyChanges" runat="server" Text="Apply Changes" OnClick="applyChanges_Click" />
