// EvlaRix: e-mail templates (ModuleAdmin/BulkEmail/EmailTemplateList.aspx). View opens the template as it is laid out
// (EmailTemplateView.aspx, the template's id under the query key given) in a window of its own.
var VP = window.VP || {};

VP.EmailTemplate = {
    View: function (id, key) {
        window.open(VP.ApplicationRoot + 'ModuleAdmin/BulkEmail/EmailTemplateView.aspx?' + key + '=' + encodeURIComponent(id), 'EmailTemplateView');
    }
};
