// EvlaRix: the IP addresses of a group on ModuleAdmin/SpiderManagement/IPGroupList.aspx. A click on a group's IP count
// (label class ipGroup_<id>; -1: the addresses in no group) lists them under the group through AjaxService (GetIPAddressList),
// each with its Edit link (GetIPAddressEditLink) and Delete (DeleteIPAddress). The IP address dialog opened from such a link
// calls VP.IPList.PopulateIpList() when it closes: the open lists are read again.
VP.IPList = (function () {
    var root = VP.ApplicationRoot || '/', pageSize = 20;

    var call = VP.CallAjaxService;

    function show(groupId) {
        var row = $('#ipGroupList .ipGroup_' + groupId).closest('tr').next('tr.ipGroupAddresses'), cell = row.children('td');
        call('GetIPAddressList', { groupId: groupId, pageSize: pageSize, pageIndex: 1 }, function (addresses) {
            var list = $('<ul></ul>');
            $.each(addresses || [], function (i, address) {
                var item = $('<li></li>').text(address.IPAddress + (address.Description ? ' - ' + address.Description : '') + ' ');
                item.append($('<a href="#">Edit</a>').click(function (e) {
                    e.preventDefault();
                    call('GetIPAddressEditLink', { ipId: address.Id }, function (url) {
                        VP.PopupDialog.open(root + url.replace(/^~\//, ''));
                    });
                }), ' ', $('<a href="#">Delete</a>').click(function (e) {
                    e.preventDefault();
                    if (confirm('Delete ' + address.IPAddress + '?')) {
                        call('DeleteIPAddress', { ipId: address.Id }, function () { show(groupId); });
                    }
                }));
                list.append(item);
            });
            cell.empty().append(addresses && addresses.length ? list : $('<p>No IP addresses.</p>'));
            row.show().data('open', true);
        });
    }

    $(function () {
        $('#ipGroupList span[class^=ipGroup_]').css('cursor', 'pointer').click(function () {
            var groupId = parseInt(this.className.replace('ipGroup_', ''), 10), row = $(this).closest('tr').next('tr.ipGroupAddresses');
            if (row.data('open')) {
                row.hide().data('open', false);
            } else {
                show(groupId);
            }
        });
    });

    return {
        PopulateIpList: function () {
            $('#ipGroupList tr.ipGroupAddresses').each(function () {
                if ($(this).data('open')) {
                    show(parseInt($(this).prev('tr').find('span[class^=ipGroup_]').attr('class').replace('ipGroup_', ''), 10));
                }
            });
        }
    };
}());
