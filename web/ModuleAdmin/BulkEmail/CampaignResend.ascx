<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignResend" %>
<p>E-mail addresses (separated by commas)<br /><asp:TextBox ID="txtEmailList" runat="server" Columns="60" />
    <asp:Button ID="btnSend" runat="server" Text="Send" CausesValidation="false" OnClick="btnSend_Click" /></p>
