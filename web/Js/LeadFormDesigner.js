// EvlaRix: the application's lead form (Application/LeadFormDesigner.aspx) through FormService (webServiceUrl, isForLoggedInUser
// and redirectUrl are set by the page): GetApplicationLeadForm lists the form's elements, Save hands the form with the page's
// thank-you message, e-mail subject and body to SaveApplicationLeadForm, then goes to redirectUrl.
$(function () {
    var form = null;

    function call(method, data, success) {
        $.ajax({
            type: 'POST',
            url: webServiceUrl + '/' + method,
            contentType: 'application/json; charset=utf-8',
            dataType: 'json',
            data: JSON.stringify(data),
            success: function (result) {
                if (success) {
                    success(result && result.hasOwnProperty('d') ? result.d : result);
                }
            }
        });
    }

    function list(elements) {
        var ul = $('<ul></ul>');
        $.each(elements || [], function (i, element) {
            var item = $('<li></li>').text(element.FieldTitle || element.FieldText || element.__type || '');
            if (element.Children) {
                item.append(list(element.Children));
            }
            ul.append(item);
        });
        return ul;
    }

    call('GetApplicationLeadForm', { isForLoggedInUser: isForLoggedInUser }, function (result) {
        form = result;
        $('#leadFormElements').empty().append(form ? list(form.Children) : $('<p>The form has no elements yet.</p>'));
    });

    $('#saveLeadForm').click(function () {
        call('SaveApplicationLeadForm', {
            form: form || { Children: [] },
            isForLoggedInUser: isForLoggedInUser,
            thankYouMessage: $('textarea[id$=txtThanksMsg]').val(),
            emailSubject: $('input[id$=txtSubject]').val(),
            emailBody: $('textarea[id$=txtBody]').val()
        }, function () {
            window.location.href = redirectUrl;
        });
    });
});
