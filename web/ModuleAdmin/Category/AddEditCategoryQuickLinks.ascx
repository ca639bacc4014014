<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CategoryQuickLinks" %>
<p>Quick links HTML:</p>
<asp:TextBox ID="categoryQuickLinksHtmlTextBox" runat="server" TextMode="MultiLine" Rows="10" Columns="80" />
