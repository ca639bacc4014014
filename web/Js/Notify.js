// EvlaRix: the message that NotifyHelper keeps for the next page, shown above the page's content.
// VP.Notify.show(message, type): type is "ok", "error", "warning" or "info"; the message is text.
VP.Notify = {
    show: function (message, type) {
        $(function () {
            $('#notifyMessage').remove();
            var box = $('<div id="notifyMessage"></div>').addClass('notify notify-' + (type || 'info'));
            $('<span class="notifyText"></span>').text(message).appendTo(box);
            $('<a href="#" class="notifyClose" title="Close">&times;</a>').click(function (e) {
                e.preventDefault();
                box.remove();
            }).appendTo(box);
            var contentPane = $('[id$=contentPane]');
            if (contentPane.length > 0) {
                contentPane.first().prepend(box);
            } else {
                $('form').first().prepend(box);
            }
        });
    }
};
