// EvlaRix: the campaign list and the campaign content report (ModuleAdmin/BulkEmail/CampaignList.aspx, CampaignContentReport.aspx). Preview opens the campaign's e-mail as its recipients
// get it (CampaignPreview.aspx) and Deploy its deployment, whose progress the page streams (CampaignDeployProgress.aspx), each
// in a window of its own; ShowFilter tells that the list is filtered.
var VP = window.VP || {};

VP.Campaign = {
    ShowFilter: false,
    Preview: function (id, key, typeKey, type) {
        window.open(VP.ApplicationRoot + 'ModuleAdmin/BulkEmail/CampaignPreview.aspx?' + key + '=' + encodeURIComponent(id) + '&' + typeKey + '=' + type, 'CampaignPreview');
    },
    Deploy: function (id, key) {
        window.open(VP.ApplicationRoot + 'ModuleAdmin/BulkEmail/CampaignDeployProgress.aspx?' + key + '=' + encodeURIComponent(id), 'CampaignDeployProgress');
    }
};

VP.CampaignReport = { Preview: VP.Campaign.Preview };
