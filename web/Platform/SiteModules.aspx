<%@ Page Language="C#" Inherits="EvlaRix.Platform.SiteModules" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Site Modules" /></h1>
    <p><asp:HyperLink ID="lnkAddModule" runat="server" CssClass="aDialog" Text="Add module" /></p>
    <asp:GridView ID="gvModule" runat="server" AutoGenerateColumns="false" EmptyDataText="No site modules."
        OnRowDataBound="gvModule_RowDataBound" OnRowCommand="gvModule_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Module"><ItemTemplate><asp:Label ID="lblModuleName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Title" HeaderText="Title" />
            <asp:BoundField DataField="Pane" HeaderText="Pane" />
            <asp:BoundField DataField="SortOrder" HeaderText="Sort order" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEditModule" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:HyperLink ID="lnkSettings" runat="server" CssClass="aDialog" Text="Settings" />
                    <asp:LinkButton ID="lbtnDeleteModule" runat="server" CommandName="DeleteModuleInstance" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
