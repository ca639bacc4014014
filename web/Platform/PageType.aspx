<%@ Page Language="C#" Inherits="EvlaRix.Platform.PageType" MasterPageFile="~/MasterPage.master" Title="Page Types" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Page Types</h1>
    <p>
        <asp:DropDownList ID="ddlPageCategory" runat="server" />
        <asp:Button ID="btnFilter" runat="server" Text="Filter" OnClick="btnFilter_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
        <asp:HyperLink ID="lnkAddPageType" runat="server" CssClass="aDialog" Text="Add page type" />
    </p>
    <asp:GridView ID="gvPageType" runat="server" AutoGenerateColumns="false" DataKeyNames="Id,PageId" EmptyDataText="No page types."
        OnRowDataBound="gvPageType_RowDataBound" OnRowCommand="gvPageType_RowCommand">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:TemplateField HeaderText="Page"><ItemTemplate><asp:Label ID="lblPage" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Category"><ItemTemplate><asp:Label ID="lblPageCategory" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HiddenField ID="hdnPageTypeId" runat="server" />
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeletePageType" Text="Delete" OnClientClick="return confirm('Delete the page type?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
