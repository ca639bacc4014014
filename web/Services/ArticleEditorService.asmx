<%@ WebService Language="C#" Class="EvlaRix.Services.ArticleEditorService" %>
