<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.SearchGroupControl" %>
<p><asp:HyperLink ID="lnkAddSearchGroup" runat="server" Text="Add Search Group to Category" CssClass="aDialog" /></p>
    <asp:GridView ID="gvSearchGroup" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSearchGroup_RowDataBound" OnRowCommand="gvSearchGroup_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Display Name"><ItemTemplate><asp:Label ID="displayNameLabel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDescription" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="lblSearchSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Matrix Prefix"><ItemTemplate><asp:Label ID="lblMatrixPrefix" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Matrix Suffix"><ItemTemplate><asp:Label ID="lblMatrixSuffix" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Width"><ItemTemplate><asp:Label ID="columnWidth" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Searchable"><ItemTemplate><asp:CheckBox ID="chkSearchableValue" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Include All"><ItemTemplate><asp:CheckBox ID="chkIncludeAll" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Expand on Load"><ItemTemplate><asp:CheckBox ID="expandOnLoad" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Filter Options"><ItemTemplate><asp:CheckBox ID="filterSearchOptions" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Send to Matrix"><ItemTemplate><asp:CheckBox ID="sendToMatrix" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Show in Matrix"><ItemTemplate><asp:CheckBox ID="showInMatrix" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Show in Compare"><ItemTemplate><asp:CheckBox ID="showInComparePage" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:HyperLink ID="lnkSearchOptions" runat="server" Text="Options" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveSearchGroup" />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
