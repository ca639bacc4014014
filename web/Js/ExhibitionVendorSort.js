// EvlaRix: the vendor sort dialog (ModuleAdmin/Exhibition/ExhibitionVendorSort.ascx). The vendors of the category are dragged
// into their order (jQuery UI sortable); the hidden field hdnVendorSortOrder keeps the ids of their category places in that
// order, separated by |, which the dialog saves.
$(function () {
    var rows = $('.exhibitionVendorSort ul.exibition_sort_rows'), order = $('input[id$=hdnVendorSortOrder]');

    function keep() {
        order.val($.map(rows.find('li input[type=hidden]'), function (input) { return input.value; }).join('|'));
    }

    if (rows.sortable) {
        rows.sortable({ update: keep });
    }
    keep();
});
