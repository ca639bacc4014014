<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ExhibitionCategoryListSettings" %>
<table class="form">
    <tr><th>Custom Sorting</th><td><asp:CheckBox ID="chkCustomSorting" runat="server" /><asp:HiddenField ID="hdnCustomSorting" runat="server" /></td></tr>
</table>
