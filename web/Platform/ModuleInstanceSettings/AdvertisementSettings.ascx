<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.AdvertisementSettings" %>
<table class="form">
    <tr><th><asp:Literal ID="ltlAdvertisementType" runat="server" Text="Advertisement type" /></th><td><asp:DropDownList ID="ddlAdvertisementType" runat="server" /><asp:HiddenField ID="hdnAdvertisementType" runat="server" /></td></tr>
</table>
