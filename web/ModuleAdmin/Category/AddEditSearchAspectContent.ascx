<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddEditSearchAspectContent" %>
<p>
    <asp:DropDownList ID="ddlContentType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentType_SelectedIndexChanged" />
    <asp:DropDownList ID="ddlContent" runat="server" />
    <asp:CheckBox ID="chkOmitNorms" runat="server" Text="Omit norms" />
    <asp:Button ID="btnAddContent" runat="server" Text="Add" CausesValidation="false" OnClick="btnAddContent_Click" />
</p>
<asp:GridView ID="gvContents" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvContents_RowDataBound" OnRowCommand="gvContents_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Content Type"><ItemTemplate><asp:Literal ID="ltlContentType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Content"><ItemTemplate><asp:Literal ID="ltlContentName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Omit Norms"><ItemTemplate><asp:CheckBox ID="chkOmitNormsValue" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate>
            <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="DeleteContent" />
        </ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
