<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.CustomPropertyList" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Custom Properties</h1>
    <p><asp:HyperLink ID="lnkAddCustomProperty" runat="server" CssClass="aDialog" Text="Add custom property" /></p>
    <asp:GridView ID="gvCustomProperty" runat="server" AutoGenerateColumns="false" EmptyDataText="No custom properties."
        OnRowDataBound="gvCustomProperty_RowDataBound" OnRowCommand="gvCustomProperty_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblCustomPropertyId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblCustomPropertyName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Data type"><ItemTemplate><asp:Label ID="lblDataType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Nullable"><ItemTemplate><asp:CheckBox ID="chkIsNullable" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteCommand" Text="Delete" OnClientClick="return confirm('Delete the custom property?');" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
