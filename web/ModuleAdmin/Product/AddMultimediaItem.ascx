<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.AddMultimediaItem" %>
<table class="form">
    <tr><td>Type</td><td><asp:DropDownList ID="ddlMultimediaType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMultimediaType_SelectedIndexChanged" /></td></tr>
    <tr><td><asp:Literal ID="ltlMediaItem" runat="server" Text="Image Name" /></td><td><asp:TextBox ID="txtName" runat="server" />
        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="txtName" ErrorMessage="Please enter the name." Display="Dynamic" ValidationGroup="multimedia" /></td></tr>
    <tr><td>Title</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
    <tr><td>Thumbnail Link</td><td><asp:TextBox ID="txtThumbnailLink" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtThumbnailLink" ErrorMessage="Please enter the thumbnail link of the video." Display="Dynamic" Enabled="false" ValidationGroup="multimedia" /></td></tr>
    <tr><td>Link Type</td><td><asp:DropDownList ID="ddlLinkType" runat="server" /></td></tr>
    <tr><td>Target Link</td><td><asp:TextBox ID="txtTargetLink" runat="server" /></td></tr>
    <tr><td>Sort Order</td><td><asp:TextBox ID="txtSortOrder" runat="server" />
        <asp:RequiredFieldValidator ID="rfvSortOrder" runat="server" ControlToValidate="txtSortOrder" ErrorMessage="Please enter the sort order." Display="Dynamic" ValidationGroup="multimedia" />
        <asp:CompareValidator ID="cvSortOrder" runat="server" ControlToValidate="txtSortOrder" Operator="DataTypeCheck" Type="Integer" ErrorMessage="Enter a whole number." Display="Dynamic" ValidationGroup="multimedia" /></td></tr>
</table>
<asp:Button ID="btnSave" runat="server" Text="Save Item" OnClick="btnSave_Click" ValidationGroup="multimedia" />
<asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" CausesValidation="false" />
<asp:HiddenField ID="hdnEnabledUpDown" runat="server" Value="true" />
<asp:GridView ID="gvMultimediaItems" runat="server" AutoGenerateColumns="false" CssClass="grid" EmptyDataText="No multimedia items."
    OnRowDataBound="gvMultimediaItems_RowDataBound" OnRowCommand="gvMultimediaItems_RowCommand">
    <Columns>
        <asp:TemplateField HeaderText="Id"><ItemTemplate><asp:Literal ID="ltlId" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Type"><ItemTemplate><asp:Literal ID="ltltype" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField DataField="MediaItemName" HeaderText="Name" />
        <asp:BoundField DataField="Title" HeaderText="Title" />
        <asp:TemplateField HeaderText="Link Type"><ItemTemplate><asp:Literal ID="ltlLinkType" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField HeaderText="Sort Order"><ItemTemplate><asp:Literal ID="ltlSortOrder" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:TemplateField>
            <ItemTemplate>
                <asp:LinkButton ID="lbtnEdit" runat="server" Text="Edit" CommandName="ItemEdit" CausesValidation="false" />
                <asp:LinkButton ID="lbtnDelete" runat="server" Text="Delete" CommandName="ItemDelete" CausesValidation="false" />
            </ItemTemplate>
        </asp:TemplateField>
    </Columns>
</asp:GridView>
<%-- The items' order: Up and Down swap an item's sort order with the one of the row above or below it
     (AjaxService.UpdateMultimediaItemSort), then the list is read again; not while an item is edited (hdnEnabledUpDown). --%>
<script type="text/javascript">
    $(function () {
        var rows = $('tr[class^=row_]');
        function itemId(row) { return parseInt(row.className.substring(4), 10); }
        rows.each(function (i) {
            var row = this, cell = $(row).children('td').last();
            $.each([['Up', rows[i - 1]], ['Down', rows[i + 1]]], function (j, move) {
                if (move[1] && $('input[id$=hdnEnabledUpDown]').val() === 'true') {
                    cell.append(' ', $('<a href="#"></a>').text(move[0]).click(function (e) {
                        e.preventDefault();
                        VP.CallAjaxService('UpdateMultimediaItemSort', { currentItemId: itemId(row), swapItemId: itemId(move[1]) },
                            function () { window.location.replace(window.location.href); });
                    }));
                }
            });
        });
    });
</script>
