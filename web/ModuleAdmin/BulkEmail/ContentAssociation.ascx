<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.ContentAssociation" %>
<p>Content type <asp:DropDownList ID="ddlAssociatedContentType" runat="server" />
    Content id <asp:TextBox ID="txtAssociatedContent" runat="server" />
    <asp:CompareValidator ID="cvAssociatedContent" runat="server" ControlToValidate="txtAssociatedContent" Operator="DataTypeCheck" Type="Integer" ValidationGroup="association" ErrorMessage="A number." Display="Dynamic" />
    <asp:CheckBox ID="chkAssociationEnabled" runat="server" Text="Enabled" Checked="true" />
    <asp:Button ID="btnSaveCampaignContentData" runat="server" Text="Associate" ValidationGroup="association" OnClick="btnSaveContentData_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" CausesValidation="false" OnClick="btnReset_Click" /></p>
<asp:GridView ID="gvContentToContent" runat="server" AutoGenerateColumns="false" EmptyDataText="No associated content." OnRowDataBound="gvContentToContent_RowDataBound" OnRowCommand="gvContentToContent_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Content"><ItemTemplate><asp:Label ID="lblContentName" runat="server" /> (<asp:Label ID="lblSite" runat="server" />)</ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Associated content"><ItemTemplate><asp:Label ID="lblAssociatedContentName" runat="server" /> (<asp:Label ID="lblAssociatedSite" runat="server" />)</ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteContentToContent" CausesValidation="false" Text="Delete" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
