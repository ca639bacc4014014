<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.AuthorList" MasterPageFile="~/MasterPage.master" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Authors" /></h1>
    <fieldset class="filter">
        <asp:Label runat="server" AssociatedControlID="txtAuthorId" Text="Id:" />
        <asp:TextBox ID="txtAuthorId" runat="server" Columns="6" />
        <asp:CompareValidator ID="cvAuthorId" runat="server" ControlToValidate="txtAuthorId" Type="Integer" Operator="DataTypeCheck" Display="Dynamic"
            ErrorMessage="The id is a number." />
        <asp:Label runat="server" AssociatedControlID="txtFirstName" Text="First name:" />
        <asp:TextBox ID="txtFirstName" runat="server" />
        <asp:Label runat="server" AssociatedControlID="txtLastName" Text="Last name:" />
        <asp:TextBox ID="txtLastName" runat="server" />
        <asp:Button ID="btnFilter" runat="server" Text="Filter" OnClick="btnFilter_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
    </fieldset>
    <p><asp:HyperLink ID="lnkAddAuthor" runat="server" Text="Add author" CssClass="aDialog" /></p>
    <asp:GridView ID="gvAuthorList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvAuthorList_RowDataBound">
        <Columns>
            <asp:BoundField DataField="Id" HeaderText="Id" />
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:HyperLink ID="lnkEdit" runat="server" CssClass="aDialog" Text='<%# Eval("FullName") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="Organization" HeaderText="Organization" />
            <asp:TemplateField HeaderText="Country"><ItemTemplate><asp:Label ID="lblCountry" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabledAuthor" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pgrAuthor" runat="server" />
    <asp:HiddenField ID="hdnAuthorId" runat="server" />
</asp:Content>
