<%@ Page Language="C#" Inherits="EvlaRix.Platform.ModuleList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Modules" /></h1>
    <p><asp:HyperLink ID="lnkAddModule" runat="server" CssClass="aDialog" Text="Add module" /></p>
    <asp:GridView ID="gvModule" runat="server" AutoGenerateColumns="false" EmptyDataText="No modules." OnRowDataBound="gvModule_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:BoundField DataField="Name" HeaderText="Name" />
            <asp:BoundField DataField="ControlName" HeaderText="Control" />
            <asp:CheckBoxField DataField="Enabled" HeaderText="Enabled" />
            <asp:TemplateField><ItemTemplate><asp:HyperLink ID="lnkEditModule" runat="server" CssClass="aDialog" Text="Edit" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
