<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Exhibition.ExhibitionVendorSort" %>
<p>Drag the vendors into their order.</p>
<div id="divVendorList" runat="server" class="exhibitionVendorSort"></div>
<asp:HiddenField ID="hdnVendorSortOrder" runat="server" />
<script src="Js/ExhibitionVendorSort.js" type="text/javascript"></script>
