// EvlaRix: the review type list (ModuleAdmin/Reviews/ReviewTypeList.aspx). View opens a review type's e-mail template
// (ReviewEmailTemplateView.aspx) in a window of its own: VP.ReviewList.View('rtid', id, 'rtet', emailType).
var VP = window.VP || {};
VP.ReviewList = VP.ReviewList || {};

VP.ReviewList.View = function (typeName, typeId, emailName, emailType) {
    var url = 'ReviewEmailTemplateView.aspx?' + encodeURIComponent(typeName) + '=' + encodeURIComponent(typeId) + '&' +
        encodeURIComponent(emailName) + '=' + encodeURIComponent(emailType);
    window.open(url, 'ReviewEmailTemplate', 'width=800,height=600,scrollbars=yes,resizable=yes');
};
