<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ContentToContentSetting" %>
<asp:PlaceHolder ID="phSetting" runat="server" />
