<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.ReviewFormSettings" %>
<table class="form">
    <tr><th>Create User For Author</th><td><asp:CheckBox ID="createUserForAuthorCheckbox" runat="server" /><asp:HiddenField ID="hiddenCreateUserForAuthor" runat="server" /></td></tr>
</table>
