// EvlaRix: the application messages above the page (MasterPage.LoadApplicationMessages). Past the first
// three, a "You have N more messages" link shows the rest, and "Read Less" hides them again.
$(function () {
    $('#messageCount').click(function (e) {
        e.preventDefault();
        $('#messageCount').hide();
        $('#toggleDisplayMessages').show();
        $('#toggleHideMessages').show();
    });

    $('#extraMessages').on('click', 'a.readless', function (e) {
        e.preventDefault();
        $('#toggleHideMessages').hide();
        $('#toggleDisplayMessages').hide();
        $('#messageCount').show();
    });
});
