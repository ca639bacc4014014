// EvlaRix: the rating control of the review editor (ModuleAdmin/Reviews/AddEditReview.aspx): $(div).vprating({ ratingValueHolder:
// the id of the hidden field that keeps the value }) shows five stars; a click sets the value (1 to 5).
(function ($) {
    $.fn.vprating = function (options) {
        return this.each(function () {
            var holder = $('#' + options.ratingValueHolder);
            var box = $(this).empty();
            var show = function () {
                var value = parseInt(holder.val(), 10) || 0;
                box.find('a').each(function (i) { $(this).text(i < value ? '\u2605' : '\u2606'); });
            };
            for (var i = 1; i <= 5; i++) {
                $('<a href="#" class="ratingStar"></a>').data('value', i).appendTo(box).click(function () {
                    holder.val($(this).data('value'));
                    show();
                    return false;
                });
            }
            show();
        });
    };
})(jQuery);
