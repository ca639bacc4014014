<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.ProductTemplateCreation" MasterPageFile="~/MasterPage.master" Title="Product Template Creation" AutoEventWireup="true" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Product Template Creation" /></h1>
    <p>Download a blank product template, or upload one to check its rows and have it back with its optional columns; then fill it
        and <a href="UploadProductTemplate.aspx">upload it</a>.</p>
    <p><asp:Label ID="lblmandatoryFields" runat="server" /></p>
    <table class="form">
        <tr>
            <td>Product template</td>
            <td>
                <asp:FileUpload ID="fuLoadPreExcel" runat="server" />
                <asp:Button ID="btnUploadFile" runat="server" Text="Upload" OnClick="btnUploadFile_Click" />
                <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
            </td>
        </tr>
        <tr>
            <td><asp:Literal ID="ltlCategory" runat="server" Text="Category Id" /></td>
            <td><asp:TextBox ID="txtCategoryId" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Literal ID="ltlSpecificationName" runat="server" Text="Specification Type" /></td>
            <td><asp:TextBox ID="txtSpecificationType" runat="server" /></td>
        </tr>
        <tr>
            <td>Optional columns</td>
            <td>
                <%-- Each list shows the optional columns of its hidden field ("id,column,disabled" separated by '|'), selected, and
                     beside them the site's search groups, prices and actions (AjaxService.GetProductUploadMetaDataInformation); a
                     category id typed above selects the category's specifications, search groups and actions
                     (GetProductUploadMetaDataInformationForCategory). The columns left selected are written back before the form is
                     sent (the lists themselves are not sent), and the download adds them to the template. --%>
                Specifications <select id="lstSpecifications" multiple="multiple" data-field="hdfSpecifications"></select>
                Search Groups <select id="lstSearchGroups" multiple="multiple" data-field="hdfSearchGroups"></select>
                Actions <select id="lstActions" multiple="multiple" data-field="hdfActions"></select>
                Prices <select id="lstCurrency" multiple="multiple" data-field="hdfCurrency"></select>
                <asp:HiddenField ID="hdfSpecifications" runat="server" />
                <asp:HiddenField ID="hdfSearchGroups" runat="server" />
                <asp:HiddenField ID="hdfActions" runat="server" />
                <asp:HiddenField ID="hdfCurrency" runat="server" />
            </td>
        </tr>
    </table>
    <asp:Button ID="btnDownloadFile" runat="server" Text="Download Template" OnClick="btnDownloadFile_Click" />
    <script type="text/javascript">
        $(function () {
            var lists = document.querySelectorAll('select[data-field]');
            var listOfPrefix = { Spec: 'lstSpecifications', SG: 'lstSearchGroups', 'Action-Product': 'lstActions', Price: 'lstCurrency' };
            function field(list) { return document.querySelector('input[id$="' + list.getAttribute('data-field') + '"]'); }
            function add(list, entry, selected) {
                var parts = entry.split(','), option = Array.prototype.filter.call(list.options, function (o) { return o.text === parts[1]; })[0];
                if (!option) {
                    option = new Option(parts[1], entry);
                    option.disabled = parts[2] === 'true';
                    list.add(option);
                }
                option.selected = option.selected || selected;
            }
            function addColumns(columns, selected) {
                columns.forEach(function (column) {
                    add(document.getElementById(listOfPrefix[column.Prefix]), column.Id + ',' + column.Prefix + ':' + column.Name + ',false', selected);
                });
            }
            Array.prototype.forEach.call(lists, function (list) {
                field(list).value.split('|').filter(function (v) { return v; }).forEach(function (entry) { add(list, entry, true); });
            });
            VP.CallAjaxService('GetProductUploadMetaDataInformation', { siteId: VP.SiteId }, function (columns) { addColumns(columns, false); });
            $('input[id$=txtCategoryId]').change(function () {
                var categoryId = parseInt(this.value, 10);
                if (categoryId > 0) {
                    VP.CallAjaxService('GetProductUploadMetaDataInformationForCategory',
                        { categoryId: categoryId, excludeSearchGroups: false, excludeActions: false, excludeSpecTypes: false },
                        function (columns) { addColumns(columns, true); });
                }
            });
            document.forms[0].addEventListener('submit', function () {
                Array.prototype.forEach.call(lists, function (list) {
                    field(list).value = Array.prototype.filter.call(list.options, function (o) { return o.selected; }).map(function (o) { return o.value; }).join('|');
                });
            });
        });
    </script>
</asp:Content>
