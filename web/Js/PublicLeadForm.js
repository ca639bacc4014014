// EvlaRix: the pages of a lead form shown by Platform/PublicLeadForm.aspx (each page a ul.formList with id p_<n>):
// ShowPage shows one of them, Next and Prev (the continue and back buttons) the page after or before the one given.
function ShowPage(pageId) {
    $('ul.formList').hide();
    $('#' + pageId).show();
}

function Next(pageId) {
    var next = $('#' + pageId).nextAll('ul.formList').first();
    if (next.length) {
        ShowPage(next.attr('id'));
    }
    return false;
}

function Prev(pageId) {
    var previous = $('#' + pageId).prevAll('ul.formList').first();
    if (previous.length) {
        ShowPage(previous.attr('id'));
    }
    return false;
}
