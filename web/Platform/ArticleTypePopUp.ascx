<%@ Control Language="C#" Inherits="EvlaRix.Platform.ArticleTypePopUp" %>
<p>Article type <asp:DropDownList ID="ddlArticleType" runat="server" /></p>
