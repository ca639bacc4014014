// EvlaRix: the form fields (Platform/Field.aspx). Add() opens #fieldEditor for a new field of the page's form, of a type and, when
// one is chosen, a predefined field of that type (GetPredefinedFieldsHtml); Edit(fieldId) opens it for a field loaded through
// FormService (GetField). Save sends the field to SaveField, which answers its id, or a refusal after '-' or '*' (a name or
// abbreviation already defined). A saved list field (select, check or radio list) of its own goes on to #fieldOptions, where its
// options are added (SaveFieldOption) and deleted (DeleteFieldOption) with their preview (GetFieldOptionsHtml); the list is then
// reloaded by the hidden button. The page's startup script sets SiteId, ContentTypeId, ContentId, SelectedLeadTypeId,
// FieldContentType and WebServiceUrl.
VP.Forms = VP.Forms || {};
VP.Forms.Field = {
    ListTypes: [22, 25, 26],

    call: function (method, data, done) {
        $.ajax({ type: 'POST', url: VP.Forms.Field.WebServiceUrl + '/' + method, contentType: 'application/json; charset=utf-8', dataType: 'json',
            data: JSON.stringify(data), success: function (result) { done(result.d); } });
    },

    reload: function () {
        $('input[id$=btnHidden]').click();
    },

    Add: function () {
        var page = VP.Forms.Field;
        page.open({ Id: 0, SiteId: parseInt(page.SiteId, 10), FieldContentType: parseInt(page.FieldContentType, 10), ContentType: page.ContentTypeId,
            ContentId: page.ContentId, ActionId: page.SelectedLeadTypeId ? parseInt(page.SelectedLeadTypeId, 10) : null, PredefinedFieldId: null,
            FieldText: '', FieldTextAbbreviation: '', FieldDescription: '', Enabled: true });
        $('#fieldType').change();
        return false;
    },

    Edit: function (fieldId) {
        VP.Forms.Field.call('GetField', { fieldId: parseInt(fieldId, 10) }, VP.Forms.Field.open);
        return false;
    },

    open: function (field) {
        $('#fieldText').val(field.FieldText);
        $('#fieldTextAbbreviation').val(field.FieldTextAbbreviation);
        $('#fieldDescription').val(field.FieldDescription);
        $('#fieldEnabled').prop('checked', field.Enabled);
        $('.fieldAddOnly').toggle(field.Id === 0);
        $('#fieldMessage').text('');
        $('#fieldOptions').hide();
        $('#fieldCancel').unbind('click').click(function () { $('#fieldEditor').hide(); });
        $('#fieldSave').unbind('click').click(function () {
            field.FieldText = $('#fieldText').val();
            field.FieldTextAbbreviation = $('#fieldTextAbbreviation').val();
            field.FieldDescription = $('#fieldDescription').val();
            field.Enabled = $('#fieldEnabled').is(':checked');
            if (field.Id === 0) {
                field.FieldType = parseInt($('#fieldType').val(), 10);
                field.PredefinedFieldId = parseInt($('#ddlPreDefined').val(), 10) || null;
            }
            if ($.trim(field.FieldText) === '') {
                $('#fieldMessage').text('Enter the field text.');
                return;
            }
            VP.Forms.Field.call('SaveField', { field: field }, function (result) {
                if (/^[-*]/.test(result)) {
                    $('#fieldMessage').text(result.substring(1));
                } else if ($.inArray(field.FieldType, VP.Forms.Field.ListTypes) >= 0 && !field.PredefinedFieldId) {
                    $('#fieldEditor').hide();
                    VP.Forms.Field.Options(parseInt(result, 10), field.FieldText);
                } else {
                    VP.Forms.Field.reload();
                }
            });
        });
        $('#fieldEditor').show();
    },

    Options: function (fieldId, fieldText) {
        var page = VP.Forms.Field;
        $('#fieldOptionsOf').text(fieldText);
        page.call('GetFieldOptions', { fieldId: fieldId }, function (options) {
            var list = $('#fieldOptionList').empty();
            $.each(options, function (i, option) {
                $('<li></li>').text(option.FieldOptionValue + ' ').append($('<a href="#">Delete</a>').click(function () {
                    page.call('DeleteFieldOption', { optionId: option.Id }, function (deleted) {
                        page.Options(fieldId, fieldText);
                        $('#fieldMessage').text(deleted ? '' : 'The option is in use and can not be deleted.');
                    });
                    return false;
                })).appendTo(list);
            });
        });
        page.call('GetFieldOptionsHtml', { fieldId: fieldId }, function (html) { $('#fieldOptionsPreview').html(html); });
        $('#fieldOptionAdd').unbind('click').click(function () {
            var value = $.trim($('#fieldOptionValue').val());
            if (value === '') {
                $('#fieldMessage').text('Enter the option.');
                return;
            }
            page.call('SaveFieldOption', { option: { Id: 0, FieldId: fieldId, FieldOptionValue: value, Enabled: true } }, function () {
                $('#fieldOptionValue').val('');
                $('#fieldMessage').text('');
                page.Options(fieldId, fieldText);
            });
        });
        $('#fieldOptionsDone').unbind('click').click(page.reload);
        $('#fieldOptions').show();
    }
};

$(function () {
    $('#fieldAdd').click(VP.Forms.Field.Add);
    $('#fieldType').change(function () {
        VP.Forms.Field.call('GetPredefinedFieldsHtml', { fieldType: parseInt($(this).val(), 10) }, function (html) { $('#fieldPredefined').html(html); });
    });
    $('#fieldPredefined').on('change', 'select', function () {
        if (parseInt($(this).val(), 10) > 0) {
            $('#fieldText').val($(this).find('option:selected').text());
        }
    });
});
