<%@ Page Language="C#" Inherits="EvlaRix.Platform.Media.MediaFolderManager" MasterPageFile="~/MasterPage.master" Title="Media Folders" %>
<%@ Register Src="~/ModuleAdmin/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<asp:Content ContentPlaceHolderID="cphContent" runat="server">
    <h1><asp:Label ID="lblHeader" runat="server" Text="Media Folders" /></h1>
    <table>
        <tr>
            <td style="vertical-align: top">
                <asp:TreeView ID="tvMediaFolder" runat="server" PopulateNodesFromClient="false"
                    OnTreeNodePopulate="tvMediaFolder_TreeNodePopulate" OnSelectedNodeChanged="tvMediaFolder_SelectedNodeChanged">
                    <Nodes>
                        <asp:TreeNode Text="Media" Value="" PopulateOnDemand="true" SelectAction="None" />
                    </Nodes>
                </asp:TreeView>
                <p>
                    <asp:TextBox ID="txtNewFolder" runat="server" />
                    <asp:RequiredFieldValidator ID="rfvNewFolder" runat="server" ControlToValidate="txtNewFolder"
                        ErrorMessage="Folder name required." Display="Dynamic" ValidationGroup="folder" />
                    <asp:Button ID="btnNewFolder" runat="server" Text="Create folder" ValidationGroup="folder" OnClick="btnNewFolder_Click" />
                </p>
                <p>
                    <asp:Button ID="btnDeleteFolder" runat="server" Text="Delete selected folder" CausesValidation="false"
                        OnClientClick="return confirm('Delete the selected folder and all it holds?');" OnClick="btnDeleteFolder_Click" />
                </p>
            </td>
            <td style="vertical-align: top">
                <p><asp:Label ID="lblPath" runat="server" /></p>
                <p>
                    <asp:TextBox ID="txtSearch" runat="server" />
                    <asp:RequiredFieldValidator ID="rfvFileSearch" runat="server" ControlToValidate="txtSearch"
                        ErrorMessage="Search text required." Display="Dynamic" ValidationGroup="search" />
                    <asp:Button ID="btnSearch" runat="server" Text="Search" ValidationGroup="search" OnClick="btnSearch_Click" />
                    <asp:Button ID="btnViewAll" runat="server" Text="View all" CausesValidation="false" OnClick="btnViewAll_Click" />
                </p>
                <asp:GridView ID="gvFiles" runat="server" AutoGenerateColumns="false" EmptyDataText="No files." OnRowDataBound="gvFiles_RowDataBound">
                    <Columns>
                        <asp:TemplateField HeaderText="File">
                            <ItemTemplate>
                                <asp:LinkButton ID="lbtnDownload" runat="server" Text='<%# Eval("Name") %>' ToolTip="Download"
                                    CausesValidation="false" CommandName='<%# Eval("Name") %>' OnCommand="lbtnDownload_Command" />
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
                <uc:Pager ID="mediaPager" runat="server" />
                <h2>Upload</h2>
                <p>
                    <asp:FileUpload ID="FileUploadMulti" runat="server" multiple="multiple" />
                    <asp:Button ID="btnUpload" runat="server" Text="Upload" CausesValidation="false" OnClick="btnUpload_Click" />
                </p>
                <p><asp:Label ID="lblMaxSize" runat="server" /> A zip file is unpacked into the folder.</p>
            </td>
        </tr>
    </table>
</asp:Content>
