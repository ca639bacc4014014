<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.SearchAspectControl" %>
<p><asp:HyperLink ID="lnkAddSearchAspect" runat="server" Text="Add Search Aspect" CssClass="aDialog" /></p>
    <asp:GridView ID="gvSearchAspect" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSearchAspect_RowDataBound" OnRowCommand="gvSearchAspect_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Prefix"><ItemTemplate><asp:Label ID="lblPrefix" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Suffix"><ItemTemplate><asp:Label ID="lblSuffix" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate>
                <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                <asp:HyperLink ID="lnkContent" runat="server" Text="Content" CssClass="aDialog" />
                <asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="RemoveSearchAspect" />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
