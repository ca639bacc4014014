<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.VendorProductCategorySettings" %>
<table class="form">
    <tr><th>Maximum Categories</th><td><asp:TextBox ID="maximumCategories" runat="server" /><asp:HiddenField ID="displayAllRelatedCateogriesHidden" runat="server" /></td></tr>
    <tr><th>Display All Related Cateogries</th><td><asp:CheckBox ID="displayAllRelatedCateogries" runat="server" /></td></tr>
</table>
<asp:HiddenField ID="maxCategoriesHidden" runat="server" />
