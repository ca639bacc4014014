<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.ChangeCampaignStatus" %>
<asp:HiddenField ID="hdnStatus" runat="server" />
<p>Status <asp:DropDownList ID="ddlStatus" runat="server" /></p>
<p>Special comments<br /><asp:TextBox ID="txtSpecialComments" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></p>
