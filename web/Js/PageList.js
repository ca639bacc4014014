// EvlaRix: the page tree of Platform/PageList.aspx. AjaxService.GetOrganizedSitePages gives the site's pages as a tree
// (UIPages: UIPageList of UIPage with PageId, PageName, ChildPages); choosing one puts its id in the hidden field, enables
// Edit and Delete, and adds it to the Clone dialog's address (pid), which the dialog needs.
$(function () {
    var tree = $('#pageTree'), hidden = $('[id$=hdnPageId]'), clone = $('[id$=cloneButton]'), cloneUrl = clone.attr('href');
    $('[id$=btnEdit], [id$=btnDelete]').attr('disabled', 'disabled');

    function render(pages) {
        var list = $('<ul></ul>');
        $.each(pages || [], function (i, page) {
            var item = $('<li></li>').append($('<a href="#"></a>').text(page.PageName).data('pageId', page.PageId));
            if (page.ChildPages && page.ChildPages.length) {
                item.append(render(page.ChildPages));
            }
            list.append(item);
        });
        return list;
    }

    tree.on('click', 'a', function (e) {
        e.preventDefault();
        var pageId = $(this).data('pageId');
        tree.find('a').removeClass('selected');
        $(this).addClass('selected');
        hidden.val(pageId);
        $('[id$=btnEdit], [id$=btnDelete]').removeAttr('disabled');
        if (cloneUrl) {
            clone.attr('href', VP.AddQueryParameter(cloneUrl, 'pid', pageId));
        }
    });

    if (VP.AjaxWebServiceUrl) {
        $.ajax({
            type: 'POST',
            url: VP.AjaxWebServiceUrl + '/GetOrganizedSitePages',
            contentType: 'application/json; charset=utf-8',
            dataType: 'json',
            data: JSON.stringify({ siteId: VP.SiteId }),
            success: function (result) {
                var pages = result.d || result;
                tree.empty().append(render(pages.UIPageList || pages));
            }
        });
    }
});
