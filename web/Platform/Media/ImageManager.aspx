<%@ Page Language="C#" Inherits="EvlaRix.Platform.Media.ImageManager" MasterPageFile="~/MasterPage.master" Title="Image Manager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="headerText" runat="server" Text="Manage Images" /></h1>
    <p><asp:HyperLink ID="backButton" runat="server" Text="Back" /></p>
    <p>Choose an image to edit:</p>
    <div id="imageList" runat="server" class="imageList"></div>
    <asp:HiddenField ID="editingImgUrl" runat="server" />
    <asp:HiddenField ID="originalImageWidth" runat="server" />
    <asp:HiddenField ID="originalImageHeight" runat="server" />
    <asp:HiddenField ID="cropX" runat="server" />
    <asp:HiddenField ID="cropY" runat="server" />
    <asp:HiddenField ID="cropWidth" runat="server" />
    <asp:HiddenField ID="cropHeight" runat="server" />
    <table>
        <tr>
            <td style="vertical-align: top">
                <p>Drag over the image to mark the part to crop.</p>
                <img id="editCanvas" width="420" height="300" alt="" style="border: 1px solid #999; cursor: crosshair" />
                <p>
                    <asp:Button ID="cropButton" runat="server" Text="Crop" OnClick="cropButton_Click" />
                    Width <asp:TextBox ID="resizeWidth" runat="server" Columns="5" />
                    Height <asp:TextBox ID="resizeHeight" runat="server" Columns="5" />
                    <asp:Button ID="resizeButton" runat="server" Text="Resize" OnClick="resizeButton_Click" />
                </p>
            </td>
            <td style="vertical-align: top">
                <p>Result:</p>
                <img id="editedImage" runat="server" alt="" />
                <p>
                    File name <asp:TextBox ID="fileName" runat="server" />
                    <asp:Button ID="saveButton" runat="server" Text="Save" OnClick="saveButton_Click" />
                    <asp:Button ID="deleteButton" runat="server" Text="Delete" OnClick="deleteButton_Click"
                        OnClientClick="return confirm('Delete the image of this name?');" />
                </p>
            </td>
        </tr>
    </table>
    <script type="text/javascript">
        // A click on an image of the list puts it on the crop canvas (shown at 420 x 300) and names it for the server.
        (function () {
            var canvas = document.getElementById('editCanvas'), start = null;
            function set(id, value) { document.getElementById(id).value = value; }
            document.getElementById('<%= imageList.ClientID %>').onclick = function (e) {
                var image = (e || window.event).target || window.event.srcElement;
                if (image.tagName != 'IMG') { return; }
                var url = image.src.split('?')[0];
                canvas.src = url;
                set('<%= editingImgUrl.ClientID %>', url);
                set('<%= originalImageWidth.ClientID %>', image.naturalWidth);
                set('<%= originalImageHeight.ClientID %>', image.naturalHeight);
                set('<%= fileName.ClientID %>', url.substring(url.lastIndexOf('/') + 1));
            };
            canvas.onmousedown = function (e) { start = [e.offsetX, e.offsetY]; return false; };
            canvas.onmouseup = function (e) {
                if (!start) { return; }
                set('<%= cropX.ClientID %>', Math.min(start[0], e.offsetX));
                set('<%= cropY.ClientID %>', Math.min(start[1], e.offsetY));
                set('<%= cropWidth.ClientID %>', Math.abs(e.offsetX - start[0]));
                set('<%= cropHeight.ClientID %>', Math.abs(e.offsetY - start[1]));
                start = null;
            };
        })();
    </script>
</asp:Content>
