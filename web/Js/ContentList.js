// EvlaRix: the content list control (Controls/ContentList.ascx). Its text box shows a content item as "Name [id]"; the id
// typed there (in the brackets, or alone) goes to the control's hidden field, which the server reads. As one types, the items
// of the control's content type (a category: of its product type) are suggested by AjaxService (jQuery UI's autocomplete).
var VP = window.VP || {};
VP.Controls = VP.Controls || {};

VP.Controls.ContentList = function () {
    this.contentTypeId = 0;
    this.contentListDivId = '';
    this.categoryProductType = 0;
};

VP.Controls.ContentList.prototype.Init = function () {
    var list = $('#' + this.contentListDivId), hidden = list.find('input[type=hidden]'), value = list.find('input.contentValue'), self = this;
    value.on('change', function () {
        var match = /\[(\d+)\]\s*$/.exec(this.value) || /^\s*(\d+)\s*$/.exec(this.value);
        hidden.val(match ? match[1] : '');
    });
    if (!VP.AjaxWebServiceUrl || !value.autocomplete) {
        return;
    }
    value.autocomplete({
        minLength: 1,
        source: function (request, response) {
            var data = { siteId: VP.SiteId, contentType: String(self.contentTypeId), searchText: encodeURIComponent(request.term), enabled: null, vendorId: null },
                method = 'GetContentAutoCompleteResults';
            if (self.contentTypeId === 5) {
                method = 'GetCategoryAutoCompleteResultsWithProductType';
                data.categoryType = '';
                data.productType = self.categoryProductType > 0 ? String(self.categoryProductType) : '';
            }
            $.ajax({ type: 'POST', url: VP.AjaxWebServiceUrl + '/' + method, contentType: 'application/json; charset=utf-8', dataType: 'json',
                data: JSON.stringify(data), success: function (result) {
                    response($.map(result.d || [], function (item) {
                        var name = $('<div></div>').html(item.Name).text();
                        return { label: name + ' [' + item.Id + ']', value: name + ' [' + item.Id + ']', id: item.Id };
                    }));
                } });
        },
        select: function (event, ui) {
            hidden.val(ui.item.id);
        }
    });
};
