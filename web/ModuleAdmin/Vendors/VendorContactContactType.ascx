<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Vendors.VendorContactContactType" %>
<p>Contact type: <asp:DropDownList ID="ddlContactType" runat="server" /></p>
