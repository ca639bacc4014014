// EvlaRix: the form designers (Platform/Designer.aspx: a lead form; Application/LeadFormDesigner.aspx: the application's lead form;
// Platform/Site/RegistrationForm.aspx: the site's or the application's registration form; ModuleAdmin/Article/ReviewFormDesigner.aspx:
// a review type's form), through FormService
// (webServiceUrl, set by the page's startup script with the page's other variables). The form's parts are listed in #formDesigner
// in their order (a page's or panel's parts under it); a field of the list that GetFieldsHtmlByFieldContentType gives is added at
// the end with its control (GetField), a part moves up or down among its siblings or goes, a field may be made required. Save checks the form's required
// fields (IsValidForm; a review form: ValidateReviewFormData), saves it and goes back to redirectUrl.
VP.FormDesigner = (function () {
    var FieldType = 'VerticalPlatform.UI.Forms.Core.Field', form, designer, parts, message;

    function call(method, data, done) {
        $.ajax({ type: 'POST', url: webServiceUrl + '/' + method, contentType: 'application/json; charset=utf-8', dataType: 'json',
            data: JSON.stringify(data), success: function (result) { done(result.d); },
            error: function (request) { message.text('The form could not be saved or read (' + request.status + ').'); } });
    }

    function kind() {
        if (typeof (leadTypeId) !== 'undefined') {
            return 'lead';
        }
        if (typeof (applicationForm) !== 'undefined') {
            return 'registration';
        }
        return typeof (isForLoggedInUser) !== 'undefined' ? 'applicationLead' : 'review';
    }

    function render(elements) {
        var list = $('<ol></ol>');
        $.each(elements || [], function (i, part) {
            var item = $('<li></li>').data('part', part), isField = part.__type === FieldType;
            item.append($('<span></span>').text(isField ? part.FieldText + ' [' + part.Id + ']' : part.__type.replace(/.*\./, '')));
            if (isField) {
                item.append(' ', $('<label></label>').append($('<input type="checkbox" class="required" />').attr('checked', part.IsRequired), ' required'));
            }
            item.append(' ', $('<a href="#" class="up">Up</a>'), ' ', $('<a href="#" class="down">Down</a>'), ' ', $('<a href="#" class="remove">Remove</a>'));
            if (part.Children) {
                item.append(render(part.Children));
            }
            list.append(item);
        });
        return list;
    }

    // the parts of a list as the form keeps them, and the ids of its fields
    function collect(list, fieldIds) {
        return list.children('li').map(function () {
            var part = $.extend({}, $(this).data('part'));
            if (part.__type === FieldType) {
                part.IsRequired = $(this).children('label').find('input.required').is(':checked');
                fieldIds.push(part.Id);
            }
            if (part.Children) {
                part.Children = collect($(this).children('ol'), fieldIds);
            }
            return part;
        }).get();
    }

    function show(loaded) {
        form = loaded || { Children: [] };
        parts.empty().append(render(form.Children));
    }

    function load() {
        var type = kind(), created = function () { call('CreateForm', {}, show); }, found = function (loaded) {
            if (loaded) {
                show(loaded);
            } else {
                created();
            }
        };
        if (type === 'lead') {
            if (formId > 0) {
                call('GetForm', { formId: formId }, show);
            } else {
                created();
            }
        } else if (type === 'applicationLead') {
            call('GetApplicationLeadForm', { isForLoggedInUser: isForLoggedInUser }, found);
        } else if (type === 'registration') {
            call(applicationForm ? 'GetApplicationRegistrationForm' : 'GetRegistrationForm', applicationForm ? {} : { siteId: siteId }, found);
        } else if (VP.FormDesigner.formId > 0) {
            call('RetrieveFormData', { formId: VP.FormDesigner.formId }, function (data) { show(data.UIForm); });
        } else {
            created();
        }
    }

    function saved() {
        window.location.href = redirectUrl;
    }

    function save() {
        var fieldIds = [], type = kind();
        form.Children = collect(parts.children('ol'), fieldIds);
        if (type === 'review') {
            call('ValidateReviewFormData', { fieldIds: fieldIds, reviewForm: form }, function (missing) {
                if (missing) {
                    message.text('Add the ' + missing);
                    return;
                }
                call('SaveFormData', { formData: { FormId: VP.FormDesigner.formId, UIForm: form, SiteId: VP.SiteId, ContentTypeId: VP.FormDesigner.contentTypeId,
                    ContentId: VP.FormDesigner.contentId, Name: $('[id$=headerLabel]').text() } }, saved);
            });
            return;
        }
        var isLead = type === 'lead' || type === 'applicationLead';
        call('IsValidForm', { fieldIds: $.map(fieldIds, String), formType: isLead ? 1 : 2, isForLoggedInUser: isLead && isForLoggedInUser },
            function (missing) {
                if (missing) {
                    message.text('The form needs these fields: ' + missing + '.');
                } else if (type === 'lead') {
                    call('SaveForm', { siteId: siteId, contentTypeId: contentTypeId, contentId: contentId, leadTypeId: leadTypeId, formId: formId, form: form,
                        thankMsg: $('[id$=txtThanksMsg]').val(), emailBody: $('[id$=txtBody]').val(), emailSubject: $('[id$=txtSubject]').val(),
                        enable: $('[id$=chkEnabled]').is(':checked'), isForLoggedInUser: isForLoggedInUser, title: $('[id$=txtTitle]').val() }, saved);
                } else if (type === 'applicationLead') {
                    call('SaveApplicationLeadForm', { form: form, isForLoggedInUser: isForLoggedInUser, thankYouMessage: $('[id$=txtThanksMsg]').val(),
                        emailSubject: $('[id$=txtSubject]').val(), emailBody: $('[id$=txtBody]').val() }, saved);
                } else if (applicationForm) {
                    call('SaveApplicationRegistrationForm', { form: form }, saved);
                } else {
                    call('SaveRegistrationForm', { siteId: siteId, form: form }, saved);
                }
            });
    }

    $(function () {
        designer = $('#formDesigner');
        parts = designer.find('.formParts');
        message = designer.find('.formMessage');
        var fields = designer.find('.fields');
        call('GetFieldsHtmlByFieldContentType', { siteId: typeof (siteId) !== 'undefined' ? siteId : VP.SiteId,
            fieldContentTypeId: typeof (fieldContentTypeId) !== 'undefined' ? fieldContentTypeId : VP.FormDesigner.fieldContentTypeId, fieldTypeId: 0 },
            function (html) { fields.html(html); });
        designer.find('.addField').click(function () {
            var option = fields.find('select option:selected'), id = parseInt(option.val(), 10);
            if (id > 0) {
                call('GetField', { fieldId: id }, function (field) {
                    form.Children = collect(parts.children('ol'), []);
                    form.Children.push({ __type: FieldType, Id: id, FieldText: field.FieldText, FieldType: field.FieldType, IsRequired: false });
                    show(form);
                });
            }
        });
        parts.on('click', 'a.up, a.down, a.remove', function (e) {
            var item = $(this).closest('li');
            e.preventDefault();
            if ($(this).hasClass('up')) {
                item.insertBefore(item.prev('li'));
            } else if ($(this).hasClass('down')) {
                item.insertAfter(item.next('li'));
            } else {
                item.remove();
            }
        });
        designer.find('.saveForm').click(save);
        load();
    });

    return {};
}());
