<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.ProductCompletenessList" MasterPageFile="~/MasterPage.master" Title="Product Completeness" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Product Completeness</h1>
    <p>
        Content type: <asp:DropDownList ID="ddlContentType" runat="server" />
        Property: <asp:TextBox ID="txtSearchText" runat="server" />
        <asp:Button ID="btnFilter" runat="server" Text="Filter" OnClick="btnFilter_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
        <asp:HyperLink ID="lnkAddNewProperty" runat="server" Text="Add Property" CssClass="aDialog" />
    </p>
    <asp:GridView ID="gvProductCompletenessList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvProductCompletenessList_RowDataBound" OnRowCommand="gvProductCompletenessList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Content Type"><ItemTemplate><asp:Literal ID="ltlContentType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Property"><ItemTemplate><asp:Literal ID="ltlPropertyName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Completeness Weight"><ItemTemplate><asp:Literal ID="ltlCompletenessWeight" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Incompleteness Weight"><ItemTemplate><asp:Literal ID="ltlIncompletenessWeight" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteCompleteness" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgrCompleteness" runat="server" />
</asp:Content>
