// EvlaRix: the content list control (Controls/ContentList.ascx). Its text box shows a content item as "Name [id]"; the id
// typed there (in the brackets, or alone) goes to the control's hidden field, which the server reads. Suggestions of
// items as one types come from AjaxService, which is not joined yet: until then the id is typed.
var VP = window.VP || {};
VP.Controls = VP.Controls || {};

VP.Controls.ContentList = function () {
    this.contentTypeId = 0;
    this.contentListDivId = '';
    this.categoryProductType = 0;
};

VP.Controls.ContentList.prototype.Init = function () {
    var list = $('#' + this.contentListDivId);
    var hidden = list.find('input[type=hidden]');
    list.find('input.contentValue').on('change', function () {
        var match = /\[(\d+)\]\s*$/.exec(this.value) || /^\s*(\d+)\s*$/.exec(this.value);
        hidden.val(match ? match[1] : '');
    });
};
