<%@ Page Language="C#" Inherits="EvlaRix.Platform.Tools.Spider" MasterPageFile="~/MasterPage.master" Title="Spider" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Spider page views</h1>
    <p>
        <asp:Button ID="refresh" runat="server" Text="Refresh" OnClick="refresh_Click" />
        <asp:Button ID="downloadSpiderDetails" runat="server" Text="Download (.xlsx)" OnClick="downloadSpiderDetails_Click" />
    </p>
    <asp:Repeater ID="ipAddressList" runat="server" OnItemDataBound="ipAddressList_ItemDataBound">
        <HeaderTemplate>
            <table class="spider">
                <tr>
                    <th><asp:LinkButton ID="ipAddressLink" runat="server" Text="IP address" OnClick="ipAddressLink_Click" /></th>
                    <th><asp:LinkButton ID="countLink" runat="server" Text="Page views" OnClick="count_Click" /></th>
                    <th>Group</th><th>Description</th><th></th><th>Pages</th>
                </tr>
        </HeaderTemplate>
        <ItemTemplate>
                <tr>
                    <td><asp:Label ID="ipAddressLabel" runat="server" /></td>
                    <td><asp:Label ID="count" runat="server" /></td>
                    <td><asp:Label ID="ipGroup" runat="server" /></td>
                    <td><asp:Label ID="description" runat="server" /></td>
                    <td>
                        <asp:HyperLink ID="add" runat="server" CssClass="aDialog" Text="Add" />
                        <asp:HyperLink ID="edit" runat="server" CssClass="aDialog" Text="Edit" />
                        <asp:HyperLink ID="lookup" runat="server" CssClass="aDialog" Text="Look up" />
                    </td>
                    <td>
                        <asp:GridView ID="IpRequestDetailsList" runat="server" AutoGenerateColumns="false" OnRowDataBound="IpRequestDetailsList_RowDataBound">
                            <Columns>
                                <asp:TemplateField HeaderText="Fixed URL"><ItemTemplate><asp:Label ID="fixedUrl" runat="server" /></ItemTemplate></asp:TemplateField>
                                <asp:TemplateField HeaderText="Views"><ItemTemplate><asp:Label ID="count" runat="server" /></ItemTemplate></asp:TemplateField>
                                <asp:TemplateField HeaderText="User agents"><ItemTemplate><asp:Label ID="userAgent" runat="server" /></ItemTemplate></asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                    </td>
                </tr>
        </ItemTemplate>
        <FooterTemplate>
            </table>
        </FooterTemplate>
    </asp:Repeater>
    <asp:Label ID="emptyData" runat="server" Text="No page views are logged." />
</asp:Content>
