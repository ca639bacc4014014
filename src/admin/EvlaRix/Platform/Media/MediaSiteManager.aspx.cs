/*
 * Runs an admin page for browsing and managing media folders: a tree of site folders drives two
 * paged grids, one of files and one of subfolders, and buttons create and delete folders and
 * upload, rename and delete files. Tree clicks, grid folder links, search and pager clicks all end
 * in LoadMediaFiles and LoadMediaFolders. These fetch a filtered listing from the remote media
 * service only when the selected path or search text differs from the pair cached in ViewState,
 * and otherwise page through the cached list in memory. Changing actions call InValidateFiles or
 * InValidateFolders first so the next load fetches again. On the first request the current site's
 * folder is selected and loaded automatically, and AdminContext permissions disable controls the
 * user may not use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Transactions;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.VpMediaServiceReference;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web;
using EvlaRix.ModuleAdmin;
using System.Globalization;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.Platform.Media
{
    public partial class MediaSiteManager : VerticalPlatform.Admin.Web.UI.PageBase
    {
        #region Service References

        /// <summary>
        /// Source of the site list, which is queried once per request in OnInit.
        /// </summary>
        private readonly SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        /// <summary>
        /// Remote media service client, created with the configured token. Every folder and file
        /// operation on this page goes through it.
        /// </summary>
        private readonly VpMediaService _mediaSiteService = new VpMediaService { AuthenticationValue = new Authentication { Token = Configuration.GetMediaSiteAuthToken() } };
        /// <summary>
        /// Local media service, used only to resolve the site's media path when building zoom
        /// links.
        /// </summary>
        private readonly MediaService _mediaService = new MediaService();
        /// <summary>
        /// All sites, loaded in OnInit. TreeNodePopulate matches each site's Code against top-level
        /// folder names to label nodes.
        /// </summary>
        private SiteCollection _siteCollection;
        #endregion

        #region Constants

        /// <summary>
        /// Suffixes added to the grids' empty-data text: this one when no search term is stored,
        /// the next one when a search found nothing.
        /// </summary>
        private const string noDataOnSearchEmpty = " If you want to search the entire contents of the folder, please use the search box above.";
        private const string noDataOnSearch = " Please refine your search criteria, and try again.";
        /// <summary>
        /// ViewState keys for the two listing caches. Each cache stores the path and trimmed search
        /// text it was fetched for, plus the fetched result, so later postbacks can page without
        /// calling the service again.
        /// </summary>
        private const string MediaFilesRawPathViewStateKey = "MediaFilesRawPath";
        private const string FilesSearchParameterViewStateKey = "FilesSearchParameter";
        private const string MediaFilesInformationViewStateKey = "MediaFilesInformation";
        private const string MediaFoldersRawPathViewStateKey = "MediaFoldersRawPath";
        private const string FoldersSearchParameterViewStateKey = "FoldersSearchParameter";
        private const string MediaFoldersInformationViewStateKey = "MediaFoldersInformation";
        #endregion

        /// <summary>
        /// Returning subsystem code
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.MediaSiteManager; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.List; }
        }


        /// <summary>
        /// Sort choice kept in ViewState. It reads FileName until a value has been stored.
        /// </summary>
        private MediaSiteSortBy SortBy
        {
            get
            {
                MediaSiteSortBy option = MediaSiteSortBy.FileName;

                if (ViewState["SortBy"] != null)
                {
                    option = (MediaSiteSortBy)ViewState["SortBy"];
                }

                return option;

            }
            set { ViewState["SortBy"] = value; }
        }

        /// <summary>
        /// Breadcrumb HTML last shown in lblFilePath. It is rebuilt by UpdateBreadcrumbPath and by
        /// the automatic selection on the first request.
        /// </summary>
        private string ExplorePath
        {
            get { return (string)ViewState["ExplorePath"]; }
            set { ViewState["ExplorePath"] = value; }
        }

        /// <summary>
        /// Path the cached file listing was fetched for. It is empty when nothing is cached or
        /// after InValidateFiles, so it no longer matches the selected node's value and
        /// LoadMediaFiles fetches again.
        /// </summary>
        private string MediaFilesRawPath
        {
            get
            {
                string mediaFilesRawPath = "";
                if (ViewState[MediaFilesRawPathViewStateKey] != null)
                {
                    mediaFilesRawPath = (string)ViewState[MediaFilesRawPathViewStateKey];
                }
                return mediaFilesRawPath;
            }
            set { ViewState[MediaFilesRawPathViewStateKey] = value; }
        }

        /// <summary>
        /// Trimmed search text the cached file listing was fetched with. When unset it reads as an
        /// empty string, never null.
        /// </summary>
        private string FilesSearchParameter
        {
            get
            {
                string filesSearchParameter = "";
                if (ViewState[FilesSearchParameterViewStateKey] != null)
                {
                    filesSearchParameter = (string)ViewState[FilesSearchParameterViewStateKey];
                }
                return filesSearchParameter;
            }
            set { ViewState[FilesSearchParameterViewStateKey] = value; }
        }

        /// <summary>
        /// Cached file listing. When ViewState holds none, a new empty MediaPathInfo is returned,
        /// and it is not stored until assigned.
        /// </summary>
        private MediaPathInfo MediaFilesInformation
        {
            get
            {
                MediaPathInfo mediaFilesInformation = new MediaPathInfo();
                if (ViewState[MediaFilesInformationViewStateKey] != null)
                {
                    mediaFilesInformation = (MediaPathInfo)ViewState[MediaFilesInformationViewStateKey];
                }
                return mediaFilesInformation;
            }
            set { ViewState[MediaFilesInformationViewStateKey] = value; }
        }

        /// <summary>
        /// Folder version of MediaFilesRawPath. It is compared with the path that LoadMediaFolders
        /// is given or takes from the tree.
        /// </summary>
        private string MediaFoldersRawPath
        {
            get
            {
                string mediaFoldersRawPath = "";
                if (ViewState[MediaFoldersRawPathViewStateKey] != null)
                {
                    mediaFoldersRawPath = (string)ViewState[MediaFoldersRawPathViewStateKey];
                }
                return mediaFoldersRawPath;
            }
            set { ViewState[MediaFoldersRawPathViewStateKey] = value; }
        }

        private string FoldersSearchParameter
        {
            get
            {
                string foldersSearchParameter = "";
                if (ViewState[FoldersSearchParameterViewStateKey] != null)
                {
                    foldersSearchParameter = (string)ViewState[FoldersSearchParameterViewStateKey];
                }
                return foldersSearchParameter;
            }
            set { ViewState[FoldersSearchParameterViewStateKey] = value; }
        }

        /// <summary>
        /// Cached folder listing, read the same way as MediaFilesInformation.
        /// </summary>
        private MediaPathInfo MediaFoldersInformation
        {
            get
            {
                MediaPathInfo mediaFoldersInformation = new MediaPathInfo();
                if (ViewState[MediaFoldersInformationViewStateKey] != null)
                {
                    mediaFoldersInformation = (MediaPathInfo)ViewState[MediaFoldersInformationViewStateKey];
                }
                return mediaFoldersInformation;
            }
            set { ViewState[MediaFoldersInformationViewStateKey] = value; }
        }

        /// <summary>
        /// This wiring runs on every request, before ViewState is restored, so pager events still
        /// fire on postback. Both pagers use the same configured page size that the two load
        /// methods use for slicing.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            mediaPager.PageIndexClickEvent += pageIndex_Click;
            mediaPager.RecordsPerPage = Configuration.GetMediaPageSize();

            mediaFolderPager.PageIndexClickEvent += folderPageIndex_Click;
            mediaFolderPager.RecordsPerPage = Configuration.GetMediaPageSize();

            // The request length limit is divided by 1024 for display, so a limit of 10240 is
            // shown as 10MB.
            lblMaxSize.Text = "Total size of the uploading files should be less than " + (Configuration.GetHttpRequestLength() / 1024).ToString(CultureInfo.CurrentCulture) + "MB";

            _siteCollection = _siteService.GetSiteList();
        }

        /// <summary>
        /// On the first request only, disables the controls for actions the user may not perform.
        /// The Enabled state then travels in ViewState on later postbacks. The files view is shown
        /// first.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Add))
                {
                    txtFolderName.Enabled = false;
                    btnCreateFolder.Enabled = false;
                }

                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Upload))
                {
                    FileUploadMulti.Enabled = false;
                    btnUpload.Enabled = false;
                    chkResizeImage.Enabled = false;
                }

                if (!AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
                {
                    btnDeleteFolder.Enabled = false;
                }


                MainView.ActiveViewIndex = 0;
            }
        }

        /// <summary>
        /// Pager callbacks reload from the cached listing, using the pager's new CurrentPageNumber.
        /// </summary>
        protected void pageIndex_Click()
        {
            LoadMediaFiles();
        }

        protected void folderPageIndex_Click()
        {
            LoadMediaFolders();
        }

        /// <summary>
        /// Handles a click in the tree. It clears the search and returns both grids to page one, so
        /// the new folder is listed unfiltered.
        /// </summary>
        protected void tvMediaSite_SelectedNodeChanged(object sender, EventArgs e)
        {
            txtSearch.Text = String.Empty;
            mediaPager.ResetCurrentPage();
            mediaFolderPager.ResetCurrentPage();

            TreeNode selectedNode = tvMediaSite.SelectedNode;

            // When the selected node is a site node or one level below it, the children of every
            // sibling are cleared, so only the selected branch shows subfolders.
            if (selectedNode.Parent.Depth <= 1)
            {
                foreach (TreeNode item in selectedNode.Parent.ChildNodes)
                {
                    item.ChildNodes.Clear();
                }
            }

            // The order matters: the tree is rebuilt before the breadcrumb walks the node's
            // parents, and both loads read tvMediaSite.SelectedNode.
            LoadLevelTwoFileTree(selectedNode);
            UpdateBreadcrumbPath(selectedNode);
            LoadMediaFiles();
            LoadMediaFolders();
        }

        /// <summary>
        /// Rebuilds a node's children. The root is filled with site nodes through the populate
        /// handler, a site node (parent at depth 0) gets its direct subfolders from the service,
        /// and a deeper node is left with no children. The node is selected in every case.
        /// </summary>
        private void LoadLevelTwoFileTree(TreeNode parentNode)
        {
            parentNode.ChildNodes.Clear();
            if (parentNode.Parent == null)
            {
                tvMediaSite_TreeNodePopulate(tvMediaSite, new TreeNodeEventArgs(parentNode));
            }
            else if (parentNode.Parent.Depth == 0)
            {
                var directories = _mediaSiteService.GetDirectories(parentNode.Value);
                foreach (var directory in directories)
                {
                    TreeNode treeNode = CreateTreeNode(directory.Name, directory.Path);
                    parentNode.ChildNodes.Add(treeNode);
                }
                parentNode.Expanded = true;
            }
            parentNode.Selected = true;
        }

        /// <summary>
        /// Builds the breadcrumb by walking from the node up to the root and prepending each
        /// ancestor, with the starting node in bold. For images under site ABC under root Media,
        /// the result is Media &gt; ABC &gt; &lt;b&gt;images&lt;/b&gt;.
        /// </summary>
        private void UpdateBreadcrumbPath(TreeNode selectedNode)
        {
            ExplorePath = string.Empty;
            TreeNode selectedTempNode = selectedNode;

            while (selectedNode != null)
            {
                if (selectedNode == selectedTempNode)
                {
                    ExplorePath = "<b>" + selectedNode.Text + "</b>" + ExplorePath;
                }
                else
                {
                    ExplorePath = selectedNode.Text + " > " + ExplorePath;
                }

                selectedNode = selectedNode.Parent;
            }

            lblFilePath.Text = ExplorePath;
        }

        /// <summary>
        /// Nodes are created expanded with PopulateOnDemand off, so the tree never posts back to
        /// fill them. Their children come only from LoadLevelTwoFileTree, the populate handler or
        /// lbtnFolderName_Click.
        /// </summary>
        private static TreeNode CreateTreeNode(string nodeName, string namePath)
        {
            TreeNode treeNode = new TreeNode(nodeName, namePath);
            treeNode.PopulateOnDemand = false;
            treeNode.Expanded = true;
            treeNode.Selected = true;
            treeNode.ImageUrl = "~/Images/FileManager/ExplorerFolder.gif";
            return treeNode;
        }

        /// <summary>
        /// Loads the selected folder's files into gvFiles. It fetches the listing again when the
        /// path or trimmed search text differs from the cached pair, otherwise it reuses the
        /// ViewState copy. It then shows one page of the list and sets the zoom paths.
        /// </summary>
        private void LoadMediaFiles()
        {
            var selectedPath = tvMediaSite.SelectedNode.Value;

            if (!MediaFilesRawPath.Equals(selectedPath) || !FilesSearchParameter.Equals(txtSearch.Text.Trim()))
            {
                // Always requests page 1 with the page size. Later pages are cut from this cached
                // result in memory below.
                MediaFilesInformation = _mediaSiteService.GetFilteredFiles(selectedPath, Configuration.GetMediaPageSize(), 1, txtSearch.Text.Trim());
                MediaFilesRawPath = selectedPath;
                FilesSearchParameter = txtSearch.Text.Trim();
            }

            // Page numbers start at 1. With a page size of 20, page 3 skips 40 entries, and page 0
            // is treated as the first page.
            int recordSkipNumber = 0;
            if (mediaPager.CurrentPageNumber > 0)
                recordSkipNumber = Configuration.GetMediaPageSize() * (mediaPager.CurrentPageNumber - 1);

            // Select(p => p) yields the same entry objects, so the Path assignments below change
            // the entries inside MediaFilesInformation that are then bound to the grid.
            IEnumerable<MediaPathEntry> filesToWrite =
                MediaFilesInformation.MediaItems.Skip(recordSkipNumber).Take(Configuration.GetMediaPageSize()).Select(p => p);

            var recordsCount = MediaFilesInformation.TotalCount.Value;

            mediaPager.TotalRecords = recordsCount;
            mediaPager.CreatePager();

            // Add Zoom URL
            if (MediaFilesInformation.TotalCount != 0)
            {
                // Splits the node value on backslashes, and on '/' instead if that gives fewer
                // parts than the node's depth. Counting back depth parts from the end finds the
                // site folder: for media/ABC/images at depth 2, the parts are media, ABC and
                // images, and currentFolder is parts[1], ABC.
                string[] folderNames = selectedPath.Replace("\\", "|").Split('|');
                int selectedNodeDepth = tvMediaSite.SelectedNode.Depth;
                if (folderNames.Length < selectedNodeDepth)
                {
                    folderNames = selectedPath.Split('/');
                }

                string currentFolder = folderNames[folderNames.Length - selectedNodeDepth];
                // Zoom links are built only when that folder matches the current admin site's
                // code. Otherwise the Path of every shown entry is cleared.
                if (AdminContext.Current.Site.Code == currentFolder)
                {
                    string currentPath = string.Empty;
                    // Joins the segments after the site folder with '/'. For media/ABC/images/x at
                    // depth 3, the loop runs over indexes 3 and 4 and yields images/x. At depth 1
                    // it does not run, and currentPath stays empty.
                    for (int pathIndex = folderNames.Length - (selectedNodeDepth - 2); pathIndex <= folderNames.Length; pathIndex++)
                    {
                        if (string.IsNullOrEmpty(currentPath))
                        {
                            currentPath = folderNames[pathIndex - 1];
                        }
                        else
                        {
                            currentPath = currentPath + "/" + folderNames[pathIndex - 1];
                        }
                    }

                    string siteMediaPath = _mediaService.GetSiteMediaPath(AdminContext.Current.Site);
                    // currentPath is appended straight to the site media path, with no separator
                    // added here.
                    string rootPath = siteMediaPath + currentPath;

                    if (filesToWrite != null)
                        foreach (var finfo in filesToWrite)
                        {
                            // Only names with exactly one dot and a zoomable extension get a path.
                            // photo.jpg becomes rootPath/photo.jpg, while my.photo.jpg and readme
                            // get an empty Path.
                            var nameParts = finfo.Name.Split('.');
                            if (nameParts.Length == 2 && IsImageFileForZoom('.' + nameParts[1]))
                                finfo.Path = rootPath + "/" + finfo.Name;
                            else
                                finfo.Path = string.Empty;
                        }
                }
                else
                {
                    if (filesToWrite != null)
                        foreach (var finfo in filesToWrite)
                        {
                            finfo.Path = string.Empty;
                        }
                }
            }
            var filesEmptyData = "Our initial check for the first 1000 records in this folder found \"0\" files in it.";
            // The suffix depends on the search text stored with the cache, which equals the
            // trimmed text box after the check above.
            if (FilesSearchParameter != "")
            {
                gvFiles.EmptyDataText = filesEmptyData + noDataOnSearch;
            }
            else
            {
                gvFiles.EmptyDataText = filesEmptyData + noDataOnSearchEmpty;
            }

            gvFiles.DataSource = filesToWrite;
            gvFiles.DataBind();
        }

        /// <summary>
        /// Loads subfolders into gvFolders using the same cache-then-page scheme as LoadMediaFiles.
        /// A caller can pass a path other than the selected node's value, as lbtnFolderName_Click
        /// does.
        /// </summary>
        private void LoadMediaFolders(string path = null)
        {
            if (string.IsNullOrEmpty(path))
                path = tvMediaSite.SelectedNode.Value;

            if (!MediaFoldersRawPath.Equals(path) || !FoldersSearchParameter.Equals(txtSearch.Text.Trim()))
            {
                MediaFoldersInformation = _mediaSiteService.GetFilteredFolders(path, Configuration.GetMediaPageSize(), 1, txtSearch.Text.Trim());
                MediaFoldersRawPath = path;
                FoldersSearchParameter = txtSearch.Text.Trim();
            }

            int recordSkipNumber = 0;
            if (mediaFolderPager.CurrentPageNumber > 0)
                recordSkipNumber = Configuration.GetMediaPageSize() * (mediaFolderPager.CurrentPageNumber - 1);

            IEnumerable<MediaPathEntry> foldersToWrite =
                MediaFoldersInformation.MediaItems.Skip(recordSkipNumber).Take(Configuration.GetMediaPageSize()).Select(p => p);

            var recordsCount = MediaFoldersInformation.TotalCount.Value;
            var filesEmptyData = "Our initial check for the first 1000 records in this folder found \"0\" folders in it.";
            if (FoldersSearchParameter != "")
            {
                gvFolders.EmptyDataText = filesEmptyData + noDataOnSearch;
            }
            else
            {
                gvFolders.EmptyDataText = filesEmptyData + noDataOnSearchEmpty;
            }

            // The pager is rebuilt after TotalRecords is set, so its page links reflect the cached
            // count.
            mediaFolderPager.TotalRecords = recordsCount;
            mediaFolderPager.CreatePager();

            gvFolders.DataSource = foldersToWrite;
            gvFolders.DataBind();
        }

        /// <summary>
        /// Fills tree nodes. Nodes deeper than depth 1 are only selected, the root gets one child
        /// per visible top-level folder, and a site node gets nothing here. On the first request,
        /// root handling also selects and loads the current site.
        /// </summary>
        protected void tvMediaSite_TreeNodePopulate(object sender, TreeNodeEventArgs e)
        {
            if (e.Node.Depth > 1)
            {
                e.Node.Selected = true;
                return;
            }

            switch (e.Node.Depth)
            {
                case 0:
                    // Top-level folders are site folders. A user who is not a super user sees only
                    // the folder named with the current site's code.
                    MediaPathEntry[] directories = _mediaSiteService.GetDirectories(string.Empty);
                    List<TreeNode> nodeNames = new List<TreeNode>();

                    foreach (var namePath in directories)
                    {
                        if (AdminContext.IsSuperUser || namePath.Name == AdminContext.Current.Site.Code)
                        {
                            var site = _siteCollection.FirstOrDefault(s => s.Code == namePath.Name);
                            string text = namePath.Name;
                            if (site != null)
                            {
                                // The label is Name (Code) when a site with that code exists,
                                // otherwise the raw folder name. Nodes are then sorted by this
                                // label.
                                text = $"{site.Name} ({site.Code})";
                            }
                            TreeNode treeNode = CreateTreeNode(text, namePath.Path);
                            nodeNames.Add(treeNode);
                        }
                    }

                    var orderedByTextNodeNames = nodeNames.OrderBy(site => site.Text);

                    // Children are cleared before adding, so repeated filling through
                    // LoadLevelTwoFileTree does not duplicate site nodes.
                    e.Node.ChildNodes.Clear();

                    foreach (var nodeName in orderedByTextNodeNames)
                    {
                        e.Node.ChildNodes.Add(nodeName);
                    }

                    break;
            }

            // Automatic selection on the first request: finds the first site node whose last path
            // segment equals the current site code, loads its subfolders, selects it, sets the
            // breadcrumb and loads both grids.
            if (!IsPostBack && e.Node.Depth == 0)
            {
                TreeNode tn = e.Node;
                if (tn.ChildNodes.Count > 0)
                {
                    // The separator starts as '/' and switches to the platform separator once any
                    // value seen contains a backslash. It is not switched back for later nodes.
                    char separator = '/';
                    for (int i = 0; i < tn.ChildNodes.Count; i++)
                    {
                        if (tn.ChildNodes[i].Value.Contains("\\"))
                        {
                            separator = Path.DirectorySeparatorChar;
                        }
                        if (tn.ChildNodes[i].Value.Split(separator).Last() == AdminContext.Current.Site.Code)
                        {
                            if (tn.ChildNodes[i].Depth == 1)
                            {
                                MediaPathEntry[] directories = _mediaSiteService.GetDirectories(tn.ChildNodes[i].Value);
                                foreach (var namePath in directories)
                                {
                                    TreeNode treeNode = CreateTreeNode(namePath.Name, namePath.Path);
                                    tn.ChildNodes[i].ChildNodes.Add(treeNode);
                                }
                            }
                            tn.ChildNodes[i].Expanded = true;
                            tn.ChildNodes[i].Selected = true;

                            ExplorePath = tn.Text + " > <b>" + tn.ChildNodes[i].Text + "</b>";
                            lblFilePath.Text = ExplorePath;

                            LoadMediaFolders();
                            LoadMediaFiles();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a lowercased folder under the selected node. Empty names, rooted paths and names
        /// with a .. segment are rejected first, so the new folder stays inside the selected one.
        /// </summary>
        protected void btnCreateFolder_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtFolderName.Text.Trim()))
            {
                NotifyHelper.SetMessage("Please enter the folder name.", "error");
                return;
            }

            if (Path.IsPathRooted(txtFolderName.Text.Trim()) || txtFolderName.Text.Trim().Split('/', '\\').Contains(".."))
            {
                NotifyHelper.SetMessage("Please enter a folder name inside the selected folder.", "error");
                return;
            }

            var selectedNode = tvMediaSite.SelectedNode;

            if (selectedNode == null)
            {
                NotifyHelper.SetMessage("Please select a node to create the folder.", "error");
                return;
            }

            // After creation the node's children are rebuilt (only site nodes gain subfolders
            // there), and the folder cache is cleared so the grid fetches again.
            _mediaSiteService.CreateDirectory(Path.Combine(selectedNode.Value, txtFolderName.Text.Trim().ToLower()));
            LoadLevelTwoFileTree(selectedNode);
            txtFolderName.Text = string.Empty;
            InValidateFolders();
            LoadMediaFolders();
        }

        /// <summary>
        /// Deletes the selected folder, then shows its parent: both caches are cleared, and the
        /// parent's children, the breadcrumb and both grids are reloaded. If the selected node has
        /// no parent, nothing is refreshed after the delete.
        /// </summary>
        protected void btnDeleteFolder_Click(object sender, EventArgs e)
        {
            var selectedNode = tvMediaSite.SelectedNode;

            if (selectedNode == null)
            {
                NotifyHelper.SetMessage("Please select a node to delete.", "error");
                return;
            }

            _mediaSiteService.DeleteDirectory(selectedNode.Value);

            var parentNode = selectedNode.Parent;

            if (parentNode != null)
            {
                LoadLevelTwoFileTree(parentNode);
                UpdateBreadcrumbPath(parentNode);
                InValidateFolders();
                InValidateFiles();
                LoadMediaFolders();
                LoadMediaFiles();
            }
        }

        /// <summary>
        /// Uploads every posted file to the selected folder. If the first posted file has no name,
        /// the whole upload is refused.
        /// </summary>
        protected void btnUpload_Click(object sender, EventArgs e)
        {

            HttpFileCollection uploadImgFile = Request.Files;
            if (uploadImgFile.Count > 0 && !String.IsNullOrEmpty(uploadImgFile[0].FileName))
            {
                var treeNode = tvMediaSite.SelectedNode;
                if (treeNode == null)
                {
                    NotifyHelper.SetMessage("Please select a folder to upload the file.", "error");
                    return;
                }

                // The content type comes from the last backslash-separated segment of the node
                // value. A number naming an existing site gives Site, a number with no matching
                // site gives Asset, and any other segment is parsed as a ContentType name,
                // ignoring case.
                var contentType = ContentType.Asset;
                var selectedValue = treeNode.Value.Split('\\').LastOrDefault();
                int siteId;
                if (int.TryParse(selectedValue, out siteId))
                {
                    var siteService = ServiceFactory.CreateService<SiteService>();
                    var selectedSite = siteService.GetSite(siteId);
                    contentType = selectedSite != null ? ContentType.Site : ContentType.Asset;
                }
                else
                {
                    Enum.TryParse(selectedValue, true, out contentType);
                }

                bool uploadFailed = false;
                for (int i = 0; i < uploadImgFile.Count; i++)
                {
                    var uploadedFile = uploadImgFile[i];
                    if (!String.IsNullOrEmpty(uploadedFile.FileName))
                    {
                        // Names are lowercased before the file name, extension and base name are
                        // split out.
                        string fileName = Path.GetFileName(uploadedFile.FileName.ToLower());
                        string fileExt = Path.GetExtension(fileName);
                        string contentName = Path.GetFileNameWithoutExtension(fileName.ToLower());

                        bool isImageFile = IsImageFile(fileExt);

                        // The buffer is sized to ContentLength and filled from the input stream
                        // with one Read call.
                        byte[] uploadBytes = new byte[uploadedFile.ContentLength];
                        uploadedFile.InputStream.Read(uploadBytes, 0, uploadedFile.ContentLength);
                        // Images go to the image upload with the resize flag and content type, and
                        // .zip files are extracted by the service with the same options. Any other
                        // file is stored as it is under its lowercased name.
                        if (isImageFile)
                        {
                            try
                            {
                                _mediaSiteService.UploadImageFile(uploadBytes, contentName, fileExt, treeNode.Value,
                                    chkResizeImage.Checked, (int)contentType);
                            }
                            catch (ArgumentOutOfRangeException argumentOutOfRangeException)
                            {
                                // Only an out-of-range error from the image upload is caught. It
                                // is reported, it suppresses the success message, and the loop
                                // goes on to the next file. Other errors propagate.
                                NotifyHelper.SetMessage(argumentOutOfRangeException.Message, "error");
                                uploadFailed = true;
                            }
                        }
                        else
                        {
                            if (fileExt != null && fileExt.ToLower(CultureInfo.InvariantCulture) == ".zip")
                            {
                                _mediaSiteService.UploadZipFileAndExtractMedia(treeNode.Value, uploadBytes, chkResizeImage.Checked, (int)contentType);
                            }
                            else
                            {
                                _mediaSiteService.UploadFile(uploadBytes, fileName, treeNode.Value);
                            }
                        }
                    }
                }
                if (!uploadFailed)
                {
                    NotifyHelper.SetMessage("Files uploaded successfully.", "ok");
                }

                // The file cache is cleared and the pager reset even if an image failed, so the
                // uploaded files appear.
                InValidateFiles();
                LoadMediaFiles();
            }
            else
            {
                NotifyHelper.SetMessage("Please select a file to upload.", "error");
            }
        }

        /// <summary>
        /// Image check for uploads: .jpeg, .jpg, .png and .gif, in any case. All other extensions
        /// are handled as plain files or zips.
        /// </summary>
        private bool IsImageFile(string fileExtension)
        {
            var isImageFile = false;
            switch (fileExtension.ToLowerInvariant())
            {
                case ".jpeg":
                    isImageFile = true;
                    break;
                case ".jpg":
                    isImageFile = true;
                    break;
                case ".png":
                    isImageFile = true;
                    break;
                case ".gif":
                    isImageFile = true;
                    break;
            }
            return isImageFile;
        }

        /// <summary>
        /// Check for zoom links: the upload image set plus .tif and .bmp, matched without regard to
        /// case. The caller passes a dot plus the text after the single dot.
        /// </summary>
        private bool IsImageFileForZoom(string fileExtension)
        {
            var isNeedZoom = false;
            switch (fileExtension.ToLowerInvariant())
            {
                case ".jpeg":
                    isNeedZoom = true;
                    break;
                case ".jpg":
                    isNeedZoom = true;
                    break;
                case ".png":
                    isNeedZoom = true;
                    break;
                case ".gif":
                    isNeedZoom = true;
                    break;
                case ".tif":
                    isNeedZoom = true;
                    break;
                case ".bmp":
                    isNeedZoom = true;
                    break;
            }
            return isNeedZoom;
        }

        /// <summary>
        /// Search resets both pagers. The new trimmed text then differs from the cached parameter,
        /// so both loads fetch again.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            mediaPager.ResetCurrentPage();
            mediaFolderPager.ResetCurrentPage();
            LoadMediaFiles();
            LoadMediaFolders();
        }

        /// <summary>
        /// Clearing the text makes it differ from any stored search term, so both listings are
        /// fetched again unfiltered.
        /// </summary>
        protected void btnViewAll_Click(object sender, EventArgs e)
        {
            mediaPager.ResetCurrentPage();
            mediaFolderPager.ResetCurrentPage();
            txtSearch.Text = String.Empty;
            LoadMediaFiles();
            LoadMediaFolders();
        }

        /// <summary>
        /// CommandName carries the file name, which is combined with the selected node's value to
        /// form the path to delete.
        /// </summary>
        protected void ibtnDelete_Command(object sender, CommandEventArgs e)
        {
            _mediaSiteService.DeleteFile(Path.Combine(tvMediaSite.SelectedNode.Value, e.CommandName));
            InValidateFiles();
            LoadMediaFiles();
        }

        /// <summary>
        /// CommandArgument is the index of the row to put into edit mode. Rebinding from the cache
        /// shows the edit template.
        /// </summary>
        protected void ibtnRename_Command(object sender, CommandEventArgs e)
        {
            gvFiles.EditIndex = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
            LoadMediaFiles();
        }

        protected void ibtnRenameCancel_Command(object sender, CommandEventArgs e)
        {
            gvFiles.EditIndex = -1;
            LoadMediaFiles();
        }

        /// <summary>
        /// Reads the new name from the txtFileName box in the row at the CommandArgument index,
        /// lowercases it and renames the file within the same folder. The old name comes from
        /// CommandName. Edit mode is then ended and the cache cleared.
        /// </summary>
        protected void ibtnRenameOk_Command(object sender, CommandEventArgs e)
        {
            string path = tvMediaSite.SelectedNode.Value;
            int index = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
            TextBox fileName = (TextBox)gvFiles.Rows[index].FindControl("txtFileName");
            string newFileName = fileName.Text.Trim().ToLower();

            string oldFilePath = Path.Combine(path, e.CommandName);
            string newFilePath = Path.Combine(path, newFileName.ToLower());

            _mediaSiteService.RenameFile(oldFilePath, newFilePath);

            gvFiles.EditIndex = -1;
            InValidateFiles();
            LoadMediaFiles();
        }

        /// <summary>
        /// Runs for each bound row, and rows without the buttons are skipped by the null checks.
        /// Delete needs Delete permission, and rename needs Update permission.
        /// </summary>
        protected void gvFiles_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ImageButton deleteImageButton = e.Row.FindControl("ibtnDelete") as ImageButton;
            if (deleteImageButton != null && !AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
            {
                deleteImageButton.Enabled = false;
                deleteImageButton.CssClass += " disabled";
            }

            ImageButton renameImageButton = e.Row.FindControl("ibtnRename") as ImageButton;
            if (renameImageButton != null && !AdminContext.IsAuthorized(Subsystem, AdminOperation.Update))
            {
                renameImageButton.Enabled = false;
                renameImageButton.CssClass += " disabled";
            }
        }

        /// <summary>
        /// Same permission rules as gvFiles_RowDataBound, applied to the folder grid's buttons.
        /// </summary>
        protected void gvFolders_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ImageButton deleteImageButton = e.Row.FindControl("ibtnDelete") as ImageButton;
            if (deleteImageButton != null && !AdminContext.IsAuthorized(Subsystem, AdminOperation.Delete))
            {
                deleteImageButton.Enabled = false;
                deleteImageButton.CssClass += " disabled";
            }

            ImageButton renameImageButton = e.Row.FindControl("ibtnRename") as ImageButton;
            if (renameImageButton != null && !AdminContext.IsAuthorized(Subsystem, AdminOperation.Update))
            {
                renameImageButton.Enabled = false;
                renameImageButton.CssClass += " disabled";
            }
        }

        /// <summary>
        /// Opens a folder clicked in the folder grid, identified by the link's text and its path
        /// attribute. An existing child node with that text is selected; otherwise the selected
        /// node's children are replaced by one new node for the folder. Folders load from the
        /// link's path, while files and the breadcrumb follow the tree's selected node.
        /// </summary>
        protected void lbtnFolderName_Click(object sender, EventArgs e)
        {
            LinkButton ddl = sender as LinkButton;
            var text = ddl.Text.Trim();
            var nodePath = ddl.Attributes["path"].Trim();
            var selectedNode = tvMediaSite.SelectedNode;
            var selected = false;
            foreach (TreeNode node in selectedNode.ChildNodes)
            {
                if (node.Text == text)
                {
                    node.Selected = true;
                    selected = true;
                    break;
                }
            }

            if (!selected)
            {
                TreeNode treeNode = CreateTreeNode(text, nodePath);
                selectedNode.ChildNodes.Clear();
                selectedNode.ChildNodes.Add(treeNode);
            }

            txtSearch.Text = String.Empty;
            mediaPager.ResetCurrentPage();
            mediaFolderPager.ResetCurrentPage();
            UpdateBreadcrumbPath(tvMediaSite.SelectedNode);
            LoadMediaFolders(nodePath);
            LoadMediaFiles();
        }

        /// <summary>
        /// Switches to the folders view (index 1) and moves the MediaTabSelected class from the
        /// files tab to the folders tab.
        /// </summary>
        protected void VwFolder_Click(object sender, EventArgs e)
        {
            MainView.ActiveViewIndex = 1;
            TabFolders.CssClass += " MediaTabSelected";
            TabFiles.CssClass = TabFiles.CssClass.Replace(" MediaTabSelected", "");
        }

        protected void VwFiles_Click(object sender, EventArgs e)
        {
            filesTabSelect();
        }

        /// <summary>
        /// Shows the files view (index 0) and marks the files tab as selected.
        /// </summary>
        private void filesTabSelect()
        {
            MainView.ActiveViewIndex = 0;
            TabFolders.CssClass = TabFiles.CssClass.Replace(" MediaTabSelected", "");
            TabFiles.CssClass += " MediaTabSelected";
        }

        /// <summary>
        /// Resets the folder pager and clears the cached path, so the next LoadMediaFolders fetches
        /// from the service.
        /// </summary>
        private void InValidateFolders()
        {
            mediaFolderPager.ResetCurrentPage();
            MediaFoldersRawPath = "";

        }

        /// <summary>
        /// File version of InValidateFolders, used before LoadMediaFiles after uploads, deletes and
        /// renames.
        /// </summary>
        private void InValidateFiles()
        {
            mediaPager.ResetCurrentPage();
            MediaFilesRawPath = "";
        }

    }
}
