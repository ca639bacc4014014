// EvlaRix: the contents of an e-mail template's panes for a campaign or a campaign type
// (ModuleAdmin/BulkEmail/CampaignContentEditor.aspx), through BulkEmailWebService: the chosen pane's content is loaded
// (GetTemplatePaneContent) and saved (SaveCampaignPaneContent); a campaign type's content group is put in as [[group name]],
// where a campaign's contents of that group go. The page's startup script sets contentId, contentTypeId, campaignTypeId,
// emailTemplateId and editable.
$(function () {
    var url = (VP.ApplicationRoot || '/') + 'Services/BulkEmailWebService.asmx/', pane = $('[id$=ddlPane]'), text = $('#paneContent'), current = null;

    function call(method, data, done) {
        $.ajax({ type: 'POST', url: url + method, contentType: 'application/json; charset=utf-8', dataType: 'json', data: JSON.stringify(data),
            success: function (result) { if (done) { done(result.d); } } });
    }

    function load() {
        if (!pane.val()) {
            return;
        }
        call('GetTemplatePaneContent', { contentTypeId: contentTypeId, contentId: contentId, emailTemplateId: emailTemplateId, pane: pane.val() }, function (content) {
            current = content;
            text.val(content.Content || '');
            $('#paneContentStatus').text('');
        });
    }

    pane.change(load);
    $('#savePaneContent').attr('disabled', !editable).click(function () {
        current.Content = text.val();
        delete current.__type;
        call('SaveCampaignPaneContent', { content: current }, function () {
            $('#paneContentStatus').text('Saved.');
            load();
        });
    });
    $('#insertSnippet').click(function () {
        var snippet = $('[id$=ddlCodeSnippets]').val();
        if (snippet) {
            text.val(text.val() + snippet);
        }
    });
    call('GetCampaignTypeContentGroups', { campaignTypeId: campaignTypeId }, function (groups) {
        var snippets = $('[id$=ddlCodeSnippets]').empty();
        $.each(groups, function (i, g) { snippets.append($('<option></option>').val('[[' + g.GroupName + ']]').text(g.GroupName)); });
    });
    load();
});
