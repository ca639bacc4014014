// EvlaRix: the links of Platform/Task/TaskList.aspx that work through AjaxService: a task's Settings (GetTaskSettings gives
// the url of its settings dialog), Triggers (GetTriggerList; each trigger's Edit, Settings through GetTriggerSettings, and
// Delete through DeleteTrigger), History (GetTaskHistory) and Reset (ResetTask). The trigger dialog calls
// VP.TaskList.SaveTrigger({ taskId: n }) when it closes. A dialog url that names PopupControl.None (151) opens nothing.
VP.TaskList = (function () {
    var root = VP.ApplicationRoot || '/', noDialog = /[?&]pconid=151(&|$)/, historyPageSize = 10;

    var call = VP.CallAjaxService;

    function openDialog(url) {
        if (url && !noDialog.test(url)) {
            VP.PopupDialog.open(root + url);
        }
    }

    function details(taskId) {
        return $('#taskList tr[data-task-id=' + taskId + ']').next('tr.taskDetails');
    }

    function show(taskId, content) {
        details(taskId).show().children('td').empty().append(content);
    }

    function showTriggers(taskId) {
        call('GetTriggerList', { taskId: taskId }, function (triggers) {
            var list = $('<ul class="triggers"></ul>');
            $.each(triggers || [], function (i, trigger) {
                var item = $('<li></li>').text(trigger.TriggerName + (trigger.Enabled ? '' : ' (disabled)') + ' ');
                item.append($('<a href="#">Edit</a>').click(function (e) {
                    e.preventDefault();
                    openDialog('DialogHost.aspx?pconid=175&tid=' + taskId + '&trgid=' + trigger.Id);
                }), ' ', $('<a href="#">Settings</a>').click(function (e) {
                    e.preventDefault();
                    call('GetTriggerSettings', { triggerId: trigger.Id }, function (information) {
                        openDialog(information.SettingPopupDialogUrl);
                    });
                }), ' ', $('<a href="#">Delete</a>').click(function (e) {
                    e.preventDefault();
                    if (confirm('Delete the trigger?')) {
                        call('DeleteTrigger', { triggerId: trigger.Id }, function () { showTriggers(taskId); });
                    }
                }));
                list.append(item);
            });
            show(taskId, triggers && triggers.length ? list : $('<p>No triggers.</p>'));
        });
    }

    function showHistory(taskId, page) {
        call('GetTaskHistory', { taskId: taskId, pageSize: historyPageSize, currentPage: page }, function (history) {
            var runs = history.TaskHistories || [], table = $('<table class="grid"></table>'), head = $('<tr></tr>'), pages, p;
            $.each(runs.length ? runs[0] : {}, function (name) {
                if (name !== '__type') {
                    head.append($('<th></th>').text(name));
                }
            });
            table.append(head);
            $.each(runs, function (i, run) {
                var row = $('<tr></tr>');
                $.each(run, function (name, value) {
                    if (name !== '__type') {
                        row.append($('<td></td>').text(value === null ? '' : value));
                    }
                });
                table.append(row);
            });
            pages = $('<p class="pager"></p>');
            for (p = 1; p <= Math.ceil((history.TotalCount || 0) / historyPageSize); p++) {
                pages.append($('<a href="#"></a>').text(p).data('page', p), ' ');
            }
            pages.on('click', 'a', function (e) {
                e.preventDefault();
                showHistory(taskId, $(this).data('page'));
            });
            show(taskId, runs.length ? $('<div></div>').append(table, pages) : $('<p>No runs.</p>'));
        });
    }

    $(function () {
        var list = $('#taskList');
        list.on('click', 'a.taskSettings', function (e) {
            e.preventDefault();
            call('GetTaskSettings', { taskId: parseInt($(this).attr('rel'), 10) }, function (information) {
                openDialog(information.SettingPopupDialogUrl);
            });
        });
        list.on('click', 'a.taskTriggers, a.taskHistory, a.taskReset', function (e) {
            var link = $(this), taskId = parseInt(link.closest('tr').attr('data-task-id'), 10);
            e.preventDefault();
            if (link.hasClass('taskTriggers')) {
                showTriggers(taskId);
            } else if (link.hasClass('taskHistory')) {
                showHistory(taskId, 1);
            } else if (confirm('Reset the task?')) {
                call('ResetTask', { taskId: taskId }, function () { window.location.reload(); });
            }
        });
    });

    return {
        SaveTrigger: function (data) {
            showTriggers(parseInt(data.taskId, 10));
        }
    };
}());
