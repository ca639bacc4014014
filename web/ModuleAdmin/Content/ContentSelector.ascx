<%@ Control Language="C#" Inherits="EvlaRix.ModuleAdmin.Content.ContentSelector" %>
<script type="text/javascript">
    // Puts the chosen id in the opener's field that the query string names (ctrl) and closes the window.
    function SetParentControlValue(id) {
        var match = /[?&]ctrl=([^&]*)/.exec(window.location.search);
        var opener = window.opener || window.parent;
        if (match && opener && opener !== window) {
            var field = opener.document.getElementById(decodeURIComponent(match[1]));
            if (field) {
                field.value = id;
            }
            window.close();
        }
        return false;
    }
</script>
<p>
    <asp:Label ID="lblContentType" runat="server" />:
    <asp:TextBox ID="txtSearch" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" CausesValidation="false" />
</p>
<asp:PlaceHolder ID="phContent" runat="server" />
