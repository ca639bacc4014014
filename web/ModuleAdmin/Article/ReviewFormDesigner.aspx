<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ReviewFormDesigner" MasterPageFile="~/MasterPage.master" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <h1><asp:Label ID="headerLabel" runat="server" Text="Review form" /></h1>
    <p><asp:HyperLink ID="lnkField" runat="server" Text="Review form fields" /></p>
    <%-- The form's parts, through FormService (Js/FormDesigner.js). --%>
    <div id="formDesigner">
        <p>Field: <span class="fields"></span> <input type="button" class="addField" value="Add field" /></p>
        <div class="formParts"></div>
        <p><input type="button" class="saveForm" value="Save form" /> <span class="formMessage"></span></p>
    </div>
    <script src="<%= ResolveUrl("~/Js/FormDesigner.js") %>" type="text/javascript"></script>
    <script type="text/javascript">
        VP.FormDesigner.formId = <%= FormId %>;
        VP.FormDesigner.contentTypeId = <%= ContentTypeId %>;
        VP.FormDesigner.contentId = <%= ContentId %>;
        VP.FormDesigner.fieldContentTypeId = <%= FieldContentTypeId %>;
    </script>
</asp:Content>
