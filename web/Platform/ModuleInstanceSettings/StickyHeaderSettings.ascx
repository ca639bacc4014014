<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.StickyHeaderSettings" %>
<table class="form">
    <tr><th>Content Type</th><td><asp:DropDownList ID="contentTypeList" runat="server" /><asp:HiddenField ID="contentTypeHidden" runat="server" /></td></tr>
    <tr><th>Back To To Link Text</th><td><asp:TextBox ID="backToToLinkText" runat="server" /><asp:HiddenField ID="backToToLinkTextHiddenField" runat="server" /></td></tr>
    <tr><th>Thumbnail Size</th><td><asp:DropDownList ID="thumbnailSizeDropdown" runat="server" /><asp:HiddenField ID="thumbnailSizeHidden" runat="server" /></td></tr>
    <tr><th>Enable Lead Form Popup</th><td><asp:CheckBox ID="enableLeadFormPopupChk" runat="server" /><asp:HiddenField ID="enableLeadFormPopupHdn" runat="server" /></td></tr>
</table>
