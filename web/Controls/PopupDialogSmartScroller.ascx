<%@ Control Language="C#" Inherits="EvlaRix.Controls.PopupDialogSmartScroller" %>
<asp:HiddenField ID="hdnYCoordinateHolder" runat="server" />
