<%@ Control Language="C#" Inherits="EvlaRix.Platform.ModuleInstanceSettings.DeleteSubscriptionSettings" %>
<table class="form">
    <tr><th>Display Newsletter</th><td><asp:CheckBox ID="chkDisplayNewsletter" runat="server" /><asp:HiddenField ID="hdnDisplayNewsletter" runat="server" /></td></tr>
    <tr><th>Newsletter Prerequisite Field</th><td><asp:DropDownList ID="ddlNewsletterField" runat="server" /><asp:HiddenField ID="hdnNewsletterOptionId" runat="server" /></td></tr>
    <tr><th>Display Opt In</th><td><asp:CheckBox ID="chkDisplayOptin" runat="server" /><asp:HiddenField ID="hdnDisplayOptin" runat="server" /></td></tr>
    <tr><th>Opt In Prerequisite Field</th><td><asp:DropDownList ID="ddlOptinField" runat="server" /><asp:HiddenField ID="hdnOptinFieldId" runat="server" /></td></tr>
    <tr><th>Display Technology</th><td><asp:CheckBox ID="chkDisplayTechnology" runat="server" /><asp:HiddenField ID="hdnDisplayTechnology" runat="server" /></td></tr>
    <tr><th>Technology Prerequisite Field</th><td><asp:DropDownList ID="ddlTechnologyField" runat="server" /><asp:HiddenField ID="hdnTechnologyFieldId" runat="server" /></td></tr>
</table>
