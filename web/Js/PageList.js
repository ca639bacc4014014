// EvlaRix: the page tree of Platform/PageList.aspx. AjaxService.GetOrganizedSitePages gives the site's pages as a tree
// (UIPages: UIPageList of UIPage with PageId, PageName, ChildPages); choosing one puts its id in the hidden field, enables
// Edit and Delete, and adds it to the Clone dialog's address (pid), which the dialog needs. Up and Down move a page among its
// siblings; Save order sends every page with its parent in the tree's order to AjaxService.SavePageList.
$(function () {
    var tree = $('#pageTree'), hidden = $('[id$=hdnPageId]'), clone = $('[id$=cloneButton]'), cloneUrl = clone.attr('href'),
        save = $('<input type="button" value="Save order" />').hide().insertAfter(tree);
    $('[id$=btnEdit], [id$=btnDelete]').attr('disabled', 'disabled');

    function render(pages) {
        var list = $('<ul></ul>');
        $.each(pages || [], function (i, page) {
            var item = $('<li></li>').data('pageId', page.PageId).append($('<a href="#" class="page"></a>').text(page.PageName).data('pageId', page.PageId),
                ' ', $('<a href="#" class="up">Up</a>'), ' ', $('<a href="#" class="down">Down</a>'));
            if (page.ChildPages && page.ChildPages.length) {
                item.append(render(page.ChildPages));
            }
            list.append(item);
        });
        return list;
    }

    // the pages in the tree's order, each with its parent
    function flatten(list, parentId, pages) {
        list.children('li').each(function () {
            var pageId = $(this).data('pageId');
            pages.push({ PageId: pageId, ParentPageId: parentId });
            flatten($(this).children('ul'), pageId, pages);
        });
        return pages;
    }

    tree.on('click', 'a.page', function (e) {
        e.preventDefault();
        var pageId = $(this).data('pageId');
        tree.find('a.page').removeClass('selected');
        $(this).addClass('selected');
        hidden.val(pageId);
        $('[id$=btnEdit], [id$=btnDelete]').removeAttr('disabled');
        if (cloneUrl) {
            clone.attr('href', VP.AddQueryParameter(cloneUrl, 'pid', pageId));
        }
    });
    tree.on('click', 'a.up, a.down', function (e) {
        var item = $(this).closest('li');
        e.preventDefault();
        if ($(this).hasClass('up')) {
            item.insertBefore(item.prev('li'));
        } else {
            item.insertAfter(item.next('li'));
        }
        save.show();
    });

    if (VP.AjaxWebServiceUrl) {
        save.click(function () {
            $.ajax({
                type: 'POST',
                url: VP.AjaxWebServiceUrl + '/SavePageList',
                contentType: 'application/json; charset=utf-8',
                dataType: 'json',
                data: JSON.stringify({ pages: { SiteId: VP.SiteId, UIPageList: flatten(tree.children('ul'), null, []) } }),
                success: function () { save.hide(); }
            });
        });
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
