<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Product.MatrixElementDisplaySelector" %>
<asp:DropDownList ID="ddlStatus" runat="server" />
