<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.RuleFileControl" %>
<p>
    Rule file (CSV): <asp:FileUpload ID="fuRuleFile" runat="server" />
    <asp:RequiredFieldValidator ID="RuleFileValidator" runat="server" ControlToValidate="fuRuleFile" ValidationGroup="RuleFile" ErrorMessage="Please choose a rule file." Display="Dynamic" />
    <asp:Button ID="btnAddRuleFile" runat="server" Text="Upload" OnClick="btnAddRuleFile_Click" ValidationGroup="RuleFile" />
</p>
<asp:GridView ID="gvRuleFile" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvRuleFile_RowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Source Column"><ItemTemplate><asp:Label ID="lblSourceColumnName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Column Type"><ItemTemplate><asp:Label ID="lblColumnType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Field"><ItemTemplate><asp:Label ID="lblFieldName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Specification Type Id"><ItemTemplate><asp:Label ID="lblSpecTypeId" runat="server" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
