<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.SubHome.SubHomeList" MasterPageFile="~/MasterPage.master" Title="Subhomes" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Subhomes" /></h1>
    <asp:Panel ID="pnlSubHomeList" runat="server">
        <p><asp:HyperLink ID="lnkAdd" runat="server" Text="Add subhome" CssClass="aDialog" /></p>
        <asp:GridView ID="gvSubHomes" runat="server" AutoGenerateColumns="false" AllowSorting="true" CssClass="grid"
            OnRowDataBound="gvSubHomes_RowDataBound" OnSorting="gvSubHomes_Sorting" OnRowCommand="gvSubHomes_RowCommand">
            <Columns>
                <asp:BoundField DataField="SubHomeOrder" HeaderText="Order" SortExpression="Order" />
                <asp:BoundField DataField="Name" HeaderText="Title" SortExpression="Name" />
                <asp:BoundField DataField="DisplayName" HeaderText="Name" SortExpression="DisplayName" />
                <asp:TemplateField HeaderText="Category" SortExpression="Category"><ItemTemplate><asp:Label ID="lblCategoryName" runat="server" /></ItemTemplate></asp:TemplateField>
                <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" SortExpression="Enabled" />
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:HyperLink ID="lnkEdit" runat="server" Text="Edit" CssClass="aDialog" />
                        <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteSubHome" />
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
    </asp:Panel>
    <%-- Up and Down swap two subhomes' order through AjaxService (Js/SubHomeList.js). --%>
    <script src="<%= ResolveUrl("~/Js/SubHomeList.js") %>" type="text/javascript"></script>
</asp:Content>
