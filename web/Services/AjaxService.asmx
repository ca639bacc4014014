<%@ WebService Language="C#" Class="EvlaRix.Services.AjaxService" %>
