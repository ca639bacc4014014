<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Articles.ReviewGift" %>
<p>Author: <asp:Label ID="authorName" runat="server" /></p>
<p>
    <asp:Label runat="server" AssociatedControlID="giftCard" Text="Gift voucher:" />
    <asp:TextBox ID="giftCard" runat="server" Width="250" />
    <asp:RequiredFieldValidator ID="giftCardRequired" runat="server" ControlToValidate="giftCard" Display="Dynamic" ErrorMessage="Enter the gift voucher." />
</p>
