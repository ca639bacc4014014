<%@ Page Language="C#" Inherits="EvlaRix.Platform.Region.RegionList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Regions</h1>
    <p>
        <asp:HyperLink ID="lnkAddRegion" runat="server" Text="Add region" />
        <asp:HyperLink ID="lnkAddRegionForAllSites" runat="server" Text="Add region for all sites" />
    </p>
    <asp:GridView ID="gvRegionList" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No regions."
        OnRowDataBound="gvRegionList_RowDataBound" OnRowCommand="gvRegionList_RowCommand" OnSorting="gvRegionList_Sorting">
        <Columns>
            <asp:TemplateField HeaderText="Name" SortExpression="name"><ItemTemplate><asp:Literal ID="ltlRegionName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Type" SortExpression="type"><ItemTemplate><asp:Literal ID="ltlRegionType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Site"><ItemTemplate><asp:Label ID="lblSite" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Description" SortExpression="description"><ItemTemplate><asp:Literal ID="ltlDescription" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteRegion" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerRegion" runat="server" OnPageIndexClickEvent="pageIndex_Click" />
</asp:Content>
