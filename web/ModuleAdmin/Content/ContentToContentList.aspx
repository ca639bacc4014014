<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Content.ContentToContentList" MasterPageFile="~/MasterPage.master" Title="Content to Content" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Content to Content Associations</h1>
    <p><a href="ContentToContentManagement.aspx">Add association</a></p>
    <table class="form">
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="ddlContentType" Text="Content type" /></td>
            <td><asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentType_SelectedIndexChanged" /></td>
            <td><asp:Label runat="server" AssociatedControlID="txtContentId" Text="Content id" /></td>
            <td><asp:TextBox ID="txtContentId" runat="server" Width="80" /></td>
        </tr>
        <tr>
            <td><asp:Label runat="server" AssociatedControlID="ddlAssociatedContentType" Text="Associated content type" /></td>
            <td><asp:DropDownList ID="ddlAssociatedContentType" runat="server" /></td>
            <td><asp:Label runat="server" AssociatedControlID="txtAssociatedContentId" Text="Associated content id" /></td>
            <td><asp:TextBox ID="txtAssociatedContentId" runat="server" Width="80" /><asp:HiddenField ID="hdnAssociatedSiteId" runat="server" /></td>
        </tr>
    </table>
    <p><asp:Button ID="btnRetrive" runat="server" Text="Retrieve" OnClick="btnRetrive_Click" /></p>
    <asp:Label ID="lblInformation" runat="server" />
    <asp:GridView ID="gvContentToContent" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvContentToContent_RowDataBound"
        OnRowCommand="gvContentToContent_RowCommand">
        <Columns>
            <asp:BoundField DataField="ContentType" HeaderText="Content type" />
            <asp:BoundField DataField="ContentId" HeaderText="Content id" />
            <asp:TemplateField HeaderText="Content"><ItemTemplate><asp:Label ID="lblContentName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="AssociatedContentType" HeaderText="Associated type" />
            <asp:BoundField DataField="AssociatedContentId" HeaderText="Associated id" />
            <asp:TemplateField HeaderText="Associated content"><ItemTemplate><asp:Label ID="lblAssociatedContentName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Associated site"><ItemTemplate><asp:Label ID="lblAssociatedSite" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Featured" Visible="false">
                <ItemTemplate>
                    <asp:CheckBoxList ID="chklFeaturedSettings" runat="server" RepeatDirection="Horizontal">
                        <asp:ListItem Text="Home" Value="Home" />
                        <asp:ListItem Text="Category" Value="Category" />
                        <asp:ListItem Text="Details" Value="Details" />
                    </asp:CheckBoxList>
                </ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="SortOrder" HeaderText="Sort order" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkSetting" runat="server" Text="Settings" CssClass="aDialog" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteContentToContent"
                        OnClientClick="if (!confirm('Delete this association?')) return false;" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgrContentToContent" runat="server" OnPageIndexClickEvent="pgrContentToContent_PageIndexClick" />
</asp:Content>
