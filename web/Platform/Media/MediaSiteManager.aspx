<%@ Page Language="C#" Inherits="EvlaRix.Platform.Media.MediaSiteManager" MasterPageFile="~/MasterPage.master" Title="Media" %>
<%@ Register Src="~/ModuleAdmin/MediaPager.ascx" TagPrefix="uc" TagName="MediaPager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Media" /></h1>
    <table>
        <tr>
            <td style="vertical-align: top">
                <%-- The servers' paths hold '/': the nodes' value path is joined with '|' --%>
                <asp:TreeView ID="tvMediaSite" runat="server"
                    OnTreeNodePopulate="tvMediaSite_TreeNodePopulate" OnSelectedNodeChanged="tvMediaSite_SelectedNodeChanged">
                    <Nodes>
                        <asp:TreeNode Text="Media" Value="" PopulateOnDemand="true" SelectAction="None" />
                    </Nodes>
                </asp:TreeView>
                <p>
                    <asp:TextBox ID="txtFolderName" runat="server" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtFolderName"
                        ErrorMessage="Folder name required." Display="Dynamic" ValidationGroup="folder" />
                    <asp:Button ID="btnCreateFolder" runat="server" Text="Create folder" ValidationGroup="folder" OnClick="btnCreateFolder_Click" />
                </p>
                <p>
                    <asp:Button ID="btnDeleteFolder" runat="server" Text="Delete selected folder" CausesValidation="false"
                        OnClientClick="return confirm('Delete the selected folder and all it holds?');" OnClick="btnDeleteFolder_Click" />
                </p>
            </td>
            <td style="vertical-align: top">
                <p><asp:Label ID="lblFilePath" runat="server" /></p>
                <p>
                    <asp:TextBox ID="txtSearch" runat="server" />
                    <asp:RequiredFieldValidator ID="rfvFileSearch" runat="server" ControlToValidate="txtSearch"
                        ErrorMessage="Search text required." Display="Dynamic" ValidationGroup="search" />
                    <asp:Button ID="btnSearch" runat="server" Text="Search" ValidationGroup="search" OnClick="btnSearch_Click" />
                    <asp:Button ID="btnViewAll" runat="server" Text="View all" CausesValidation="false" OnClick="btnViewAll_Click" />
                </p>
                <p>
                    <asp:Button ID="TabFiles" runat="server" Text="Files" CssClass="MediaTab MediaTabSelected" CausesValidation="false" OnClick="VwFiles_Click" />
                    <asp:Button ID="TabFolders" runat="server" Text="Folders" CssClass="MediaTab" CausesValidation="false" OnClick="VwFolder_Click" />
                </p>
                <asp:MultiView ID="MainView" runat="server">
                    <asp:View ID="VwFiles" runat="server">
                        <asp:GridView ID="gvFiles" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvFiles_RowDataBound">
                            <Columns>
                                <asp:TemplateField HeaderText="File">
                                    <ItemTemplate>
                                        <asp:Label ID="lblFileName" runat="server" Text='<%# Eval("Name") %>' />
                                        <asp:HyperLink ID="lnkZoom" runat="server" Text="View" Target="_blank" NavigateUrl='<%# Eval("Path") %>'
                                            Visible='<%# !string.IsNullOrEmpty((string)Eval("Path")) %>' />
                                    </ItemTemplate>
                                    <EditItemTemplate>
                                        <asp:TextBox ID="txtFileName" runat="server" Text='<%# Eval("Name") %>' />
                                    </EditItemTemplate>
                                </asp:TemplateField>
                                <asp:TemplateField>
                                    <ItemTemplate>
                                        <asp:ImageButton ID="ibtnRename" runat="server" ImageUrl="~/Images/enable.png" AlternateText="Rename" ToolTip="Rename"
                                            CausesValidation="false" CommandName='<%# Eval("Name") %>' CommandArgument='<%# Container.DataItemIndex %>' OnCommand="ibtnRename_Command" />
                                        <asp:ImageButton ID="ibtnDelete" runat="server" ImageUrl="~/Images/disable.png" AlternateText="Delete" ToolTip="Delete"
                                            CausesValidation="false" CommandName='<%# Eval("Name") %>' OnCommand="ibtnDelete_Command"
                                            OnClientClick="return confirm('Delete this file?');" />
                                    </ItemTemplate>
                                    <EditItemTemplate>
                                        <asp:ImageButton ID="ibtnRenameOk" runat="server" ImageUrl="~/Images/enable.png" AlternateText="Save" ToolTip="Save"
                                            CausesValidation="false" CommandName='<%# Eval("Name") %>' CommandArgument='<%# Container.DataItemIndex %>' OnCommand="ibtnRenameOk_Command" />
                                        <asp:ImageButton ID="ibtnRenameCancel" runat="server" ImageUrl="~/Images/disable.png" AlternateText="Cancel" ToolTip="Cancel"
                                            CausesValidation="false" OnCommand="ibtnRenameCancel_Command" />
                                    </EditItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                        <uc:MediaPager ID="mediaPager" runat="server" />
                    </asp:View>
                    <asp:View ID="VwFolder" runat="server">
                        <asp:GridView ID="gvFolders" runat="server" AutoGenerateColumns="false" OnRowDataBound="gvFolders_RowDataBound">
                            <Columns>
                                <asp:TemplateField HeaderText="Folder">
                                    <ItemTemplate>
                                        <asp:Image ID="imgFolder" runat="server" ImageUrl="~/Images/FileManager/ExplorerFolder.gif" AlternateText="" />
                                        <asp:LinkButton ID="lbtnFolderName" runat="server" Text='<%# Eval("Name") %>' path='<%# Eval("Path") %>'
                                            CausesValidation="false" OnClick="lbtnFolderName_Click" />
                                    </ItemTemplate>
                                </asp:TemplateField>
                            </Columns>
                        </asp:GridView>
                        <uc:MediaPager ID="mediaFolderPager" runat="server" />
                    </asp:View>
                </asp:MultiView>
                <h2>Upload</h2>
                <p>
                    <asp:FileUpload ID="FileUploadMulti" runat="server" multiple="multiple" />
                    <asp:CheckBox ID="chkResizeImage" runat="server" Text="Make the image sizes of the folder's content type" />
                    <asp:Button ID="btnUpload" runat="server" Text="Upload" CausesValidation="false" OnClick="btnUpload_Click" />
                </p>
                <p><asp:Label ID="lblMaxSize" runat="server" /> A zip file is unpacked into the folder.</p>
            </td>
        </tr>
    </table>
</asp:Content>
