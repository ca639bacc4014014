<%@ Page Language="C#" Inherits="EvlaRix.Platform.Site.RegistrationForm" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <h1>Registration form</h1>
    <asp:Literal ID="ltlMessage" runat="server" />
    <p>
        <asp:HyperLink ID="lnkField" runat="server" Text="Registration form fields" />
        <asp:Button ID="btnImport" runat="server" Text="Import the application registration form" OnClick="btnImport_Click" />
    </p>
    <div id="registrationFormConfirmationDiv" runat="server">
        Confirmation e-mail:
        <asp:LinkButton ID="viewConfirmationTemplate" runat="server" Text="View" PostBackUrl="~/Platform/Site/RegistrationEmailView.aspx" />
        <asp:HyperLink ID="editConfirmationTemplate" runat="server" NavigateUrl="~/Platform/Site/RegistrationEmailDesigner.aspx" Text="Edit" />
    </div>
    <%-- The form's parts, through FormService (Js/FormDesigner.js). --%>
    <div id="formDesigner">
        <p>Field: <span class="fields"></span> <input type="button" class="addField" value="Add field" /></p>
        <div class="formParts"></div>
        <p><input type="button" class="saveForm" value="Save form" /> <span class="formMessage"></span></p>
    </div>
    <script src="<%= ResolveUrl("~/Js/FormDesigner.js") %>" type="text/javascript"></script>
</asp:Content>
