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
