<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignTypeContentGroup" %>
<asp:HiddenField ID="hdnEditButton" runat="server" />
<table class="form">
    <tr><th>Group name</th><td><asp:TextBox ID="txtGroupName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvGroupName" runat="server" ControlToValidate="txtGroupName" ValidationGroup="group" ErrorMessage="Enter the name." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revName" runat="server" ControlToValidate="txtGroupName" ValidationGroup="group" ValidationExpression="^[A-Za-z0-9_ ]{1,200}$" ErrorMessage="Letters, digits, spaces and _ only." Display="Dynamic" /></td></tr>
    <tr><th>Title</th><td><asp:TextBox ID="txtTitle" runat="server" />
        <asp:RequiredFieldValidator ID="rfvTitle" runat="server" ControlToValidate="txtTitle" ValidationGroup="group" ErrorMessage="Enter the title." Display="Dynamic" /></td></tr>
    <tr><th>Contents</th><td>at least <asp:TextBox ID="txtMinContent" runat="server" Columns="3" />
        <asp:RequiredFieldValidator ID="rfvMinContent" runat="server" ControlToValidate="txtMinContent" ValidationGroup="group" ErrorMessage="Enter the least." Display="Dynamic" />
        at most <asp:TextBox ID="txtMaxContent" runat="server" Columns="3" />
        <asp:CompareValidator ID="cvMaxNumberOfItems" runat="server" ControlToValidate="txtMaxContent" ControlToCompare="txtMinContent" Operator="GreaterThanEqual" Type="Integer" ValidationGroup="group" ErrorMessage="Not fewer than the least." Display="Dynamic" /></td></tr>
    <tr><th>Truncation length</th><td><asp:TextBox ID="txtTruncationLength" runat="server" Columns="5" Text="100" />
        <asp:RequiredFieldValidator ID="rfvTruncationLength" runat="server" ControlToValidate="txtTruncationLength" ValidationGroup="group" ErrorMessage="Enter the length." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="revTruncationLength" runat="server" ControlToValidate="txtTruncationLength" ValidationGroup="group" ValidationExpression="^\d{1,6}$" ErrorMessage="A number." Display="Dynamic" /></td></tr>
    <tr><th>Content type</th><td><asp:DropDownList ID="ddlContentType" runat="server" /> <asp:CheckBox ID="chkEnabled" runat="server" Text="Enabled" Checked="true" /></td></tr>
    <tr><th></th><td><asp:Button ID="btnSaveCampaignTypeContentGroup" runat="server" Text="Save group" ValidationGroup="group" OnClick="btnSaveCampaignTypeContentGroup_Click" />
        <asp:Button ID="btnReset" runat="server" Text="Reset" CausesValidation="false" OnClick="btnReset_Click" /></td></tr>
</table>
<asp:GridView ID="gvContentGroups" runat="server" AutoGenerateColumns="false" EmptyDataText="No content groups." OnRowDataBound="gvContentGroups_RowDataBound" OnRowCommand="gvContentGroups_RowCommand">
    <Columns>
        <asp:BoundField DataField="Name" HeaderText="Group" />
        <asp:BoundField DataField="Title" HeaderText="Title" />
        <asp:TemplateField HeaderText="Content type"><ItemTemplate><asp:Label ID="lblContentType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="MinContent" HeaderText="Least" />
        <asp:BoundField DataField="MaxContent" HeaderText="Most" />
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lbtnEdit" runat="server" CommandName="EditContentGroup" CausesValidation="false" Text="Edit" />
                <asp:LinkButton ID="lbtnDelete" runat="server" CommandName="DeleteContentGroup" CausesValidation="false" Text="Delete" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
