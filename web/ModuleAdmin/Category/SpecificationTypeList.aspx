<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.SpecificationTypeList" MasterPageFile="~/MasterPage.master" Title="Specification Types" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Specification Types" /></h1>
    <p>
        <asp:Literal ID="ltlSpecificationName" runat="server" Text="Specification type:" />
        <asp:TextBox ID="txtSpecificationType" runat="server" />
        <asp:Button ID="btnFilterSpecificationType" runat="server" Text="Filter" OnClick="btnFilterSpecificationType_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
        <asp:HyperLink ID="lnkAddSpecificationType" runat="server" Text="Add Specification Type" CssClass="aDialog" />
    </p>
    <asp:GridView ID="gvListItems" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvListItems_RowDataBound">
        <Columns>
            <asp:BoundField HeaderText="Id" DataField="Id" />
            <asp:BoundField HeaderText="Specification Type" DataField="SpecType" />
            <asp:BoundField HeaderText="Validation Expression" DataField="ValidationExpression" />
            <asp:CheckBoxField HeaderText="Enabled" DataField="Enabled" />
            <asp:CheckBoxField HeaderText="Search Enabled" DataField="SearchEnabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                    <asp:HyperLink ID="lnkSettings" runat="server" Text="Settings" CssClass="aDialog" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerSpecificationTypeList" runat="server" OnPageIndexClickEvent="pagerSpecificationTypeList_PageIndexClick" />
</asp:Content>
