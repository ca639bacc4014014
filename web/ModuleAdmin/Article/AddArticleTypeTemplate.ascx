<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.AddArticleTypeTemplate" %>
<p>Article type: <asp:Label ID="articleTypeName" runat="server" /></p>
<p>
    <asp:Label runat="server" AssociatedControlID="articleTypeTemplates" Text="Template:" />
    <asp:DropDownList ID="articleTypeTemplates" runat="server" />
    <asp:RequiredFieldValidator ID="templateValidator" runat="server" ControlToValidate="articleTypeTemplates" InitialValue="-1" Display="Dynamic"
        ErrorMessage="Choose a template." />
</p>
<p>
    <asp:Label runat="server" AssociatedControlID="articleDetailPages" Text="Article detail page:" />
    <asp:DropDownList ID="articleDetailPages" runat="server" />
</p>
<p><asp:CheckBox ID="enabled" runat="server" Text="Enabled" Checked="true" /></p>
