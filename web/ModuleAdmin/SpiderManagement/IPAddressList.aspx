<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.IPAddressList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>IP Addresses</h1>
    <table class="form">
        <tr><th><asp:Literal ID="ltlIPGroup" runat="server" Text="Group" /></th><td>
            <asp:DropDownList ID="ddlGroup" runat="server" AppendDataBoundItems="true"><asp:ListItem Value="-1" Text="All groups" /></asp:DropDownList></td></tr>
        <tr><th><asp:Literal ID="ltlStatus" runat="server" Text="Status" /></th><td><asp:DropDownList ID="ddlStatus" runat="server" /></td></tr>
        <tr><th><asp:Literal ID="ltlPeriod" runat="server" Text="Saved in the" /></th><td><asp:DropDownList ID="ddlPeriod" runat="server" /></td></tr>
        <tr><th><asp:Literal ID="ltlIpAddress" runat="server" Text="IP address (start, or its number)" /></th><td>
            <asp:TextBox ID="txtIPAddress" runat="server" />
            <asp:RegularExpressionValidator ID="revIPAddress" runat="server" ControlToValidate="txtIPAddress" ValidationExpression="^[0-9a-fA-F.:]+$"
                ErrorMessage="Digits, dots and colons only." Display="Dynamic" /></td></tr>
    </table>
    <p>
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
        <asp:HyperLink ID="lnkAddNewIP" runat="server" CssClass="aDialog" Text="Add IP address" />
    </p>
    <asp:HiddenField ID="hdnIPId" runat="server" />
    <asp:GridView ID="gvIPAddressList" runat="server" AutoGenerateColumns="false" EmptyDataText="No IP addresses."
        OnRowDataBound="gvIPAddressList_RowDataBound" OnRowCommand="gvIPAddressList_RowCommand">
        <Columns>
            <asp:BoundField HeaderText="IP address" DataField="IPAddress" />
            <asp:TemplateField HeaderText="Status"><ItemTemplate><asp:Literal ID="ltlStatus" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Group"><ItemTemplate><asp:Literal ID="ltlIPGroup" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Description" DataField="Description" />
            <asp:BoundField HeaderText="Owner" DataField="Owner" />
            <asp:BoundField HeaderText="Country" DataField="Country" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteRow" Text="Delete"
                OnClientClick="return confirm('Delete the IP address?');" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerIPAddresses" runat="server" />
</asp:Content>
