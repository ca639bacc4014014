// EvlaRix: the subhomes' order on ModuleAdmin/SubHome/SubHomeList.aspx. Up and Down swap a subhome's order with the one of the
// row above or below it (AjaxService.UpdateSubhomeOrderSort); the list is then read again.
$(function () {
    var rows = $('table.grid tr').has('a[href*="shid="]');

    function subHomeId(row) {
        return parseInt(/shid=(\d+)/.exec($(row).find('a[href*="shid="]').attr('href'))[1], 10);
    }

    rows.each(function (i) {
        var row = this, cell = $(row).children('td').first();
        $.each([['Up', rows[i - 1]], ['Down', rows[i + 1]]], function (j, move) {
            if (move[1] && VP.AjaxWebServiceUrl) {
                cell.append(' ', $('<a href="#"></a>').text(move[0]).click(function (e) {
                    e.preventDefault();
                    $.ajax({ type: 'POST', url: VP.AjaxWebServiceUrl + '/UpdateSubhomeOrderSort', contentType: 'application/json; charset=utf-8',
                        dataType: 'json', data: JSON.stringify({ currentSubhomeId: subHomeId(row), swapSubhomeId: subHomeId(move[1]) }),
                        success: function () { window.location.reload(); } });
                }));
            }
        });
    });
});
