<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.SearchOptionList" MasterPageFile="~/MasterPage.master" Title="Search Options" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" Text="Search Options" /></h1>
    <p><asp:HyperLink ID="lnkBack" runat="server" Text="Back to search groups" /></p>
    <p>
        Id: <asp:TextBox ID="searchOptionId" runat="server" Columns="6" />
        Name: <asp:TextBox ID="txtOptionName" runat="server" />
        <asp:Button ID="btnApply" runat="server" Text="Filter" OnClick="btnApplyFilter_Click" />
        <asp:Button ID="btnRestFilter" runat="server" Text="Reset" OnClick="btnRestFilter_Click" />
        <asp:HyperLink ID="lnkAddSearchOption" runat="server" Text="Add Search Option" CssClass="aDialog" />
        <asp:Button ID="exportToExcel" runat="server" Text="Export to Excel" OnClick="exportToExcel_OnClick" />
    </p>
    <asp:GridView ID="gvSearchOptionList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSearchOptionList_RowDataBound" OnRowCommand="gvSearchOptionList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Label ID="lblSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Parent Group"><ItemTemplate><asp:Label ID="lblParentGroup" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Parent Options"><ItemTemplate><asp:Label ID="lblParentOptions" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:HyperLink ID="settingsLink" runat="server" Text="Settings" CssClass="aDialog" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteOption" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerOption" runat="server" OnPageIndexClickEvent="pagerOption_PageIndexClick" />
</asp:Content>
