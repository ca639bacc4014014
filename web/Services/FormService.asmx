<%@ WebService Language="C#" Class="EvlaRix.Services.FormService" %>
