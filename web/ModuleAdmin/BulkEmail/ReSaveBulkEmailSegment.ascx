<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.ReSaveBulkEmailSegment" %>
<table class="form">
    <tr><th>New segment</th><td><asp:TextBox ID="segmentName" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="segmentNameRequiredFieldValidator" runat="server" ControlToValidate="segmentName" ErrorMessage="Enter the name." Display="Dynamic" />
        <asp:RegularExpressionValidator ID="segmentNameRegularExpressionValidator" runat="server" ControlToValidate="segmentName" ValidationExpression="^.{1,200}$" ErrorMessage="200 characters at most." Display="Dynamic" /></td></tr>
    <tr><th>Its type</th><td><asp:DropDownList ID="newSegmentTypeDropDownList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="newSegmentTypeDropDownList_SelectedIndexChanged" />
        <asp:CheckBox ID="cappedApplicableCheckBox" runat="server" Text="Capped" /></td></tr>
    <tr><th>Segments of</th><td><asp:DropDownList ID="sitesDropDownList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="sitesDropDownList_SelectedIndexChanged" />
        <asp:DropDownList ID="segmentTypeDropDownList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="segmentTypeDropDownList_SelectedIndexChanged" />
        <asp:DropDownList ID="segmentStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="segmentStatus_SelectedIndexChanged" /></td></tr>
    <tr><th>Segment</th><td><asp:DropDownList ID="segmentDropDownList" runat="server" />
        <asp:RequiredFieldValidator ID="segmentRequiredFieldValidator" runat="server" ControlToValidate="segmentDropDownList" ValidationGroup="add" ErrorMessage="Choose a segment." Display="Dynamic" />
        <asp:Button ID="addSegmentButton" runat="server" Text="Add" ValidationGroup="add" OnClick="addSegmentButton_Click" /></td></tr>
</table>
<asp:GridView ID="segmentsGridView" runat="server" AutoGenerateColumns="false" EmptyDataText="No segments." OnRowDataBound="segmentsGridView_RowDataBound" OnRowCommand="segmentsGridView_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Segment"><ItemTemplate><asp:Literal ID="nameLiteral" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Site"><ItemTemplate><asp:Literal ID="siteLiteral" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Literal ID="typeLiteral" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField><ItemTemplate><asp:LinkButton ID="deleteLinkButton" runat="server" CommandName="deleteSegment" CausesValidation="false" Text="Remove" /></ItemTemplate></asp:TemplateField>
    </Columns>
</asp:GridView>
