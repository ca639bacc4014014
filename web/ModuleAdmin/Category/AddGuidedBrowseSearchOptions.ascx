<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.AddGuidedBrowseSearchOptions" %>
<%@ Register TagPrefix="uc" TagName="Pager" Src="~/ModuleAdmin/Pager.ascx" %>
<div id="divSelectedOptions" runat="server">
    <p><asp:Button ID="btnAddOption" runat="server" Text="Add Options" CausesValidation="false" OnClick="btnAddOption_Click" />
        <asp:LinkButton ID="lbtnRemoveAll" runat="server" Text="Remove All" CausesValidation="false" OnClick="lbtnRemoveAll_Click" /></p>
    <asp:GridView ID="gvSelectedOptionList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSelectedOptionList_RowDataBound" OnRowCommand="gvSelectedOptionList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText=""><ItemTemplate><asp:LinkButton ID="lbtnEditSearchOption" runat="server" Text="Edit" CommandName="editSearchOption" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:TextBox ID="txtSortOrder" runat="server" Columns="4" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText=""><ItemTemplate><asp:LinkButton ID="lbtnRemove" runat="server" Text="Remove" CommandName="DeleteSearchOption" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="btnApplyChanges" runat="server" Text="Apply Changes" CausesValidation="false" OnClick="btnApplyChanges_Click" /></p>
</div>
<div id="divAddOptions" runat="server">
    <p><asp:Button ID="btnBack" runat="server" Text="Back" CausesValidation="false" OnClick="btnBack_Click" /></p>
    <p>Id: <asp:TextBox ID="searchOptionId" runat="server" Columns="6" />
        Name: <asp:TextBox ID="txtOptionName" runat="server" />
        <asp:Button ID="btnApply" runat="server" Text="Filter" CausesValidation="false" OnClick="btnApplyFilter_Click" />
        <asp:Button ID="btnRestFilter" runat="server" Text="Reset" CausesValidation="false" OnClick="btnRestFilter_Click" />
        <asp:LinkButton ID="lbtnAddAll" runat="server" Text="Add All" CausesValidation="false" OnClick="lbtnAddAll_Click" /></p>
    <asp:GridView ID="gvSearchOptionList" runat="server" AutoGenerateColumns="false" CssClass="grid" OnRowDataBound="gvSearchOptionList_RowDataBound" OnRowCommand="gvSearchOptionList_RowCommand">
        <Columns>
            <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Label ID="lblId" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Enabled"><ItemTemplate><asp:CheckBox ID="chkEnabled" runat="server" Enabled="false" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:TextBox ID="txtSortOrder" runat="server" Columns="4" Text="0" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText=""><ItemTemplate><asp:LinkButton ID="lbtnAdd" runat="server" Text="Add" CommandName="AddOption" CausesValidation="false" /></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <uc:Pager ID="pagerOption" runat="server" OnPageIndexClickEvent="pagerOption_PageIndexClick" />
</div>
