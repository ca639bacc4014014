<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.UpdateSearchMappingTaskSetting" %>
<table class="form">
    <tr><th>Tokenizer</th><td><asp:DropDownList ID="tokenizers" runat="server" /></td></tr>
    <tr><th>Enable synonyms</th><td><asp:CheckBox ID="enableSynonyms" runat="server" /></td></tr>
</table>
