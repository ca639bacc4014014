<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.AddEditCampaignContentData" MasterPageFile="~/MasterPage.master" Title="Campaign Content Data" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1>Campaign Content Data</h1>
    <asp:HiddenField ID="hdnSelectedRow" runat="server" />
    <table class="form">
        <tr><th>Content group</th><td><asp:DropDownList ID="ddlContentGroups" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlContentGroups_SelectedIndexChanged" /></td></tr>
        <tr><th>Content id</th><td><asp:TextBox ID="txtContentId" runat="server" />
            <asp:RequiredFieldValidator ID="rfvContentId" runat="server" ControlToValidate="txtContentId" ValidationGroup="data" ErrorMessage="Enter the content id." Display="Dynamic" />
            <asp:CompareValidator ID="cvContentId" runat="server" ControlToValidate="txtContentId" Operator="DataTypeCheck" Type="Integer" ValidationGroup="data" ErrorMessage="A number." Display="Dynamic" /></td></tr>
        <tr><th>Sort order</th><td><asp:TextBox ID="txtSortOrder" runat="server" Columns="4" />
            <asp:RequiredFieldValidator ID="rfvSortOrder" runat="server" ControlToValidate="txtSortOrder" ValidationGroup="data" ErrorMessage="Enter the sort order." Display="Dynamic" />
            <asp:CompareValidator ID="cvSortOrder" runat="server" ControlToValidate="txtSortOrder" Operator="DataTypeCheck" Type="Integer" ValidationGroup="data" ErrorMessage="A number." Display="Dynamic" /></td></tr>
        <tr><th></th><td><asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" />
            <asp:Button ID="btnSaveContent" runat="server" Text="Save" ValidationGroup="data" OnClick="btnSaveContent_Click" />
            <asp:Button ID="btnReset" runat="server" Text="Reset" CausesValidation="false" OnClick="btnReset_Click" />
            <asp:Button ID="btnClose" runat="server" Text="Back to the campaigns" CausesValidation="false" OnClick="btnClose_Click" /></td></tr>
    </table>
    <asp:Repeater ID="rptrCampaignTypeContentGroup" runat="server" OnItemDataBound="rptrCampaignTypeContentGroup_ItemDataBound">
        <ItemTemplate>
            <h3><asp:Label ID="lblContentGroup" runat="server" /></h3>
            <asp:GridView ID="gvCampaignContentData" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvCampaignContentData_RowDataBound" OnRowCommand="gvCampaignContentData_RowCommand">
                <Columns>
                    <asp:BoundField DataField="ContentId" HeaderText="Content id" />
                    <asp:TemplateField HeaderText="Content"><ItemTemplate><asp:Label ID="lblContent" runat="server" /> (<asp:Label ID="lblSite" runat="server" />)</ItemTemplate></asp:TemplateField>
                    <asp:BoundField DataField="SortOrder" HeaderText="Order" />
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:HyperLink ID="lnkAssociateContent" runat="server" CssClass="aDialog" Text="Associate" />
                            <asp:LinkButton ID="lbtnEdit" runat="server" CommandName="EditCampaignContentData" CausesValidation="false" Text="Edit" />
                            <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteCampaignContentData" CausesValidation="false" Text="Delete" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </ItemTemplate>
    </asp:Repeater>
    <%-- The content id is chosen with the content picker that the page starts (AjaxService). --%>
    <script src="<%= ResolveUrl("~/Js/JQuery/jquery.contentPicker.js") %>" type="text/javascript"></script>
</asp:Content>
