<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.SpiderManagement.DeleteIPAddress" %>
<p>Delete this IP address?</p>
