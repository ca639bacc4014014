<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.DisableCategoryHierarchySettings" %>
<table class="form">
    <tr><th>Leaf category ids (comma separated)</th><td><textarea id="leafCategoryIdsList" runat="server" rows="4" cols="40"></textarea> <asp:RegularExpressionValidator ID="leafCategoryIdsListValidator" runat="server" ControlToValidate="leafCategoryIdsList" ValidationExpression="^\s*\d+(\s*,\s*\d+)*\s*$" ErrorMessage="Category ids separated by commas, please." Display="Dynamic" /></td></tr>
</table>
