// EvlaRix: Platform/Site/LeadTypeList.aspx. A lead type's View of its confirmation e-mail posts back, and the page then calls
// VP.LeadTypeList.View('lfid', id): the e-mail template's view opens in a window of its own.
VP.LeadTypeList = {
    View: function (name, id) {
        window.open((VP.ApplicationRoot || '/') + 'Platform/Site/LeadEmailTemplateView.aspx?' + name + '=' + encodeURIComponent(id), 'leadEmailTemplate');
    }
};
