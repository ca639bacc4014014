<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.CategoryBrowserSettings" %>
<table class="form">
    <tr><th>Category (category id)</th><td><asp:TextBox ID="categoryIdTextbox" runat="server" /><asp:Button ID="addCategory" runat="server" Text="Add" CausesValidation="false" OnClick="addCategory_Click" /></td></tr>
    <tr><th>Categories</th><td><asp:ListBox ID="categoryList" runat="server" Rows="6" /><asp:Button ID="up" runat="server" Text="Up" CausesValidation="false" OnClick="up_Click" /><asp:Button ID="down" runat="server" Text="Down" CausesValidation="false" OnClick="down_Click" /><asp:Button ID="removeCategory" runat="server" Text="Remove" CausesValidation="false" OnClick="removeCategory_Click" /><asp:HiddenField ID="hdnCategoryList" runat="server" /></td></tr>
    <tr><th>Display Name Of The Selected Category</th><td><asp:TextBox ID="displayName" runat="server" /><asp:Button ID="update" runat="server" Text="Update" CausesValidation="false" OnClick="update_Click" /></td></tr>
</table>
