<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.SegmentRuleEditor" MasterPageFile="~/MasterPage.master" Title="Segment Rule Editor" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="smScript" runat="server">
        <Services><asp:ServiceReference Path="~/Services/BulkEmailWebService.asmx" /></Services>
    </asp:ScriptManagerProxy>
    <h1><asp:Label ID="lblPageTitle" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkBack" runat="server" Text="Back to the segments" /></p>
    <asp:HiddenField ID="hdnSegmentId" runat="server" />
    <div id="segmentRules"></div>
    <fieldset>
        <legend>Add a rule</legend>
        <p><asp:RadioButton ID="rbtnRegion" runat="server" GroupName="ruleKind" Text="Region" />
            <asp:RadioButton ID="rbtnField" runat="server" GroupName="ruleKind" Text="User field" Checked="true" />
            <asp:DropDownList ID="ddlFieldType" runat="server" />
            <asp:RequiredFieldValidator ID="rfvFieldType" runat="server" ControlToValidate="ddlFieldType" ErrorMessage="Choose the kind of field." Display="Dynamic" /></p>
        <p><select id="ruleSubject"></select> <asp:DropDownList ID="ddlOperations" runat="server" />
            <span id="ruleValue"><input type="text" /></span>
            <button type="button" id="addRule">Add</button></p>
    </fieldset>
    <p><button type="button" id="saveRules">Save rules</button> <button type="button" id="previewRules">Preview recipients</button></p>
    <div id="segmentPreview"></div>
    <script src="<%= ResolveUrl("~/Js/SegmentRuleEditor.js") %>" type="text/javascript"></script>
</asp:Content>
