<%@ Control Language="C#" Inherits="EvlaRix.Controls.ContentList" %>
<div id="divContentList" runat="server" class="contentList">
    <asp:TextBox ID="txtContentValue" runat="server" CssClass="contentValue" />
    <asp:TextBox ID="txtContentId" runat="server" CssClass="contentId" Width="60" />
    <asp:HiddenField ID="hdnContentId" runat="server" />
</div>
