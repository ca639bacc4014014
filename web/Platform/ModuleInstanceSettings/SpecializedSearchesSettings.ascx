<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.SpecializedSearchesSettings" %>
<table class="form">
    <tr><th>Search Category Id</th><td><asp:TextBox ID="txtSearchCategoryId" runat="server" /></td></tr>
    <tr><th>Display Name</th><td><asp:TextBox ID="txtDisplayName" runat="server" /><asp:Button ID="btnAddSearchCategory" runat="server" Text="Add Search Category" CausesValidation="false" OnClick="btnAddSearchCategory_Click" /></td></tr>
    <tr><th>Search Categories</th><td><asp:ListBox ID="lstSearchCategories" runat="server" Rows="5" /><asp:HiddenField ID="hdnSearchCategories" runat="server" /><asp:Button ID="btnCategoryMoveUp" runat="server" Text="Category Move Up" CausesValidation="false" OnClick="btnCategoryMoveUp_Click" /><asp:Button ID="btnCategoryMoveDown" runat="server" Text="Category Move Down" CausesValidation="false" OnClick="btnCategoryMoveDown_Click" /><asp:Button ID="btnCategoryRemove" runat="server" Text="Category Remove" CausesValidation="false" OnClick="btnCategoryRemove_Click" /></td></tr>
    <tr><th>Search Category Description</th><td><asp:TextBox ID="txtSearchCategoryDescription" runat="server" /><asp:HiddenField ID="hdnSearchCategoryDescription" runat="server" /></td></tr>
</table>
