<%@ Control Language="C#" Inherits="EvlaRix.Platform.DefaultModuleList" %>
<p>
    <asp:DropDownList ID="ddlModule" runat="server" />
    <asp:Button ID="btnAddModule" runat="server" Text="Add" OnClick="btnAddModule_Click" CausesValidation="false" />
</p>
<asp:HiddenField ID="hdnPageDefaultModuleId" runat="server" />
<asp:GridView ID="gvPageModule" runat="server" AutoGenerateColumns="false" EmptyDataText="No default modules."
    OnRowDataBound="gvPageModule_RowDataBound" OnRowCommand="gvPageModule_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Module"><ItemTemplate><asp:Label ID="lblModuleName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDeletePageModule" runat="server" CommandName="DeletePageModule" Text="Delete" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
