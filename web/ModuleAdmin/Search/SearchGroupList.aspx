<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.SearchGroupList" MasterPageFile="~/MasterPage.master" Title="Search Groups" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Search Groups</h1>
    <p>
        Id: <asp:TextBox ID="txtGroupId" runat="server" Columns="6" />
        Name: <asp:TextBox ID="txtGroupName" runat="server" />
        <asp:Button ID="btnApplyFilter" runat="server" Text="Filter" OnClick="btnApplyFilter_Click" />
        <asp:Button ID="btnRestFilter" runat="server" Text="Reset" OnClick="btnRestFilter_Click" />
        <asp:HyperLink ID="lnkAddSearchGroup" runat="server" Text="Add Search Group" CssClass="aDialog" />
    </p>
    <asp:GridView ID="gvSearchGroupList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSearchGroupList_RowDataBound" OnRowCommand="gvSearchGroupList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description"><ItemTemplate><asp:Label ID="lblDescription" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Prefix"><ItemTemplate><asp:Label ID="lblPrefix" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Suffix"><ItemTemplate><asp:Label ID="lblSuffix" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Parent Group"><ItemTemplate><asp:Label ID="lblParentGroup" runat="server" /> <asp:Label ID="lblParentGroupId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Add Options Automatically"><ItemTemplate><asp:CheckBox ID="chkAddOptionsAutomatically" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Search Enabled"><ItemTemplate><asp:CheckBox ID="searchEnabledCheckBox" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Locked"><ItemTemplate><asp:CheckBox ID="lockedCheckBox" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:HyperLink ID="lnkOptions" runat="server" Text="Options" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteGroup" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerGroup" runat="server" OnPageIndexClickEvent="pagerGroup_PageIndexClick" />
</asp:Content>
