<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.SegmentAdditionalEmailList" MasterPageFile="~/MasterPage.master" Title="Segment E-mail Addresses" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblPageTitle" runat="server" /></h1>
    <asp:HiddenField ID="hdnSegmentId" runat="server" />
    <p><asp:HyperLink ID="lnkAddEmails" runat="server" CssClass="aDialog" Text="Add e-mail addresses" />
        <asp:HyperLink ID="lnkBack" runat="server" NavigateUrl="~/ModuleAdmin/BulkEmail/SegmentList.aspx" Text="Back to the segments" /></p>
    <asp:GridView ID="gvEmails" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No e-mail addresses."
        OnRowDataBound="gvEmails_RowDataBound" OnRowCommand="gvEmails_RowCommand" OnSorting="gvEmails_Sorting">
        <Columns>
            <asp:TemplateField HeaderText="E-mail" SortExpression="email"><ItemTemplate><asp:Literal ID="ltlEmail" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteEmail" Text="Delete" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="emailsPager" runat="server" OnPageIndexClickEvent="pageIndex_Click" />
</asp:Content>
