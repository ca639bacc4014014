<%@ Page Language="C#" Inherits="EvlaRix.Platform.PredefinedPageList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Predefined Pages" /></h1>
    <p><asp:HyperLink ID="lnkAdd" runat="server" CssClass="aDialog" Text="Add predefined page" /></p>
    <asp:GridView ID="gvPage" runat="server" AutoGenerateColumns="false" EmptyDataText="No predefined pages." OnRowDataBound="gvPage_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:BoundField DataField="Name" HeaderText="Name" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:HyperLink ID="lnkDefaultModules" runat="server" CssClass="aDialog" Text="Default modules" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
