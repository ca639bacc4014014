<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorAssociatedArticles" %>
<asp:Repeater ID="rptArticleList" runat="server" OnItemDataBound="rptArticleList_ItemDataBound">
    <HeaderTemplate><table class="grid"><tr><th>Article Type Id</th><th>Article Type</th><th>Articles</th><th></th></tr></HeaderTemplate>
    <ItemTemplate>
        <tr>
            <td><asp:Label ID="lblId" runat="server" /></td>
            <td><asp:Label ID="lblArticleType" runat="server" /></td>
            <td><asp:Label ID="lblArticleCount" runat="server" /></td>
            <asp:TableCell ID="tblColClick" runat="server">
                <asp:GridView ID="gvArticleList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvArticleList_RowDataBound">
                    <Columns>
                        <asp:BoundField DataField="Id" HeaderText="Id" />
                        <asp:BoundField DataField="Title" HeaderText="Title" />
                        <asp:TemplateField HeaderText="Unpublished"><ItemTemplate><asp:Label ID="unpublishedDate" runat="server" /></ItemTemplate></asp:TemplateField>
                        <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </asp:TableCell>
        </tr>
    </ItemTemplate>
    <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
