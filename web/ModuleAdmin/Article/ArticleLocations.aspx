<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ArticleLocations" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Location/ContentLocations.ascx" TagPrefix="uc" TagName="ContentLocations" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Article Locations</h1>
    <uc:ContentLocations ID="contentLocations" runat="server" />
    <p class="buttons">
        <asp:Button ID="btnSaveLocations" runat="server" Text="Save locations" OnClick="btnSaveLocations_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" CausesValidation="false" />
    </p>
</asp:Content>
