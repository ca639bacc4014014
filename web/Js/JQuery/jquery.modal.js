// EvlaRix: a plain modal box for jQuery. $.modal.open(content, options) shows content (an element,
// jQuery object or HTML) in a box over a shaded page; $.modal.close() takes it away (Esc does too).
// options.onClose is called after the box is closed (by its close link, Esc or $.modal.close()).
(function ($) {
    var overlay = null;
    var box = null;
    var onClose = null;

    $.modal = {
        open: function (content, options) {
            $.modal.close();
            options = options || {};
            overlay = $('<div class="modalOverlay"></div>').appendTo(document.body);
            box = $('<div class="modalBox"></div>').append(content).appendTo(document.body);
            $('<a href="#" class="modalClose" title="Close">&times;</a>').click(function (e) {
                e.preventDefault();
                $.modal.close();
            }).prependTo(box);
            onClose = options.onClose || null;
            $(document).bind('keyup.modal', function (e) {
                if (e.keyCode === 27) {
                    $.modal.close();
                }
            });
            return box;
        },

        close: function () {
            if (box === null) {
                return;
            }
            $(document).unbind('keyup.modal');
            box.remove();
            overlay.remove();
            box = null;
            overlay = null;
            var callback = onClose;
            onClose = null;
            if (callback) {
                callback();
            }
        },

        isOpen: function () {
            return box !== null;
        }
    };
})(jQuery);
