<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignPreview" Title="Campaign Preview" %>
<asp:PlaceHolder ID="phPreview" runat="server" />
