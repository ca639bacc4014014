<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.EmailTemplateView" Title="E-mail Template" %>
<asp:PlaceHolder ID="phView" runat="server" />
