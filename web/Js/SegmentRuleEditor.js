// EvlaRix: the rules of a dynamic segment (ModuleAdmin/BulkEmail/SegmentRuleEditor.aspx), through BulkEmailWebService.
// A rule is a region rule (its conditions: in or not in a region) or a user field rule of a kind (Profile, Dynamic) with
// conditions (an operator and a value); a condition added for a field or the regions that already have a rule joins that rule.
// Save sends the segment with its rules (SaveSegment) and shows them again as saved; Preview lists the addresses they select.
$(function () {
    var url = (VP.ApplicationRoot || '/') + 'Services/BulkEmailWebService.asmx/', Location = 1;
    var segmentId = parseInt($('[id$=hdnSegmentId]').val(), 10), segment = null, names = {}, regions = [], fields = [];
    var kind = $('[id$=ddlFieldType]'), operators = $('[id$=ddlOperations]'), subject = $('#ruleSubject'), value = $('#ruleValue');

    function call(method, data, done) {
        $.ajax({ type: 'POST', url: url + method, contentType: 'application/json; charset=utf-8', dataType: 'json', data: JSON.stringify(data),
            success: function (result) { if (done) { done(result.d); } } });
    }

    function operatorName(id) {
        return operators.find('option[value=' + id + ']').text();
    }

    function render() {
        var list = $('<ul></ul>');
        $.each(segment.SegmentFields, function (i, rule) {
            var conditions = $.map(rule.Conditions, function (c) {
                return operatorName(c.OperatorId) + ' ' + (rule.TypeId === Location ? (names['r' + c.Value] || c.Value) : c.Value);
            }).join(' or ');
            var remove = $('<a href="#">Remove</a>').click(function (e) {
                e.preventDefault();
                segment.SegmentFields.splice(i, 1);
                render();
            });
            list.append($('<li></li>').text((rule.TypeId === Location ? 'Region' : (names['f' + rule.FieldId] || 'Field ' + rule.FieldId)) + ': ' + (conditions || 'filled in') + ' ').append(remove));
        });
        $('#segmentRules').empty().append(segment.SegmentFields.length ? list : $('<p>No rules.</p>'));
    }

    function showSubjects() {
        subject.empty();
        value.empty();
        if ($('[id$=rbtnRegion]').is(':checked')) {
            $.each(regions, function (i, r) { subject.append($('<option></option>').val(r.Id).text(r.Name)); });
            return;
        }
        $.each(fields[kind.val()] || [], function (i, f) { subject.append($('<option></option>').val(f.Id).text(f.Name)); });
        showValue();
    }

    function showValue() {
        var field = $.grep(fields[kind.val()] || [], function (f) { return String(f.Id) === subject.val(); })[0];
        var input = $('<input type="text" />');
        if (field && field.Options.length) {
            input = $('<select></select>');
            $.each(field.Options, function (i, o) { input.append($('<option></option>').val(o.Name).text(o.Name)); });
        }
        value.empty().append(input);
    }

    function add() {
        var region = $('[id$=rbtnRegion]').is(':checked');
        var typeId = region ? Location : parseInt(kind.val(), 10), fieldId = region ? 0 : parseInt(subject.val(), 10);
        var condition = { Id: 0, OperatorId: parseInt(operators.val(), 10), Value: region ? subject.val() : value.children().val() };
        if (!condition.Value || (!region && !fieldId)) {
            return;
        }
        var rule = $.grep(segment.SegmentFields, function (r) { return r.TypeId === typeId && r.FieldId === fieldId; })[0];
        if (!rule) {
            rule = { Id: 0, FieldId: fieldId, TypeId: typeId, Conditions: [] };
            segment.SegmentFields.push(rule);
        }
        rule.Conditions.push(condition);
        render();
    }

    function load() {
        call('GetSegment', { segmentId: segmentId }, function (s) {
            segment = s;
            render();
        });
    }

    function loadFields(types, done) {
        if (!types.length) {
            done();
            return;
        }
        var type = types.shift();
        call('GetFields', { segmentFieldTypeId: parseInt(type, 10), siteId: VP.SiteId }, function (information) {
            fields[type] = information.Fields;
            $.each(information.Fields, function (i, f) { names['f' + f.Id] = f.Name; });
            loadFields(types, done);
        });
    }

    $('[id$=rbtnRegion], [id$=rbtnField]').click(showSubjects);
    kind.change(showSubjects);
    subject.change(function () { if (!$('[id$=rbtnRegion]').is(':checked')) { showValue(); } });
    $('#addRule').click(add);
    $('#saveRules').click(function () { call('SaveSegment', { segment: segment }, load); });
    $('#previewRules').click(function () {
        call('GetCampaignRecipientsPreview', { segment: segment, startIndex: 1, endIndex: 50, searchText: '' }, function (preview) {
            var list = $('<ul></ul>');
            $.each(preview.EmailList, function (i, email) { list.append($('<li></li>').text(email)); });
            $('#segmentPreview').empty().append($('<p></p>').text(preview.TotalCount + ' recipients'), list);
        });
    });

    call('GetRegions', { siteId: VP.SiteId }, function (list) {
        regions = list;
        $.each(list, function (i, r) { names['r' + r.Id] = r.Name; });
        loadFields(kind.find('option').map(function () { return this.value; }).get(), function () {
            showSubjects();
            load();
        });
    });
});
