<%@ WebService Language="C#" Class="EvlaRix.Services.PageDesignerService" %>
