<%@ Page Language="C#" Inherits="System.Web.UI.Page" MasterPageFile="~/MasterPage.master" Title="EvlaRix" %>
<script runat="server">
    protected override void OnPreInit(EventArgs e)
    {
        if (VerticalPlatform.Admin.Web.AdminContext.Current == null)
        {
            Response.Redirect("~/SessionTimeout.aspx");
        }
        base.OnPreInit(e);
    }
</script>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>EvlaRix administration</h1>
    <p>Choose a site with the link at the top, then a page from the menu.</p>
</asp:Content>
