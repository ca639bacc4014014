// EvlaRix: the VP namespace of the admin's scripts. MasterPage sets its client variables
// (VP.ApplicationRoot, VP.SiteId, VP.AjaxWebServiceUrl, VP.RedirectUrl ...) in a startup script.
// Loaded before jQuery: nothing here uses it.
var VP = window.VP || {};

VP.ApplicationRoot = VP.ApplicationRoot || '/';

// Adds name=value to the query string of a URL (a value already there is kept).
VP.AddQueryParameter = function (url, name, value) {
    var hash = '';
    var hashIndex = url.indexOf('#');
    if (hashIndex >= 0) {
        hash = url.substring(hashIndex);
        url = url.substring(0, hashIndex);
    }
    if (new RegExp('[?&]' + name + '=').test(url)) {
        return url + hash;
    }
    return url + (url.indexOf('?') >= 0 ? '&' : '?') + encodeURIComponent(name) + '=' + encodeURIComponent(value) + hash;
};

// Calls the method of AjaxService (VP.AjaxWebServiceUrl) with the data as JSON, and hands success the method's result.
VP.CallAjaxService = function (method, data, success) {
    if (!VP.AjaxWebServiceUrl) {
        return;
    }
    $.ajax({
        type: 'POST',
        url: VP.AjaxWebServiceUrl + '/' + method,
        contentType: 'application/json; charset=utf-8',
        dataType: 'json',
        data: JSON.stringify(data),
        success: function (result) {
            if (success) {
                success(result && result.hasOwnProperty('d') ? result.d : result);
            }
        }
    });
};
