<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.FixedGuidedBrowseControl" %>
<p><asp:HyperLink ID="addFixedGuidedBrowse" runat="server" Text="Add Fixed Guided Browse" CssClass="aDialog" /></p>
<asp:Repeater ID="guidedBrowse" runat="server" OnItemDataBound="rptGuidedBrowse_ItemDataBound" OnItemCommand="rptGuidedBrowse_ItemCommand">
    <ItemTemplate>
        <div class="guidedbrowse">
            <h3><asp:Label ID="fgbId" runat="server" />: <asp:Label ID="name" runat="server" /></h3>
            <p>Prefix: <asp:Label ID="prefix" runat="server" /> Suffix: <asp:Label ID="suffix" runat="server" />
                Naming rule: <asp:Label ID="namingRule" runat="server" /> Secondary naming rule: <asp:Label ID="secondaryNamingRule" runat="server" />
                Segment size: <asp:Label ID="segmentSize" runat="server" />
                <asp:CheckBox ID="isDynamic" runat="server" Text="Dynamic" Enabled="false" />
                <asp:CheckBox ID="includeInSitemap" runat="server" Text="In sitemap" Enabled="false" />
                <asp:CheckBox ID="excludePrimaryOptions" runat="server" Text="Exclude primary options" Enabled="false" /></p>
            <p>Embedded categories: <asp:PlaceHolder ID="embeddedCategories" runat="server" /></p>
            <p><asp:HyperLink ID="edit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:HyperLink ID="guidedBrowseSetting" runat="server" Text="Settings" CssClass="aDialog" />
                <asp:HyperLink ID="lnkAddSearchGroup" runat="server" Text="Add Search Group" CssClass="aDialog" />
                <asp:LinkButton ID="rebuild" runat="server" Text="Rebuild" CommandName="RebuildFixedGuidedBrowse" />
                <asp:LinkButton ID="delete" runat="server" Text="Delete" CommandName="DeleteFixedGuidedBrowse" /></p>
            <asp:GridView ID="searchGroup" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSearchGroup_RowDataBound" OnRowCommand="gvSearchGroup_RowCommand">
                <Columns>
                    <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="searchGroupId" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="groupName" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="groupDescription" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Prefix"><ItemTemplate><asp:Label ID="groupPrefix" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Suffix"><ItemTemplate><asp:Label ID="groupSuffix" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="groupSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Include All"><ItemTemplate><asp:CheckBox ID="includeAll" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="List Type"><ItemTemplate><asp:Label ID="listType" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Navigation"><ItemTemplate><asp:Label ID="navigationType" runat="server" /></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField><ItemTemplate>
                        <asp:HyperLink ID="edit" runat="server" Text="Edit" CssClass="aDialog" />
                        <asp:HyperLink ID="searchOptions" runat="server" Text="Options" CssClass="aDialog" />
                        <asp:LinkButton ID="remove" runat="server" Text="Remove" CommandName="DeleteSearchGroup" />
                    </ItemTemplate></asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </ItemTemplate>
</asp:Repeater>
