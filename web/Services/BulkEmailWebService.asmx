<%@ WebService Language="C#" Class="EvlaRix.Services.BulkEmailWebService" %>
