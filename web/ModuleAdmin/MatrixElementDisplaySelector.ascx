<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.MatrixElementDisplaySelector" %>
<asp:DropDownList ID="ddlStatus" runat="server" />
