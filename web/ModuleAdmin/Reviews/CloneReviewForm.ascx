<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Reviews.CloneReviewForm" %>
<p>Copy the review form of: <asp:DropDownList ID="reviewTypeList" runat="server" /></p>
