<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.EmailTemplateList" MasterPageFile="~/MasterPage.master" Title="E-mail Templates" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <script src="<%= ResolveUrl("~/Js/EmailTemplate.js") %>" type="text/javascript"></script>
    <h1>E-mail Templates</h1>
    <p><asp:HyperLink ID="lnkAddTemplate" runat="server" CssClass="aDialog" Text="Add e-mail template" /></p>
    <asp:GridView ID="gvEmailTemplate" runat="server" AutoGenerateColumns="false" AllowSorting="true" EmptyDataText="No e-mail templates."
        OnRowDataBound="gvEmailTemplate_RowDataBound" OnRowCommand="gvEmailTemplate_RowCommand" OnSorting="gvEmailTemplate_Sorting">
        <Columns>
            <asp:TemplateField HeaderText="Id" SortExpression="id"><ItemTemplate><asp:Literal ID="ltlId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name" SortExpression="name"><ItemTemplate><asp:Literal ID="ltlTemplateName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Created" SortExpression="created"><ItemTemplate><asp:Literal ID="ltlCreated" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Modified" SortExpression="modified"><ItemTemplate><asp:Literal ID="ltlModified" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled" SortExpression="enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField>
                <ItemTemplate>
                    <asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text="Edit" />
                    <asp:HyperLink ID="lnkPanes" runat="server" CssClass="aDialog" Text="Panes" />
                    <asp:LinkButton ID="lbtnView" runat="server" CommandName="templateView" Text="View" />
                    <asp:LinkButton ID="lbtnClone" runat="server" CommandName="CloneTemplate" Text="Clone" />
                    <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteTemplate" Text="Delete" />
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
