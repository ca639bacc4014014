// EvlaRix: the form fields (Platform/Field.aspx). Edit(fieldId) loads the field through FormService (GetField), shows it in
// #fieldEditor and saves it (SaveField); the list is then reloaded by the hidden button. The page's startup script sets
// SiteId, ContentTypeId, ContentId, SelectedLeadTypeId, FieldContentType and WebServiceUrl.
VP.Forms = VP.Forms || {};
VP.Forms.Field = {
    call: function (method, data, done) {
        $.ajax({ type: 'POST', url: VP.Forms.Field.WebServiceUrl + '/' + method, contentType: 'application/json; charset=utf-8', dataType: 'json',
            data: JSON.stringify(data), success: function (result) { done(result.d); } });
    },

    Edit: function (fieldId) {
        VP.Forms.Field.call('GetField', { fieldId: parseInt(fieldId, 10) }, function (field) {
            $('#fieldText').val(field.FieldText);
            $('#fieldTextAbbreviation').val(field.FieldTextAbbreviation);
            $('#fieldDescription').val(field.FieldDescription);
            $('#fieldEnabled').attr('checked', field.Enabled);
            $('#fieldCancel').unbind('click').click(function () { $('#fieldEditor').hide(); });
            $('#fieldSave').unbind('click').click(function () {
                field.FieldText = $('#fieldText').val();
                field.FieldTextAbbreviation = $('#fieldTextAbbreviation').val();
                field.FieldDescription = $('#fieldDescription').val();
                field.Enabled = $('#fieldEnabled').is(':checked');
                VP.Forms.Field.call('SaveField', { field: field }, function () { $('input[id$=btnHidden]').click(); });
            });
            $('#fieldEditor').show();
        });
        return false;
    }
};
