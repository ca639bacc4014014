<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.GenerateCategory" MasterPageFile="~/MasterPage.master" Title="Generate Category" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Generate Category</h1>
    <table class="form">
        <tr>
            <td>Search category</td>
            <td><asp:DropDownList ID="searchCategoryList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="searchCategoryList_SelectedIndexChanged" /></td>
        </tr>
        <tr>
            <td>Fixed guided browse</td>
            <td><asp:DropDownList ID="fixedGuidedBrowseList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="fixedGuidedBrowseList_SelectedIndexChanged" /></td>
        </tr>
        <tr>
            <td>Permutation</td>
            <td><asp:DropDownList ID="fixedGuidedBrowsePermutation" runat="server" /></td>
        </tr>
    </table>
    <asp:Button ID="generate" runat="server" Text="Generate" OnClick="generate_Click" />
</asp:Content>
