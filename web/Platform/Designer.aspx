<%@ Page Language="C#" Inherits="EvlaRix.Platform.Designer" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <h1><asp:Label ID="lblHeader" runat="server" /></h1>
    <p><asp:HyperLink ID="lnkField" runat="server" Text="Fields" /></p>
    <table class="form">
        <tr><th>Enabled</th><td><asp:CheckBox ID="chkEnabled" runat="server" /></td></tr>
        <tr><th>Title</th><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
        <tr><th>Thank-you message</th><td><asp:TextBox ID="txtThanksMsg" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><th>E-mail subject</th><td><asp:TextBox ID="txtSubject" runat="server" /></td></tr>
        <tr><th>E-mail body</th><td><asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <%-- The form's parts, through FormService (Js/FormDesigner.js). --%>
    <div id="formDesigner">
        <p>Field: <span class="fields"></span> <input type="button" class="addField" value="Add field" /></p>
        <div class="formParts"></div>
        <p><input type="button" class="saveForm" value="Save form" /> <span class="formMessage"></span></p>
    </div>
    <script src="<%= ResolveUrl("~/Js/FormDesigner.js") %>" type="text/javascript"></script>
</asp:Content>
