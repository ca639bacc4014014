<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.AddMenuAction" MasterPageFile="~/MasterPage.master" Title="Navigation Menu Actions" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Navigation Menu Actions</h1>
    <p><asp:HyperLink ID="addMenuAction" runat="server" CssClass="aDialog" Text="Add menu action" /></p>
    <asp:GridView ID="menuActionGrid" runat="server" AutoGenerateColumns="false" EmptyDataText="No menu actions."
        OnRowDataBound="menuActionList_RowDataBound" OnRowCommand="menuActionList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Action"><ItemTemplate><asp:Literal ID="menuActionType" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Text"><ItemTemplate><asp:Literal ID="displayText" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="CSS class"><ItemTemplate><asp:Literal ID="customCssClass" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="enabledCheckBox" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="editMenuAction" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:LinkButton ID="deleteMenuAction" runat="server" CommandName="DeleteMenuAction" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
