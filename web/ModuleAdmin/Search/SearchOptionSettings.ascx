<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Search.SearchOptionSettings" %>
<table class="form">
    <tr><td>Child option</td><td><asp:DropDownList ID="childOptionsDropDown" runat="server" />
        <asp:Button ID="addOptionMappingButton" runat="server" Text="Add" CausesValidation="false" OnClick="addOptionMappingButton_Click" /></td></tr>
    <tr><td>Child options</td><td><asp:ListBox ID="childOptionsListBox" runat="server" Rows="6" />
        <asp:Button ID="deleteOptionMappingButton" runat="server" Text="Delete" CausesValidation="false" OnClick="deleteOptionMappingButton_Click" /></td></tr>
</table>
