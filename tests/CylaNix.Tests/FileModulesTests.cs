/*
 * Checks the CRM's file features on the phone: a client's files widget and file page, and a
 * picture widget that uploads a photo and deletes it again. The last test skips the phone and runs
 * the app's DDI upload classes in this process against the test server, after setting the site and
 * signing in through the app's own request class. It checks the record each upload makes, and
 * whether the local file is kept or removed.
 */
using CylaNix.Modules.DDI.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CylaNix.Tests
{
    /// <summary>The CRM modules File (files list, file page, picture widget) and DDI (its upload calls).</summary>
    public class FileModulesTests : IClassFixture<ServerFixture>
    {
        const string Plus = "\uf067", Trash = "\uf1f8";

        readonly ServerFixture server;

        public FileModulesTests(ServerFixture server) => this.server = server;

        PhoneProcess LoggedIn() => PhoneProcess.CrmAdmin(server.Host);

        /// <summary>
        /// Opens a client's page from the menu and waits for its Quick Note and then for the text
        /// the test expects there.
        /// </summary>
        static void OpenClient(PhoneProcess phone, string client, string shown)
        {
            phone.Send("tap Menu").WaitFor("Clients");
            phone.Send("tap Clients").WaitFor(client);
            phone.Send("tap " + client).WaitFor("Quick Note");
            phone.WaitFor(shown);
        }

        [Fact]
        public void AClientsFilesWidgetListsItsFilesAndOneOpensInTheFilePage()
        {
            using var phone = LoggedIn();
            OpenClient(phone, "Olivia Smith", "<site-photo.png ");
            phone.Send("tap site-photo.png");
            // The screen must end with the file name and the Menu entry, and the client page's
            // Quick Note must be gone, so the file page has replaced it.
            Assert.DoesNotContain("Quick Note", phone.WaitFor("site-photo.png\n<Menu>\n\n"));
        }

        [Fact]
        public void APhotoTakenInThePictureWidgetUploadsShowsInTheWidgetAndTheFilesListAndIsDeletedWhenRemoved()
        {
            var dir = Directory.CreateTempSubdirectory("cylanix-photo-").FullName;
            var photo = Path.Combine(dir, "front-desk.png");
            // Writes the embedded image bytes to a temporary PNG for the phone to use as the next
            // photo.
            File.WriteAllBytes(photo, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAD0lEQVR4nGNgaPgPQhAKACX2Bf2gcp/LAAAAAElFTkSuQmCC"));
            using var phone = LoggedIn();
            OpenClient(phone, "Olivia Smith", "Picture\n<" + Plus + ">");
            // The photo command sets the file the camera returns, and the tap on the Picture
            // widget's Plus takes it and uploads it.
            phone.Send("photo " + photo).Send("tap Picture > " + Plus);
            // After the upload the widget offers Trash in place of Plus.
            phone.WaitFor("Picture\n<" + Trash + ">");
            // Opening the client again shows the uploaded photo in its files list as well.
            OpenClient(phone, "Olivia Smith", "<front-desk.png ");
            phone.WaitFor("Picture\n<" + Trash + ">");
            phone.Send("tap Picture > " + Trash).WaitFor("Are you sure");
            phone.Send("tap Yes").WaitFor("Picture\n<" + Plus + ">");
            // Reopened, the client still shows the empty widget, so the removal reached the
            // server.
            OpenClient(phone, "Olivia Smith", "Picture\n<" + Plus + ">");
        }

        [Fact]
        public async Task AScannedFileUploadAndAnAttachedFileAttachStoreTheirPdfWithTemplateAndTags()
        {
            // The process is the phone here: its stored settings hold the site and the signed-in user's token.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("cylanix-ddi-").FullName);
            // Starts the app's platform layer in this process, which then reads its settings from
            // the directory set above.
            Phone.Platform.Init(null);
            CylaNix.App.Settings.URL = server.Host;
            using (var login = new CylaNix.App.Network.PostRequest("/api/v2/auth/login", "username=admin&password=admin123"))
            {
                // The login reply's token is kept as the app's user token, which the upload calls
                // below use.
                login.DataReceived += (s, d) => CylaNix.App.Settings.UserToken = (string)JObject.Parse(d.Data)["token"];
                login.SendRequest();
            }
            // A minimal PDF, just a header and an end marker, as the file content for both
            // uploads.
            var pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");

            // Template, security and page count set here must come back unchanged on the server's
            // file record.
            var scanned = new ScannedFile("Invoice", "staff only") { PageCount = 2 };
            File.WriteAllBytes(scanned.FilePath, pdf);
            await scanned.Upload();
            Assert.True(scanned.FileUploaded, scanned.FileUploadError);
            Assert.True(scanned.DDIFile.id > 0);
            Assert.Equal(("Invoice", "staff only", 2), (scanned.DDIFile.template, scanned.DDIFile.security, scanned.DDIFile.pages));
            // A scanned file's local copy is deleted once it has uploaded.
            Assert.False(File.Exists(scanned.FilePath));

            var path = Path.Combine(Directory.CreateTempSubdirectory("cylanix-ddi-").FullName, "contract.pdf");
            File.WriteAllBytes(path, pdf);
            // The tags contain an ampersand, which must arrive unchanged.
            var attached = new AttachedFile("Contract", "public", path) { PageCount = 1, Tags = "signed & filed" };
            await attached.Upload();
            Assert.True(attached.FileUploaded, attached.FileUploadError);
            Assert.Equal(("Contract", "signed & filed"), (attached.DDIFile.template, attached.DDIFile.tags));
            // An attached file is the user's own file, so it is left in place after the upload.
            Assert.True(File.Exists(path));
        }
    }
}
