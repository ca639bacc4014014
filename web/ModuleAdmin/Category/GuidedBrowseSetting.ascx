<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.GuidedBrowseSetting" %>
<asp:HiddenField ID="hdnTabIndex" runat="server" />
<p>Module title naming rule: <asp:TextBox ID="moduleTitleNamingRule" runat="server" Columns="60" /></p>
