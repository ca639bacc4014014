// EvlaRix: the content pickers of the admin's pages, as jQuery plugins over a text box, calling AjaxService (VP.AjaxWebServiceUrl).
// $(input).contentPicker(options): suggestions of the content type's items as one types (Get*AutoCompleteResults), a Browse list of
// them page by page (Get*BySiteIdPageIndexPageSize, GetContentPageList, GetSiteListBySiteIdPageSizePageIndex), a choice of the site
// (displaySites: GetSiteList; its id goes to the element siteElementId); the item chosen puts its id in the text box, or with showName
// its name, and its id in the field of bindings. The type is options.type, or the value of options.typeElement (externalType). The
// name of an id already there comes from GetContent; getFixUrl shows the chosen item's fixed URL (GetFixUrlByContentTypeContentId).
// $(input).multiColumnContentPicker(options): the articles in columns (GetContentPickerSearchResults, GetContentPickerBrowseResults),
// with the sites and article types to choose from (GetContentPickerDropDownValues).
(function ($) {
    var typeNames = { 1: 'Product', 5: 'Category', 6: 'Vendor', 7: 'Page', 16: 'Article', 24: 'File', 3: 'Site', 40: 'ArticleType', 44: 'ForumThread',
        45: 'ForumTopic', 48: 'Tag', 71: 'SpecificationType', 81: 'Campaign' };

    function call(method, data, done) {
        $.ajax({ type: 'POST', url: VP.AjaxWebServiceUrl + '/' + method, contentType: 'application/json; charset=utf-8', dataType: 'json',
            data: JSON.stringify(data), success: function (result) { done(result && result.hasOwnProperty('d') ? result.d : result); } });
    }

    function flag(value) {
        return value === true || value === 'true' ? true : (value === false || value === 'false' ? false : null);
    }

    function autoComplete(type, o, siteId, text) {
        var data = { siteId: siteId, contentType: type, searchText: encodeURIComponent(text) }, enabled = flag(o.enabled);
        switch (type) {
            case 'Article':
                return ['GetArticleAutoCompleteResults', $.extend(data, { isArticleTemplate: false, articleTypeId: parseInt(o.articleTypeId, 10) || 0,
                    publishedOnly: false, vendorId: null })];
            case 'Category':
                return ['GetCategoryAutoCompleteResultsWithProductType', $.extend(data, { categoryType: o.categoryType || '', productType: o.productType || '',
                    enabled: enabled, vendorId: null })];
            case 'Product':
                return ['GetProductAutoCompleteResults', $.extend(data, { categoryId: null, enabled: enabled, excludeParent: null, excludeParentChild: null,
                    vendorId: null })];
            case 'Vendor':
                return ['GetVendorContentAutoCompleteResults', $.extend(data, { enabled: enabled, parentVendorOnly: null })];
            case 'Campaign':
                return ['GetCampaignAutoCompleteResults', $.extend(data, { campaignTypeId: parseInt(o.campaignTypeId, 10) || 0, enabled: enabled })];
        }
        return ['GetContentAutoCompleteResults', $.extend(data, { enabled: enabled, vendorId: null })];
    }

    // The paged list of the type's items: [method, data], or none for a type without one.
    function browse(type, o, siteId, pageIndex, pageSize) {
        var paged = { siteId: siteId, pageIndex: pageIndex, pageSize: pageSize }, enabled = flag(o.enabled);
        switch (type) {
            case 'Article':
                return ['GetContentPickerBrowseResults', { options: { SiteId: siteId, ContentType: 'Article', PageIndex: pageIndex, PageSize: pageSize,
                    SortBy: 'Name', AscendingSortOrder: true, SelectedArticleTypeId: parseInt(o.articleTypeId, 10) || 0, Enabled: enabled } }];
            case 'Category':
                return ['GetCategories', $.extend(paged, { categoryType: o.categoryType || '', productType: o.productType || '', enabled: enabled, vendorId: null })];
            case 'Product':
                return ['GetProductsBySiteIdPageIndexPageSize', $.extend(paged, { categoryId: null, enabled: enabled, status: null, excludeParent: null,
                    excludeParentChild: null, vendorId: null })];
            case 'Vendor':
                return ['GetVendorsBySiteIdPageIndexPageSize', $.extend(paged, { enabled: enabled, parentVendorOnly: null })];
            case 'Campaign':
                return ['GetCampaignsBySiteIdPageIndexPageSize', $.extend(paged, { campaignTypeId: null })];
            case 'Page':
                return ['GetPagesBySiteIdPageIndexPageSize', paged];
            case 'File':
                return ['GetFilesWithPaging', paged];
            case 'Site':
                return ['GetSiteListBySiteIdPageSizePageIndex', paged];
            case 'ForumThread':
                return ['GetForumThreadsBySiteIdPageIndexPageSize', paged];
            case 'ForumTopic':
                return ['GetForumTopicsBySiteIdPageIndexPageSize', paged];
            case 'ArticleType':
            case 'SpecificationType':
            case 'Tag':
                return ['GetContentPageList', $.extend(paged, { contentType: type })];
        }
        return null;
    }

    $.fn.contentPicker = function (options) {
        var o = $.extend({ pageSize: 10 }, options), pageSize = parseInt(o.pageSize, 10) || 10;
        return this.each(function () {
            var input = $(this), list = $('<ul class="contentPickerList"></ul>').hide(), name = $('<span class="contentPickerName"></span>'),
                browseLink = $('<a href="#" class="contentPickerBrowse">Browse</a>'), sites = $('<select class="contentPickerSites"></select>'),
                siteField = o.siteElementId ? $('[id$=' + o.siteElementId + ']') : $(), timer;

            function type() {
                var value = o.externalType && o.typeElement ? $(o.typeElement).val() : o.type;
                return typeNames[value] || String(value || '').replace(/ /g, '');
            }

            function siteId() {
                return parseInt(sites.val(), 10) || parseInt(o.siteId, 10);
            }

            function choose(item) {
                input.val(o.showName ? $('<div></div>').html(item.Name).text() : item.Id);
                $(o.bindings).val(item.Id);
                name.html(item.Name);
                list.hide();
                if (o.getFixUrl === true || o.getFixUrl === 'true') {
                    call('GetFixUrlByContentTypeContentId', { contentType: type(), contentId: item.Id }, function (url) {
                        name.append(url && url.Url ? ' (' + $('<div></div>').text(url.Url).html() + ')' : '');
                    });
                }
            }

            // items: id and name pairs, their names HTML-encoded (the suggestions) or not (the pages)
            function show(items, encoded, pager) {
                list.empty();
                $.each(items || [], function (i, item) {
                    item = { Id: item.Id, Name: encoded ? item.Name : $('<div></div>').text(item.Name).html() };
                    $('<li></li>').append($('<a href="#"></a>').html(item.Name + ' [' + item.Id + ']').click(function (e) {
                        e.preventDefault();
                        choose(item);
                    })).appendTo(list);
                });
                if (!items || !items.length) {
                    list.append('<li>None found.</li>');
                }
                list.append(pager || '').show();
            }

            function page(pageIndex) {
                var request = browse(type(), o, siteId(), pageIndex, pageSize);
                call(request[0], request[1], function (result) {
                    var pager = $('<li class="contentPickerPager"></li>'), pages = Math.ceil((result.TotalCount || 0) / pageSize);
                    if (pageIndex > 1) {
                        pager.append($('<a href="#">Previous</a>').click(function (e) { e.preventDefault(); page(pageIndex - 1); }), ' ');
                    }
                    pager.append('Page ' + pageIndex + ' of ' + Math.max(pages, 1) + ' ');
                    if (pageIndex < pages) {
                        pager.append($('<a href="#">Next</a>').click(function (e) { e.preventDefault(); page(pageIndex + 1); }));
                    }
                    show(result.Results ? $.map(result.Results, function (r) { return { Id: r.Properties[0], Name: r.Properties[1] }; }) : result.IdNamePairList,
                        false, pager);
                });
            }

            input.attr('autocomplete', 'off').after(list).after(name).after(browseLink).after(' ');
            if (o.displaySites === true || o.displaySites === 'true') {
                input.before(sites).before(' ');
                sites.append($('<option></option>').val(o.siteId).text('This site'));
                call('GetSiteList', {}, function (all) {
                    $.each(all || [], function (i, site) {
                        if (String(site.Id) !== String(o.siteId)) {
                            sites.append($('<option></option>').val(site.Id).text(site.Name));
                        }
                    });
                });
                sites.change(function () {
                    siteField.val(sites.val());
                    list.hide();
                });
            }

            browseLink.toggle(browse(type(), o, 0, 1, pageSize) !== null).click(function (e) {
                e.preventDefault();
                page(1);
            });
            input.keyup(function () {
                var text = $.trim(input.val());
                window.clearTimeout(timer);
                if (!text || /^\d+$/.test(text)) {
                    list.hide();
                    return;
                }
                timer = window.setTimeout(function () {
                    var request = autoComplete(type(), o, siteId(), text);
                    call(request[0], request[1], function (items) { show(items, true); });
                }, 300);
            });
            if (/^\d+$/.test($.trim(input.val()))) {
                call('GetContent', { siteId: siteId(), contentType: type(), contentId: parseInt(input.val(), 10) }, function (item) {
                    name.html(item ? item.Name : '');
                });
            }
        });
    };

    $.fn.multiColumnContentPicker = function (options) {
        var o = $.extend({ pageIndex: 1, pageSize: 10, type: 'Article' }, options);
        return this.each(function () {
            var input = $(this), panel = $('<div class="multiColumnContentPicker"></div>'), sites = $('<select></select>'), types = $('<select></select>'),
                text = $('<input type="text" />'), table = $('<table class="grid"></table>'), pager = $('<p></p>');

            function pickerOptions(pageIndex) {
                return { SiteId: parseInt(o.siteId, 10), ContentType: o.type, SearchText: $.trim(text.val()), PageIndex: pageIndex,
                    PageSize: parseInt(o.pageSize, 10) || 10, SortBy: 'Name', AscendingSortOrder: true, DisplaySites: flag(o.displaySites) === true,
                    DisplayArticleTypes: flag(o.displayArticleTypes) === true, SelectedSiteId: parseInt(sites.val(), 10) || parseInt(o.siteId, 10),
                    SelectedArticleTypeId: parseInt(types.val(), 10) || parseInt(o.selectedArticleTypeId, 10) || 0, Enabled: flag(o.enabled),
                    IsArticlePublished: flag(o.isArticlePublished), IsArticleCrossPosted: flag(o.isArticleCrossPosted), ShowArticleTypeColumn: true,
                    ShowArticlePublishedColumn: true };
            }

            function fill(select, contentType) {
                call('GetContentPickerDropDownValues', { options: pickerOptions(1), contentType: contentType }, function (values) {
                    select.empty().append('<option value="0">All</option>');
                    $.each(values.DropDownResults, function (i, value) {
                        select.append($('<option></option>').val(value.Value).text(value.Text));
                    });
                });
            }

            function show(method, pageIndex) {
                call(method, { options: pickerOptions(pageIndex) }, function (results) {
                    var head = $('<tr></tr>'), pages = Math.ceil(results.TotalCount / (parseInt(o.pageSize, 10) || 10));
                    $.each(results.Columns, function (i, column) { head.append($('<th></th>').text(column)); });
                    table.empty().append(head);
                    $.each(results.Results, function (i, result) {
                        var row = $('<tr></tr>').css('cursor', 'pointer').click(function () { input.val(result.Properties[0]); panel.hide(); });
                        $.each(result.Properties, function (j, value) { row.append($('<td></td>').text(value)); });
                        table.append(row);
                    });
                    pager.empty();
                    if (method === 'GetContentPickerBrowseResults') {
                        if (pageIndex > 1) {
                            pager.append($('<a href="#">Previous</a>').click(function (e) { e.preventDefault(); show(method, pageIndex - 1); }), ' ');
                        }
                        pager.append('Page ' + pageIndex + ' of ' + Math.max(pages, 1) + ' ');
                        if (pageIndex < pages) {
                            pager.append($('<a href="#">Next</a>').click(function (e) { e.preventDefault(); show(method, pageIndex + 1); }));
                        }
                    }
                });
            }

            if (flag(o.displaySites)) {
                panel.append('Site ', sites, ' ');
                fill(sites, 'Site');
            }
            if (flag(o.displayArticleTypes)) {
                panel.append('Type ', types, ' ');
                fill(types, 'ArticleType');
            }
            panel.append(text, ' ', $('<input type="button" value="Search" />').click(function () { show('GetContentPickerSearchResults', 1); }), ' ',
                $('<input type="button" value="Browse" />').click(function () { show('GetContentPickerBrowseResults', 1); }), table, pager).hide();
            input.after(panel).after($('<a href="#">Pick</a>').click(function (e) { e.preventDefault(); panel.toggle(); })).after(' ');
        });
    };
}(jQuery));
