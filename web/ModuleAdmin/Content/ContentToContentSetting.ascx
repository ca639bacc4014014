<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Content.ContentToContentSetting" %>
<asp:PlaceHolder ID="phSetting" runat="server" />
