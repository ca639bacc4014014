<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Reviews.SendReviewPayment" %>
<p>
    <asp:Label runat="server" AssociatedControlID="giftCard" Text="Gift card:" />
    <asp:TextBox ID="giftCard" runat="server" Width="250" />
    <asp:RequiredFieldValidator ID="giftCardRequired" runat="server" ControlToValidate="giftCard" Display="Dynamic" ErrorMessage="Enter the gift card." />
</p>
