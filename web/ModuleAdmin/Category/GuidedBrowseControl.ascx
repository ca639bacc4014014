<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.GuidedBrowseControl" %>
<p><asp:HyperLink ID="lnkAddGuidedBrowse" runat="server" Text="Add Guided Browse" CssClass="aDialog" /></p>
<asp:Repeater ID="rptGuidedBrowse" runat="server" OnItemDataBound="rptGuidedBrowse_ItemDataBound" OnItemCommand="rptGuidedBrowse_ItemCommand">
    <ItemTemplate>
        <div class="guidedbrowse">
            <h3><asp:Label ID="lblId" runat="server" />: <asp:Label ID="lblName" runat="server" /></h3>
            <p>Prefix: <asp:Label ID="lblPrefix" runat="server" /> Suffix: <asp:Label ID="lblSuffix" runat="server" />
                Naming rule: <asp:Label ID="lblNamingRule" runat="server" /> Page size: <asp:Label ID="lblPageSize" runat="server" />
                Sort order: <asp:Label ID="lblSortOrder" runat="server" /> Starting method: <asp:Label ID="lblStartingMethod" runat="server" /></p>
            <p><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:HyperLink ID="guidedBrowseSetting" runat="server" Text="Settings" CssClass="aDialog" />
                <asp:HyperLink ID="lnkAddSearchGroup" runat="server" Text="Add Search Group" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteGuidedBrowse" /></p>
            <asp:GridView ID="gvSearchGroup" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSearchGroup_RowDataBound" OnRowCommand="gvSearchGroup_RowCommand">
                <Columns>
                    <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblSearchGroupId" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblGroupName" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblGroupDescription" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Prefix"><ItemTemplate><asp:Label ID="lblGroupPrefix" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Suffix"><ItemTemplate><asp:Label ID="lblGroupSuffix" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="lblGroupSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Include All"><ItemTemplate><asp:CheckBox ID="chkIncludeAll" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField><ItemTemplate>
                        <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                        <asp:HyperLink ID="lnkSearchOptions" runat="server" Text="Options" CssClass="aDialog" />
                        <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="DeleteSearchGroup" />
                    </ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </ItemTemplate>
</asp:Repeater>
