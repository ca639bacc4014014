<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.SegmentList" MasterPageFile="~/MasterPage.master" Title="Segments" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Segments</h1>
    <p><asp:HyperLink ID="lnkAddSegment" runat="server" CssClass="aDialog" Text="Add segment" />
        <asp:HyperLink ID="lnkReSaveSegment" runat="server" CssClass="aDialog" Text="Merge segments" /></p>
    <p>Name <asp:TextBox ID="txtSegmentName" runat="server" />
        Type <asp:DropDownList ID="ddlSegmentType" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="-1" Text="All" /></asp:DropDownList>
        Status <asp:DropDownList ID="campaignStatus" runat="server" />
        <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApplyFilter_Click" />
        <asp:Button ID="btnRestFilter" runat="server" Text="Reset" OnClick="btnRestFilter_Click" /></p>
    <asp:GridView ID="gvSegmentList" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No segments."
        OnRowDataBound="gvSegmentList_RowDataBound" OnRowCommand="gvSegmentList_RowCommand" OnSorting="gvSegmentList_Sorting">
        <Columns>
            <asp:TemplateField HeaderText="Id" SortExpression="id"><ItemTemplate><asp:Label ID="lblSegmentId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name" SortExpression="name"><ItemTemplate><asp:Label ID="lblSegmentName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Label ID="lblSegmentType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created" SortExpression="created"><ItemTemplate><asp:Label ID="lblSegmentCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Modified" SortExpression="modified"><ItemTemplate><asp:Label ID="lblSegmentModified" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:HyperLink ID="lnkSegmentRules" runat="server" Text="Rules" />
                    <asp:HyperLink ID="lnkDownload" runat="server" CssClass="aDialog" Text="Download" />
                    <asp:LinkButton ID="cloneLinkButton" runat="server" CommandName="clone" Text="Clone" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteSegment" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerSegments" runat="server" OnPageIndexClickEvent="pagerSegment_PageIndexClick" />
</asp:Content>
