<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.SpecificationControl" %>
<p>
    <asp:HyperLink ID="lnkAddSpecType" runat="server" Text="Add Specification Type to Category" CssClass="aDialog" />
    <asp:HyperLink ID="lnkAddNewSpecType" runat="server" Text="New Specification Type" CssClass="aDialog" />
</p>
<asp:GridView ID="gvSpecTypeList" runat="server" AutoGenerateColumns="false" CssClass="grid"
    OnRowDataBound="gvSpecTypeList_RowDataBound" OnRowCommand="gvSpecTypeList_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblSpecTypeId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Specification Type"><ItemTemplate><asp:Label ID="lblSpecName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Display Name"><ItemTemplate><asp:Label ID="lblDisplayName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="lblSpecSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Length"><ItemTemplate><asp:Label ID="lblSpecLength" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Width"><ItemTemplate><asp:Label ID="columnWidth" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Show in Matrix"><ItemTemplate><asp:CheckBox ID="chkShowInMatrix" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Show in Compare"><ItemTemplate><asp:CheckBox ID="chkShowInComparePage" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="DeleteSpecType" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
