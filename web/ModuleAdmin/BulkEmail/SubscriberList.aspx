<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.SubscriberList" MasterPageFile="~/MasterPage.master" Title="Subscribers" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Subscribers</h1>
    <p>E-mail <asp:TextBox ID="txtEmail" runat="server" />
        <asp:Button ID="btnApply" runat="server" Text="Apply" OnClick="btnApplyFilter_Click" />
        <asp:Button ID="btnRestFilter" runat="server" Text="Reset" OnClick="btnRestFilter_Click" /></p>
    <asp:GridView ID="gvSubscriberList" runat="server" AutoGenerateColumns="false" EmptyDataText="No subscribers."
        OnRowDataBound="gvSubscriberList_RowDataBound" OnRowCommand="gvSubscriberList_RowCommand">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:BoundField DataField="Email" HeaderText="E-mail" />
            <asp:TemplateField HeaderText="Subscription"><ItemTemplate><asp:LinkButton ID="lbtnSubscription" runat="server" CommandName="SubscribeUser" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit e-mail" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerSubscribers" runat="server" RecordsPerPage="20" PostBackPager="false" OnPageIndexClickEvent="pagerSubscribers_PageIndexClick" />
    <asp:Panel ID="pnlDownload" runat="server"><asp:Button ID="btnDownload" runat="server" Text="Download the public user report" OnClick="btnDownload_Click" /></asp:Panel>
</asp:Content>
