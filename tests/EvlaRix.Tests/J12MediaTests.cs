/*
 * Drives the media and file admin pages as a signed-in administrator and checks both the returned
 * HTML and what lands on disk or in the database. One test makes a folder, uploads a text file
 * into it, reads that file back from under Site.Root and then deletes the folder. Another test
 * posts a folder name that climbs to the parent directory. The third adds a file record through
 * its dialog and then edits its MIME type.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace EvlaRix.Tests
{
    // J12: media and files (~/Platform/Media/, ~/ModuleAdmin/Files/).
    public class J12MediaTests
    {
        private const int AddFilePopup = 24;  // (int)EvlaRix.PopupControl.AddFile

        /// <summary>
        /// Hex of the UTC ticks when the class is first used, so all tests in one run share this
        /// suffix. The "x" format writes lower-case digits, so "Folder" + Run, once lower-cased by
        /// the manager, is exactly "folder" + Run.
        /// </summary>
        private static readonly string Run = DateTime.UtcNow.Ticks.ToString("x");

        [Fact]
        public void AdminCreatesAMediaFolderUploadsAFileIntoItAndDeletesTheFolder()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The media site manager opens on the site's folder (web/Media/demo) and makes folder names lower case.
                admin.Get("/Platform/Media/MediaSiteManager.aspx").Submit("btnCreateFolder", "txtFolderName", "Folder" + Run);
                // The folder is opened by its lower-cased name, and the bold entry shows it is now
                // the current folder.
                admin.Click("folder" + Run);
                Assert.True(admin.Has("<b>folder" + Run + "</b>"), admin.Html);

                // The upload goes into the opened folder, and the listing shows its name
                // lower-cased, as it does for folder names.
                admin.Upload("btnUpload", "FileUploadMulti", "Notes " + Run + ".txt", Encoding.UTF8.GetBytes("media notes"));
                Assert.True(admin.Has("notes " + Run + ".txt"), admin.Html);
                string folder = Path.Combine(Site.Root, "web", "Media", "demo", "folder" + Run);
                // Reads the file straight from disk to show the upload reached
                // web/Media/demo/folder<Run> with its content intact.
                Assert.Equal("media notes", File.ReadAllText(Path.Combine(folder, "notes " + Run + ".txt")));

                // Reloads the manager and reopens the folder so the delete runs from a fresh page,
                // while the uploaded file is still inside.
                admin.Get("/Platform/Media/MediaSiteManager.aspx").Click("folder" + Run);
                Assert.True(admin.Has("notes " + Run + ".txt"), admin.Html);
                admin.Submit("btnDeleteFolder");
                Assert.False(admin.Has("folder" + Run), admin.Html);
                Assert.False(Directory.Exists(folder));
            }
        }

        [Fact]
        public void NewMediaFolderStaysInsideTheSelectedFolder()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // The media folder manager opens with the site's folder (web/Media/demo) selected.
                admin.Get("/Platform/Media/MediaFolderManager.aspx").Submit("btnNewFolder", "txtNewFolder", "../outside" + Run);
                // From web/Media/demo, "../outside" + Run would resolve to web/Media/outside<Run>.
                // Only that directory's absence is checked, not any message on the page.
                Assert.False(Directory.Exists(Path.Combine(Site.Root, "web", "Media", "outside" + Run)));
            }
        }

        [Fact]
        public void AdminAddsAFileAndChangesItsMimeType()
        {
            using (Browser admin = Users.SignInWithSite(Users.Admin, Users.AdminPassword))
            {
                // fid=0 opens the dialog for a new file record, while the same dialog given a real
                // fid edits that record.
                admin.Get("/DialogHost.aspx?pconid=" + AddFilePopup + "&fid=0")
                    .Submit("btnSave", "txtFileName", "Guide " + Run + ".pdf", "txtMimeType", "application/pdf");
                admin.Get("/ModuleAdmin/Files/FileManagement.aspx");
                Assert.True(admin.Has("Guide " + Run + ".pdf") && admin.Has("application/pdf"), admin.Html);

                // Run is hex, so the name spliced between the SQL quotes holds no quote character.
                string fileId = Site.Sql("SELECT file_id FROM file WHERE file_name = 'Guide " + Run + ".pdf'");
                admin.Get("/DialogHost.aspx?pconid=" + AddFilePopup + "&fid=" + fileId).Submit("btnSave", "txtMimeType", "application/x-pdf");
                admin.Get("/ModuleAdmin/Files/FileManagement.aspx");
                Assert.True(admin.Has("application/x-pdf"), admin.Html);
                // Editing the MIME type must change the one row, not add a second record with the
                // same name.
                Assert.Equal("1", Site.Sql("SELECT count(*) FROM file WHERE file_name = 'Guide " + Run + ".pdf'"));
            }
        }
    }
}
