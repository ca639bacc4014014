// EvlaRix: the article section editor of ModuleAdmin/Article/ArticleSections.aspx. It gets the article's sections from
// Services/ArticleEditorService.asmx (GetArticle), lets the user add, edit, order and remove text sections, and saves them
// (SaveArticle); Preview shows them as ArticlePreview.html renders them (GetArticlePreview).
VP.ArticleSections = {
    textType: 'VerticalPlatform.Core.Web.Dto.Articles.TextResource',
    article: null,

    call: function (method, data, done) {
        $.ajax({
            type: 'POST',
            url: VP.ArticleSections.serviceUrl + '/' + method,
            contentType: 'application/json; charset=utf-8',
            dataType: 'json',
            data: JSON.stringify(data),
            success: function (result) {
                done(result !== null && typeof result === 'object' && 'd' in result ? result.d : result);
            },
            error: function (request) {
                VP.Notify.show('The article editor service failed (' + request.status + ').', 'error');
            }
        });
    },

    load: function () {
        var articleId = parseInt($('input[id$=hdnArticleId]').val(), 10);
        VP.ArticleSections.call('GetArticle', { articleId: articleId }, function (article) {
            VP.ArticleSections.article = article;
            VP.ArticleSections.render();
        });
    },

    // The section's first resource (its text), made when it has none.
    textOf: function (section) {
        if (section.Resources.length > 0) {
            return section.Resources[0];
        }
        var resource = { __type: VP.ArticleSections.textType, Text: '', CssClass: '' };
        section.Resources.push(resource);
        return resource;
    },

    render: function () {
        var list = $('#sectionList').empty();
        $.each(VP.ArticleSections.article.Sections, function (index, section) {
            var item = $('<li class="section"></li>').appendTo(list);
            $('<input type="text" class="sectionTitle" size="60" />').val(section.Title || '').appendTo(item)
                .change(function () { section.Title = this.value; });
            $('<textarea class="sectionText" rows="6" cols="80"></textarea>').val(VP.ArticleSections.textOf(section).Text || '').appendTo(item)
                .change(function () { VP.ArticleSections.textOf(section).Text = this.value; });
            $('<input type="button" value="Up" />').appendTo(item).click(function () { VP.ArticleSections.move(index, -1); });
            $('<input type="button" value="Down" />').appendTo(item).click(function () { VP.ArticleSections.move(index, 1); });
            $('<input type="button" value="Remove" />').appendTo(item).click(function () {
                VP.ArticleSections.article.Sections.splice(index, 1);
                VP.ArticleSections.render();
            });
        });
    },

    move: function (index, by) {
        var sections = VP.ArticleSections.article.Sections, to = index + by;
        if (to >= 0 && to < sections.length) {
            sections.splice(to, 0, sections.splice(index, 1)[0]);
            VP.ArticleSections.render();
        }
    },

    add: function () {
        var cssClass = $('select[id$=ddlCssClass] option:selected');
        VP.ArticleSections.article.Sections.push({
            Id: 0,
            Title: '',
            Resources: [{ __type: VP.ArticleSections.textType, Text: '', CssClass: cssClass.val() === '-1' ? '' : cssClass.text() }]
        });
        VP.ArticleSections.render();
    },

    save: function () {
        VP.ArticleSections.call('SaveArticle', { article: VP.ArticleSections.article }, function () {
            VP.Notify.show('Sections saved.', 'ok');
            VP.ArticleSections.load();
        });
    },

    preview: function () {
        var siteId = parseInt($('input[id$=hdnSiteId]').val(), 10);
        VP.ArticleSections.call('GetArticlePreview', { article: VP.ArticleSections.article, siteId: siteId }, function (html) {
            var frame = $('<iframe class="preview" width="100%" height="400"></iframe>');
            $('#sectionPreview').empty().append(frame);
            frame[0].contentWindow.document.open();
            frame[0].contentWindow.document.write(html);
            frame[0].contentWindow.document.close();
        });
    }
};

$(function () {
    VP.ArticleSections.serviceUrl = $('input[id$=hdnApplicationName]').val().replace(/\/$/, '') + '/Services/ArticleEditorService.asmx';
    $('#btnAddSection').click(VP.ArticleSections.add);
    $('#btnSaveSections').click(VP.ArticleSections.save);
    $('#btnPreviewSections').click(VP.ArticleSections.preview);
    VP.ArticleSections.load();
});
