<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.FixedGuidedBrowseProductDirectorySettings" %>
<table class="form">
    <tr><td>Category</td><td><asp:DropDownList ID="fixedGuidedBrowseCategoryList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="fixedGuidedBrowseCategoryListSelectedIndexChanged" /></td></tr>
    <tr><td>Fixed guided browse</td><td><asp:DropDownList ID="fixedGuidedBrowseList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="fixedGuidedBrowseListSelectedIndexChanged" /></td></tr>
</table>
<asp:GridView ID="embedInProductDirectorySettings" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="embedInProductDirectorySettingsRowDataBound">
    <Columns>
        <asp:TemplateField HeaderText="Link"><ItemTemplate><asp:HiddenField ID="fixedGuidedBrowseLinkId" runat="server" /><asp:Label ID="fixedGuidedBrowseLink" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Column"><ItemTemplate><asp:DropDownList ID="productDirectoryColumn" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Placement"><ItemTemplate><asp:TextBox ID="productDirectoryPlacement" runat="server" Columns="4" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
