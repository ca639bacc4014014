<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddSearchOptions" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<div class="search">
    Search Group <asp:DropDownList ID="ddlOptionGroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOptionGroup_SelectedIndexChanged" />
    Option <asp:TextBox ID="txtOptionName" runat="server" />
    <asp:Button ID="btnApply" runat="server" Text="Filter" OnClick="btnApplyFilter_Click" />
    <asp:Button ID="btnRestFilter" runat="server" Text="Reset" OnClick="btnRestFilter_Click" />
</div>
<asp:GridView ID="gvSearchOptionList" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No search options."
    OnRowDataBound="gvSearchOptionList_RowDataBound" OnRowCommand="gvSearchOptionList_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Option"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" CommandName="AddOption" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
<uc:Pager ID="pagerOption" runat="server" OnPageIndexClickEvent="pagerOption_PageIndexClick" />
