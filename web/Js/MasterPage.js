// EvlaRix: the master page (MasterPage.master). Uses the client variables of its startup script:
// VP.SiteId (no site chosen: undefined), VP.RedirectUrl, VP.IsUserPasswordExpired and VP.UserId.
$(function () {
    var root = VP.ApplicationRoot || '/';

    // The change-site link hands on the page to come back to (a page that needs a site sends the user
    // here with ?redirectUrl=...); with no site chosen, the site dialog opens by itself for it.
    $('a.aDialog[href*="pconid=181"]').each(function () {
        if (VP.RedirectUrl) {
            this.href = VP.AddQueryParameter(this.href, 'redirectUrl', VP.RedirectUrl);
        }
    });
    if (VP.IsUserPasswordExpired) {
        // 89 = PopupControl.ChangePassword
        VP.PopupDialog.open(root + 'DialogHost.aspx?pconid=89&uid=' + encodeURIComponent(VP.UserId));
    } else if (typeof (VP.SiteId) === 'undefined' && VP.RedirectUrl) {
        // 181 = PopupControl.SelectSite
        VP.PopupDialog.open(VP.AddQueryParameter(root + 'DialogHost.aspx?pconid=181', 'redirectUrl', VP.RedirectUrl));
    }

    // An application message's close button (id "userId_messageId"): hide it for good.
    $('[id$=divApplicationMessage]').on('click', 'button.close_message', function () {
        var ids = this.id.split('_');
        $(this).closest('.firstMessages, .moreMessages, .alert').remove();
        if (VP.AjaxWebServiceUrl && ids.length === 2) {
            $.ajax({
                type: 'POST',
                url: VP.AjaxWebServiceUrl + '/ApplicationMessageView',
                contentType: 'application/json; charset=utf-8',
                dataType: 'json',
                data: JSON.stringify({ userId: parseInt(ids[0], 10), messageId: parseInt(ids[1], 10) })
            });
        }
    });
});
