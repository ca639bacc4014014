<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.SearchRelevanceList" MasterPageFile="~/MasterPage.master" Title="Search Relevance" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Search Relevance</h1>
    <p>
        Content type: <asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentType_SelectedIndexChanged" />
        Property: <asp:TextBox ID="txtSearchProperty" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Filter" OnClick="btnSearchClick" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnResetClick" />
        <asp:HyperLink ID="lnkAddNewProperty" runat="server" Text="Add Property" CssClass="aDialog" />
    </p>
    <asp:GridView ID="gvRelevancyList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvRelevancyList_RowDataBound" OnRowCommand="gvRelevancyList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Content Type"><ItemTemplate><asp:Literal ID="ltlContentType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Property"><ItemTemplate><asp:Literal ID="ltlPropertyName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Relevance Weight"><ItemTemplate><asp:Literal ID="ltlRelevanceWeight" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteRelevancy" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="contentPager" runat="server" />
</asp:Content>
