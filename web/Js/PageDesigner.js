// EvlaRix: the page designer (Platform/PageDesigner.aspx). Lists the page's module instances by pane through
// PageDesignerService (GetPageModules), lets a module be added to a pane and an instance be removed or its settings be opened, and saves the
// arrangement (SavePageModuleInstances). VP.Pages.Designer.PageId is set by the page's startup script.
$(function () {
    var designer = $('#designer'), root = VP.ApplicationRoot || '/', url = root + 'Services/PageDesignerService.asmx/', state = { modules: [], deleted: [] };

    function call(method, data, done) {
        $.ajax({ type: 'POST', url: url + method, contentType: 'application/json; charset=utf-8', dataType: 'json', data: JSON.stringify(data),
            success: function (result) { if (done) { done(result.d); } } });
    }

    function pageId() {
        return VP.Pages.Designer.PageId > 0 ? VP.Pages.Designer.PageId : null;
    }

    function render(moduleList) {
        var table = $('<table class="grid"><tr><th>Pane</th><th>Module</th><th>Title</th><th>Order</th><th></th></tr></table>');
        $.each(state.modules, function (i, m) {
            var remove = $('<a href="#">Remove</a>').click(function (e) {
                e.preventDefault();
                if (m.ModuleInstanceId > 0) { state.deleted.push(m.ModuleInstanceId); }
                state.modules.splice(i, 1);
                render(moduleList);
            });
            // A saved instance opens its settings dialog (~/Platform/ModuleInstanceSettings/{module}Settings.ascx).
            var settings = m.ModuleInstanceId > 0 ? $('<a class="aDialog">Settings</a>').attr('href', root + 'DialogHost.aspx?pconid=150&mn=' + encodeURIComponent(m.ModuleText) + '&minsid=' + m.ModuleInstanceId) : '';
            table.append($('<tr></tr>').append($('<td></td>').text(m.Pane), $('<td></td>').text(m.ModuleText), $('<td></td>').text(m.Title || ''), $('<td></td>').text(m.SortOrder), $('<td></td>').append(settings, ' ', remove)));
        });
        var select = $('<select></select>');
        $.each(moduleList, function (i, m) { select.append($('<option></option>').val(m.Id).text(m.Name)); });
        var pane = $('<input type="text" value="contentPane" />');
        var add = $('<button type="button">Add</button>').click(function () {
            state.modules.push({ ModuleInstanceId: 0, ModuleId: parseInt(select.val(), 10), ModuleText: select.find(':selected').text(), Title: select.find(':selected').text(), Pane: pane.val(), SortOrder: state.modules.length, Enabled: true, IsContainer: false, ParentModuleInstanceId: null });
            render(moduleList);
        });
        var save = $('<button type="button">Save</button>').click(function () {
            call('SavePageModuleInstances', { moduleInstances: state.modules, deletedModuleInstances: state.deleted, pageId: pageId(), siteId: VP.SiteId }, load);
        });
        designer.empty().append(table, $('<p></p>').append(select, pane, add), $('<p></p>').append(save));
    }

    function load() {
        state.deleted = [];
        call('GetModules', {}, function (moduleList) {
            call('GetPageModules', { siteId: VP.SiteId, pageId: pageId() }, function (modules) {
                state.modules = modules || [];
                render(moduleList);
            });
        });
    }

    load();
});
