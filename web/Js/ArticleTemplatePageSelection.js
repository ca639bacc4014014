// EvlaRix: the article type template dialog (AddArticleTypeTemplate). Changing the article detail page moves the fixed URLs of
// the template's articles to the new page, so the change is confirmed; declined, the list goes back to the page chosen before.
function ConfirmPageChange(list, emptyIndex, previousIndex) {
    if (typeof list.previousIndex === 'undefined') {
        list.previousIndex = previousIndex;
    }
    if (list.selectedIndex !== emptyIndex && !confirm('The articles of this template will be shown on the chosen page. Continue?')) {
        list.selectedIndex = list.previousIndex;
        return false;
    }
    list.previousIndex = list.selectedIndex;
    return true;
}
