<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Category.CloneCategory" %>
<p>
    Clone the specifications and parameters of:
    <asp:DropDownList ID="ddlCloneCategory" runat="server" />
</p>
