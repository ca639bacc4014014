<%@ Page Language="C#" Inherits="EvlaRix.ModuleAdmin.BulkEmail.CampaignDeployProgress" Title="Campaign Deployment" %>
