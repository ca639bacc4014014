<%@ Page Language="C#" Inherits="EvlaRix.Application.LeadFormDesigner" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <h1><asp:Label ID="lblHeader" runat="server" Text="Application lead form" /></h1>
    <table class="form">
        <tr><th>Thank-you message</th><td><asp:TextBox ID="txtThanksMsg" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><th>E-mail subject</th><td><asp:TextBox ID="txtSubject" runat="server" /></td></tr>
        <tr><th>E-mail body</th><td><asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <%-- The form's parts, saved with these texts through FormService (Js/FormDesigner.js); the application's fields are lead fields. --%>
    <div id="formDesigner">
        <p>Field: <span class="fields"></span> <input type="button" class="addField" value="Add field" /></p>
        <div class="formParts"></div>
        <p><input type="button" class="saveForm" value="Save form" /> <span class="formMessage"></span></p>
    </div>
    <script src="<%= ResolveUrl("~/Js/FormDesigner.js") %>" type="text/javascript"></script>
    <script type="text/javascript">
        VP.FormDesigner.fieldContentTypeId = <%= (int)VerticalPlatform.Core.Data.Entities.ContentType.LeadField %>;
    </script>
</asp:Content>
