namespace EvlaRix.Platform.Media
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    using EvlaRix.Helpers;
    using EvlaRix.ModuleAdmin;
    using EvlaRix.VpFileServiceReference;
    using Page = VerticalPlatform.Admin.Web.UI.PageBase;
    using Site = VerticalPlatform.Core.Data.Entities.Site;
    using SiteCollection = VerticalPlatform.Core.Data.Collections.SiteCollection;

    /// <summary>
    ///     This file manager provides full access to media folder. It is able to Create Folder, Delete Folder, Upload File,
    ///     Delete File and Download File.
    /// </summary>
    public partial class MediaFolderManager : Page
    {
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private SiteCollection _siteCollection;
        private readonly VpFileService _mediaFolderService = new VpFileService();

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Media;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Browse;
            }
        }

        /// <summary>
        ///     Raises the <see cref="E:Init" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void
            OnInit(EventArgs e)
        {
            base.OnInit(e);
            mediaPager.PageIndexClickEvent += pageIndex_Click;
            mediaPager.RecordsPerPage = Configuration.GetDefaultPageSize();

            lblMaxSize.Text = "Total size of the uploading files should be less than " +
                              Configuration.GetHttpRequestLength() / 1024 + "MB";

            _siteCollection = _siteService.GetSiteList();
        }

        /// <summary>
        ///     Raises the <see cref="E:Page.Load" /> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs" /> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Add))
                {
                    txtNewFolder.Enabled = false;
                    btnNewFolder.Enabled = false;
                }

                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Upload))
                {
                    FileUploadMulti.Enabled = false;
                    btnUpload.Enabled = false;
                }

                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
                {
                    btnDeleteFolder.Enabled = false;
                }
            }
        }

        protected void pageIndex_Click()
        {
            LoadMediaFiles();
        }

        protected void tvMediaFolder_SelectedNodeChanged(object sender, EventArgs e)
        {
            mediaPager.ResetCurrentPage();
            LoadMediaFiles();
        }

        /// <summary>
        ///     Creates the tree node and returns.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="namePath">The name path.</param>
        /// <returns>TreeNode.</returns>
        private static TreeNode CreateTreeNode(string nodeName, string namePath)
        {
            var newNode = new TreeNode(nodeName, namePath)
            {
                PopulateOnDemand = true,
                Expanded = false,
                ImageUrl = "~/Images/FileManager/ExplorerFolder.gif"
            };
            return newNode;
        }

        /// <summary>
        ///     Loads the media files from the selected path.
        /// </summary>
        private void LoadMediaFiles()
        {
            // Get the path
            if (tvMediaFolder.SelectedNode == null)
            {
                NotifyHelper.SetMessage("Please select a folder.", "error");
                return;
            }

            string path = tvMediaFolder.SelectedNode.Value;

            MediaPathInfo pathInfo = _mediaFolderService.GetFilteredFiles(
                path,
                Configuration.GetDefaultPageSize(),
                mediaPager.CurrentPageNumber,
                txtSearch.Text.Trim());
            if (pathInfo.MediaItems == null && mediaPager.CurrentPageNumber > 1)
            {
                pathInfo = _mediaFolderService.GetFilteredFiles(path, Configuration.GetDefaultPageSize(), mediaPager.CurrentPageNumber - 1, string.Empty);
                mediaPager.CurrentPageNumber = mediaPager.CurrentPageNumber - 1;
            }

            mediaPager.TotalRecords = pathInfo.TotalCount.Value;
            mediaPager.CreatePager();
            gvFiles.DataSource = pathInfo.MediaItems;
            gvFiles.DataBind();
        }

        /// <summary>
        ///     Handles the TreeNodePopulate event of the tvMediaFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.TreeNodeEventArgs" /> instance containing the event data.</param>
        protected void tvMediaFolder_TreeNodePopulate(object sender, TreeNodeEventArgs e)
        {
            switch (e.Node.Depth)
            {
                    // Depth of 0, indicates the root node.
                case 0:
                    MediaPathEntry[] rootPaths = _mediaFolderService.GetDirectories(string.Empty);
                    foreach (MediaPathEntry namePath in rootPaths)
                    {
                        if (AdminContext.IsSuperUser || namePath.Name == AdminContext.Current.Site.Code)
                        {
                            Site site = _siteCollection.FirstOrDefault(s => s.Code == namePath.Name);
                            var nodeName = namePath.Name;
                            if (site != null)
                            {
                                nodeName = string.Format("{0} ({1})", site.Name, site.Code);
                            }
                            var newNode = CreateTreeNode(nodeName, namePath.Path);
                            e.Node.ChildNodes.Add(newNode);
                        }
                    }
                    break;
                default:
                    MediaPathEntry[] paths = _mediaFolderService.GetDirectories(e.Node.Value);
                    foreach (MediaPathEntry namePath in paths)
                    {
                        var newNode = CreateTreeNode(namePath.Name, namePath.Path);
                        e.Node.ChildNodes.Add(newNode);
                    }
                    break;
            }

            if (!IsPostBack && e.Node.Depth == 0)
            {
                TreeNode rootNode = e.Node;
                if (rootNode.ChildNodes.Count > 0)
                {
                    for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                    {
                        if (rootNode.ChildNodes[i].Value.Split(Path.DirectorySeparatorChar).Last() == AdminContext.Current.Site.Code)
                        {
                            rootNode.ChildNodes[i].Expanded = true;
                            rootNode.ChildNodes[i].Selected = true;
                            LoadMediaFiles();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Handles the Click event of the btnNewFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected void btnNewFolder_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtNewFolder.Text.Trim()))
            {
                NotifyHelper.SetMessage("Please enter the folder name.", "error");
                return;
            }

            if (Path.IsPathRooted(txtNewFolder.Text.Trim()) || txtNewFolder.Text.Trim().Split('/', '\\').Contains(".."))
            {
                NotifyHelper.SetMessage("Please enter a folder name inside the selected folder.", "error");
                return;
            }

            TreeNode node = tvMediaFolder.SelectedNode;
            if (node == null)
            {
                NotifyHelper.SetMessage("Please select a node to create the folder.", "error");
                return;
            }

            _mediaFolderService.CreateDirectory(Path.Combine(node.Value, txtNewFolder.Text.Trim()));
            node.ChildNodes.Clear();
            node.PopulateOnDemand = true;
            txtNewFolder.Text = string.Empty;
        }

        /// <summary>
        ///     Handles the Click event of the btnDeleteFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected void btnDeleteFolder_Click(object sender, EventArgs e)
        {
            TreeNode node = tvMediaFolder.SelectedNode;
            if (node == null)
            {
                NotifyHelper.SetMessage("Please select a node to delete.", "error");
                return;
            }

            _mediaFolderService.DeleteDirectory(node.Value);
            TreeNode parentNode = node.Parent;

            if (parentNode != null)
            {
                parentNode.ChildNodes.Clear();
                parentNode.Expand();
                parentNode.PopulateOnDemand = true;
            }
        }

        /// <summary>
        ///     Handles the Click event of the btnUpload control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            HttpFileCollection hfc = Request.Files;
            if (hfc.Count <= 0 || string.IsNullOrEmpty(hfc[0].FileName))
            {
                NotifyHelper.SetMessage("Please select a file to upload.", "error");
                return;
            }

            TreeNode node = tvMediaFolder.SelectedNode;
            if (node == null)
            {
                NotifyHelper.SetMessage("Please select a folder to upload the file.", "error");
                return;
            }

            for (var i = 0; i < hfc.Count; i++)
            {
                HttpPostedFile uploadedFile = hfc[i];
                if (!string.IsNullOrEmpty(uploadedFile.FileName))
                {
                    var binary = new byte[uploadedFile.ContentLength];
                    uploadedFile.InputStream.Read(binary, 0, uploadedFile.ContentLength);

                    string fileExtension = Path.GetExtension(uploadedFile.FileName);
                    if (fileExtension != null && fileExtension.ToLower(CultureInfo.InvariantCulture) == ".zip")
                    {
                        _mediaFolderService.UploadZipFileAndExtractMedia(node.Value, binary);
                        node.ChildNodes.Clear();
                        node.Expanded = true;
                        MediaPathEntry[] paths = _mediaFolderService.GetDirectories(node.Value);
                        foreach (MediaPathEntry namePath in paths)
                        {
                            TreeNode newNode = CreateTreeNode(namePath.Name, namePath.Path);
                            node.ChildNodes.Add(newNode);
                        }
                    }
                    else
                    {
                        string fileName = Path.GetFileName(uploadedFile.FileName);
                        _mediaFolderService.UploadFile(binary, fileName, node.Value);
                    }
                }
            }

            NotifyHelper.SetMessage("Files uploaded successfully.", "ok");
            LoadMediaFiles();
        }

        /// <summary>
        ///     Handles the Command event of the lbtnDownload control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs" /> instance containing the event data.</param>
        protected void lbtnDownload_Command(object sender, CommandEventArgs e)
        {
            string folderPath = tvMediaFolder.SelectedNode.Value;

            byte[] binary = _mediaFolderService.GetFile(Path.Combine(folderPath, e.CommandName));

            if (binary == null)
            {
                NotifyHelper.SetMessage("Could not find the specified file.", "error");
                return;
            }

            Response.ContentType = "application/octet-stream";
            Response.AppendHeader("Content-Disposition", "attachment; filename=" + e.CommandName);
            Response.BinaryWrite(binary);
            Response.End();
        }

        /// <summary>
        ///     Handles the Command event of the ibtnDelete control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs" /> instance containing the event data.</param>
        protected void ibtnDelete_Command(object sender, CommandEventArgs e)
        {
            _mediaFolderService.DeleteFile(Path.Combine(
                tvMediaFolder.SelectedNode.Value,
                e.CommandName));

            LoadMediaFiles();
        }

        /// <summary>
        ///     Handles the Command event of the ibtnRename control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs" /> instance containing the event data.</param>
        protected void ibtnRename_Command(object sender, CommandEventArgs e)
        {
            gvFiles.EditIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
            LoadMediaFiles();
        }

        /// <summary>
        ///     Handles the Command event of the ibtnRenameCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs" /> instance containing the event data.</param>
        protected void ibtnRenameCancel_Command(object sender, CommandEventArgs e)
        {
            gvFiles.EditIndex = -1;
            LoadMediaFiles();
        }

        /// <summary>
        ///     Handles the Command event of the ibtnRenameOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs" /> instance containing the event data.</param>
        protected void ibtnRenameOk_Command(object sender, CommandEventArgs e)
        {
            string folderPath = tvMediaFolder.SelectedNode.Value;
            int rowIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
            var fileNameTextBox = gvFiles.Rows[rowIndex].FindControl("txtFileName") as TextBox;

            if (fileNameTextBox != null)
            {
                string newFileName = fileNameTextBox.Text.Trim();
                string oldPath = Path.Combine(folderPath, e.CommandName);
                string newPath = Path.Combine(folderPath, newFileName);
                _mediaFolderService.RenameFile(oldPath, newPath);
            }

            gvFiles.EditIndex = -1;
            LoadMediaFiles();
        }

        protected void btnViewAll_Click(object sender, EventArgs e)
        {
            mediaPager.ResetCurrentPage();
            txtSearch.Text = string.Empty;
            LoadMediaFiles();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            mediaPager.ResetCurrentPage();
            LoadMediaFiles();
        }

        /// <summary>
        ///     Handles the RowDataBound event of the gvFiles control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="GridViewRowEventArgs" /> instance containing the event data.</param>
        protected void gvFiles_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var deleteButton = e.Row.FindControl("ibtnDelete") as ImageButton;
            if (deleteButton != null)
            {
                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
                {
                    deleteButton.Enabled = false;
                    deleteButton.CssClass += " disabled";
                }
            }

            var renameButton = e.Row.FindControl("ibtnRename") as ImageButton;
            if (renameButton != null)
            {
                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Edit))
                {
                    renameButton.Enabled = false;
                    renameButton.CssClass += " disabled";
                }
            }
        }
    }
}
