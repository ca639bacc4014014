// EvlaRix: when a button's client-side validation fails, bring the page's validation summary (or the
// first message of a failed validator) into view, so that a long form shows why it was not sent.
$(function () {
    $(document).on('click', 'input[type=submit], input[type=image], button', function () {
        window.setTimeout(function () {
            if (typeof (Page_IsValid) === 'undefined' || Page_IsValid) {
                return;
            }
            var target = $('div[id$=ValidationSummary]:visible, .validationSummary:visible').first();
            if (target.length === 0 && typeof (Page_Validators) !== 'undefined') {
                for (var i = 0; i < Page_Validators.length; i++) {
                    if (!Page_Validators[i].isvalid) {
                        target = $(Page_Validators[i]);
                        break;
                    }
                }
            }
            if (target.length > 0 && target.offset()) {
                $('html, body').scrollTop(Math.max(target.offset().top - 40, 0));
            }
        }, 0);
    });
});
