<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.RelatedCategories" %>
<table class="form">
    <tr><th>Maximum Categories</th><td><asp:TextBox ID="maximumCategories" runat="server" /><asp:CompareValidator ID="maxCategoriesValidator" runat="server" ControlToValidate="maximumCategories" ErrorMessage="Enter a valid maximum categories." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /><asp:HiddenField ID="enableRandomizationHidden" runat="server" /></td></tr>
    <tr><th>Enable Randomization</th><td><asp:CheckBox ID="enableRandomization" runat="server" /><asp:HiddenField ID="displayChildCategoriesHidden" runat="server" /></td></tr>
    <tr><th>Display Child Categories</th><td><asp:CheckBox ID="displayChildCategories" runat="server" /><asp:HiddenField ID="maximumChildCategoriesHidden" runat="server" /></td></tr>
    <tr><th>Maximum Child Categories</th><td><asp:TextBox ID="maximumChildCategories" runat="server" /><asp:CompareValidator ID="maximumChildCategoriesValidator" runat="server" ControlToValidate="maximumChildCategories" ErrorMessage="Enter a valid maximum child categories." Operator="DataTypeCheck" Type="Integer" Display="Dynamic" /></td></tr>
    <tr><th>Category Text</th><td><asp:TextBox ID="categoryText" runat="server" /><asp:Button ID="addCategory" runat="server" Text="Add Category" CausesValidation="false" /></td></tr>
    <tr><th>Category</th><td><asp:ListBox ID="categoryList" runat="server" Rows="5" /><asp:Button ID="removeCategory" runat="server" Text="Remove Category" CausesValidation="false" /><asp:HiddenField ID="categoryListHidden" runat="server" /><asp:HiddenField ID="viewMoreLinkTextHidden" runat="server" /></td></tr>
    <tr><th>View More Link Text</th><td><asp:TextBox ID="viewMoreLinkText" runat="server" /><asp:HiddenField ID="viewMoreLinkHidden" runat="server" /></td></tr>
    <tr><th>View More Link</th><td><asp:TextBox ID="viewMoreLink" runat="server" /><asp:HiddenField ID="openInNewWindowHidden" runat="server" /></td></tr>
    <tr><th>Open In New Window</th><td><asp:CheckBox ID="openInNewWindow" runat="server" /></td></tr>
</table>
<asp:HiddenField ID="maxCategoriesHidden" runat="server" />
