<%@ Page Language="C#" Inherits="EvlaRix.Application.LeadFormDesigner" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <h1><asp:Label ID="lblHeader" runat="server" Text="Application lead form" /></h1>
    <%-- The form and these texts are read and saved through FormService.asmx (Js/LeadFormDesigner.js). --%>
    <div id="leadFormElements"></div>
    <table class="form">
        <tr><th>Thank-you message</th><td><asp:TextBox ID="txtThanksMsg" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><th>E-mail subject</th><td><asp:TextBox ID="txtSubject" runat="server" /></td></tr>
        <tr><th>E-mail body</th><td><asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <p><input type="button" id="saveLeadForm" value="Save" /></p>
    <script src="<%= ResolveUrl("~/Js/LeadFormDesigner.js") %>" type="text/javascript"></script>
</asp:Content>
