<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.SearchOptionsControl" %>
<p>
    Search option id: <asp:TextBox ID="searchOptionIdText" runat="server" Columns="8" />
    <asp:TextBox ID="searchOptionNameText" runat="server" Visible="false" />
    <asp:Button ID="addSearchOption" runat="server" Text="Add" CausesValidation="false" OnClick="addSearchOption_Click" />
</p>
<asp:GridView ID="searchOptionsGrid" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="searchOptionsGrid_RowDataBound" OnRowDeleting="searchOptionsGrid_RowDeleting">
    <Columns>
        <asp:BoundField HeaderText="Id" DataField="SearchOptionId" />
        <asp:TemplateField HeaderText="Search Option"><ItemTemplate><asp:Literal ID="optionName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="removeOption" runat="server" Text="Remove" CommandName="Delete" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
