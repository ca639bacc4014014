// EvlaRix: the running tasks of Platform/Task/RunningTasks.aspx. AjaxService.GetRunningTasks hands on the scheduler service's
// answer to /ajax/GetRunningTasks, a JSON list of the tasks that run now; the list is asked again every refresh interval
// (seconds, the appSetting VerticalPlatform.AdminWeb.RunningTasks.RefreshInterval).
$(function () {
    var holder = $('#runningTasks'), seconds = parseInt(holder.attr('data-refresh-interval'), 10);

    function render(tasks) {
        var table = $('<table class="grid"></table>'), head = $('<tr></tr>');
        if (!tasks || !tasks.length) {
            holder.empty().append('<p>No tasks are running.</p>');
            return;
        }
        $.each(tasks[0], function (name) {
            head.append($('<th></th>').text(name));
        });
        table.append(head);
        $.each(tasks, function (i, task) {
            var row = $('<tr></tr>');
            $.each(task, function (name, value) {
                row.append($('<td></td>').text(value === null ? '' : value));
            });
            table.append(row);
        });
        holder.empty().append(table);
    }

    function refresh() {
        if (VP.AjaxWebServiceUrl) {
            $.ajax({
                type: 'GET',
                url: VP.AjaxWebServiceUrl + '/GetRunningTasks',
                contentType: 'application/json; charset=utf-8',
                dataType: 'json',
                success: function (result) {
                    var text = result && result.hasOwnProperty('d') ? result.d : result;
                    render(typeof text === 'string' ? JSON.parse(text) : text);
                }
            });
        }
    }

    refresh();
    if (seconds > 0) {
        window.setInterval(refresh, seconds * 1000);
    }
});
