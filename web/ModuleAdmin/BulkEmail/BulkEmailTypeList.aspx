<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.BulkEmailTypeList" MasterPageFile="~/MasterPage.master" Title="Bulk E-mail Types" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Bulk E-mail Types</h1>
    <p><asp:HyperLink ID="lnkAddBulkEmailType" runat="server" CssClass="aDialog" Text="Add bulk e-mail type" /></p>
    <asp:GridView ID="gvBulkEmailType" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No bulk e-mail types."
        OnRowDataBound="gvBulkEmailType_RowDataBound" OnRowCommand="gvBulkEmailType_RowCommand" OnSorting="gvBulkEmailType_Sorting">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" SortExpression="id" />
            <asp:BoundField DataField="Name" HeaderText="Name" SortExpression="name" />
            <asp:TemplateField HeaderText="Provider"><ItemTemplate><asp:Label ID="lblEmailProvider" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created" SortExpression="created"><ItemTemplate><asp:Literal ID="ltlCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Modified" SortExpression="modified"><ItemTemplate><asp:Literal ID="ltlModified" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" SortExpression="enabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:HyperLink ID="lnkCampaignTypes" runat="server" Text="Campaign types" />
                    <asp:HyperLink ID="lnkUserField" runat="server" CssClass="aDialog" Text="User fields" />
                    <asp:HyperLink ID="lnkUsers" runat="server" CssClass="aDialog" Text="Users" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteBulkEmailType" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerBulkEmailType" runat="server" />
</asp:Content>
