<%@ Control Language="C#" Inherits="EvlaRix.Platform.Task.RecreateCategoryProductCountTaskSetting" %>
<table class="form">
    <tr><th>Batch size</th><td><asp:TextBox ID="txtBatchSize" runat="server" /></td></tr>
    <tr><th>Include search categories</th><td><asp:CheckBox ID="chkIncludeSearchCategories" runat="server" /></td></tr>
</table>
