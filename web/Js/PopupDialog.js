// EvlaRix: dialogs. A link of class aDialog (href ~/DialogHost.aspx?pconid=N...) opens its dialog in a
// frame over the page, with inframe=1 added to its query string; the dialog (DialogBase) closes it
// with window.top.VP.PopupDialog.close(). Inside a dialog frame such a link opens in the same frame.
// With JavaScript off the link is a plain link and the dialog a plain page.
VP.PopupDialog = {
    open: function (url) {
        var frameUrl = VP.AddQueryParameter(url, 'inframe', '1');
        if (window.top !== window && window.top.VP && window.top.VP.PopupDialog) {
            window.location.href = frameUrl;
            return;
        }
        var frame = $('<iframe class="dialogFrame" frameborder="0"></iframe>').attr('src', frameUrl);
        $.modal.open(frame);
    },

    close: function () {
        $.modal.close();
    }
};

// Keeps a dialog's scroll position across its post-backs in a hidden field (PopupDialogSmartScroller).
VP.Scroller = function (holderId) {
    var holder = document.getElementById(holderId);
    if (!holder) {
        return;
    }
    var y = parseInt(holder.value, 10);
    if (!isNaN(y) && y > 0) {
        window.scrollTo(0, y);
    }
    $(window).scroll(function () {
        holder.value = $(window).scrollTop();
    });
};

$(function () {
    $(document).on('click', 'a.aDialog', function (e) {
        e.preventDefault();
        VP.PopupDialog.open(this.href);
    });
});
