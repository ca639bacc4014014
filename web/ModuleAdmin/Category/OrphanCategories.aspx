<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.OrphanCategories" MasterPageFile="~/MasterPage.master" Title="Orphan Categories" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblTitle" runat="server" Text="Orphan Categories" /></h1>
    <input type="hidden" id="hdnParentName" runat="server" />
    <div id="divCategorySearch" runat="server" class="search">
        Name: <asp:TextBox ID="orphanCategoryName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCategoryName" runat="server" ControlToValidate="orphanCategoryName" ValidationGroup="NameSearch" ErrorMessage="Enter a name." Display="Dynamic" />
        Id: <asp:TextBox ID="orphanCategoryId" runat="server" />
        <asp:RequiredFieldValidator ID="rfvCategoryId" runat="server" ControlToValidate="orphanCategoryId" ValidationGroup="IdSearch" ErrorMessage="Enter an id." Display="Dynamic" Enabled="false" />
        <asp:CompareValidator ID="categoryIdValidator" runat="server" ControlToValidate="orphanCategoryId" Operator="DataTypeCheck" Type="Integer" ErrorMessage="The id is a number." Display="Dynamic" />
        <asp:Button ID="Search" runat="server" Text="Search" OnClick="Search_Click" />
        <asp:Button ID="CancelSearch" runat="server" Text="Cancel Search" OnClick="CancelSearch_Click" CausesValidation="false" />
    </div>
    <asp:GridView ID="gvOrphanCategories" runat="server" AutoGenerateColumns="false" CssClass="grid" OnDataBound="gvOrphanCategories_DataBound">
        <Columns>
            <asp:BoundField HeaderText="Id" DataField="Id" />
            <asp:TemplateField HeaderText="Name"><ItemTemplate></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="Created" DataField="Created" DataFormatString="{0:MM/dd/yyyy}" />
        </Columns>
    </asp:GridView>
    <uc:Pager ID="PagerOrphanCategoryList" runat="server" />
</asp:Content>
