/*
 * Exercises the client's server calls (login, collections and fields, search, locks, item metadata
 * and image rights) directly against the test server, without the main window. LettersProject runs
 * once for the class: it logs in, loads the collection list and the /letters fields, and makes a
 * local profile, putting cdmProfile.Instance back afterwards. Each ServerTests instance makes that
 * profile current, and Dispose restores the previous one along with admin credentials. Begin/End
 * pairs are called back to back, so each call waits for its result.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using SOLRINOR;
using SOLRINOR.ImageRights;
using Xunit;

namespace SOLRINOR.Tests
{
    /// <summary>
    /// A project on the test server's sample collection "/letters" (items 1 "Letter from Oslo" and
    /// 2 "Harbor museum website"), made as the program makes one: login, collection list, field
    /// list, cdmProfile.CreateNewLocalProfile.
    /// </summary>
    public class LettersProject
    {
        public readonly cdmProfile Profile;

        public LettersProject()
        {
            // The current profile is kept and put back below, so making this profile leaves
            // another test's open project current.
            cdmProfile previous = cdmProfile.Instance;
            cdmServer server = ServerTests.LogIn("admin", "admin");
            // The collection list has to be loaded before GetCollection can return /letters.
            server.EndGetCollectionInfo(server.BeginGetCollectionInfo(null));
            cdmCollection coll = server.GetCollection("/letters");
            // The fields are loaded before the profile is created, as the program does when it
            // makes a project.
            coll.EndFetchMetadataFields(coll.BeginFetchMetadataFields(null));
            // The profile name is "Server " plus 8 hex digits of a GUID, so each run makes a new
            // local profile.
            Profile = cdmProfile.CreateNewLocalProfile(coll, "Server " + Guid.NewGuid().ToString("N").Substring(0, 8));
            cdmProfile.Instance = previous;
        }
    }

    /// <summary>
    /// The client's server jobs against the replacement server (SOLRINOR_TEST_SERVER): login,
    /// collections and fields, search, check-out locks, item metadata and image rights.
    /// </summary>
    public class ServerTests : IClassFixture<LettersProject>, IDisposable
    {
        private readonly cdmProfile p_previous;
        private readonly cdmProfile p_profile;

        public ServerTests(LettersProject project)
        {
            p_previous = cdmProfile.Instance;
            p_profile = project.Profile;
            cdmProfile.Instance = p_profile;
        }

        public void Dispose()
        {
            // Set back to admin because the lock test switches this shared server to editor
            // partway through.
            p_profile.Collection.server.SetCredentials("admin", "admin");
            cdmProfile.Instance = p_previous;
        }

        internal static cdmServer LogIn(string user, string password)
        {
            cdmServer server = new cdmServer(Environment.GetEnvironmentVariable("SOLRINOR_TEST_SERVER") ?? "http://127.0.0.1:8790/");
            server.SetCredentials(user, password);
            // On a refused login, End throws the WebException that the first test checks.
            server.EndLogin(server.BeginLogin(null, null));
            return server;
        }

        [Fact]
        public void LoginRefusesAWrongPasswordThenListsCollectionsAndReadsTheirFields()
        {
            WebException refused = Assert.Throws<WebException>(() => LogIn("admin", "wrong"));
            // The response carries the HTTP status, and 401 Unauthorized is expected for a wrong
            // password.
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);

            cdmServer server = LogIn("editor", "editor");
            server.EndGetCollectionInfo(server.BeginGetCollectionInfo(null));
            // CollectionCount is unsigned, hence 2u; editor sees both sample collections.
            Assert.Equal(2u, server.CollectionCount);
            cdmCollection letters = server.GetCollection("/letters");
            Assert.Equal("Sample Letters", letters.CollectionName);
            Assert.Equal("Sample Photographs", server.GetCollection("/photos").CollectionName);

            cdmMetadata[] fields = letters.EndFetchMetadataFields(letters.BeginFetchMetadataFields(null));
            // Ten fields in all, with title, subjec, descri, creato and date first.
            Assert.Equal(10, fields.Length);
            Assert.Equal("Title", letters.GetTitle().FieldName);
            Assert.Equal("title", letters.GetTitle().NickName);
            Assert.Equal(new[] { "title", "subjec", "descri", "creato", "date" }, fields.Take(5).Select(f => f.NickName).ToArray());
        }

        [Fact]
        public void SearchReturnsExactlyTheItemsMatchingAWordInAllFieldsOrOneField()
        {
            // CISOSEARCHALL searches every field, while title limits the word to that field;
            // "harbor" matches both items but only item 2's title.
            Assert.Equal(new[] { "1", "2" }, Search("&CISOFIELD1=CISOSEARCHALL&CISOBOX1=harbor&CISOOP1=all"));
            Assert.Equal(new[] { "1" }, Search("&CISOFIELD1=CISOSEARCHALL&CISOBOX1=oslo&CISOOP1=all"));
            Assert.Equal(new[] { "2" }, Search("&CISOFIELD1=title&CISOBOX1=harbor&CISOOP1=all"));
            Assert.Empty(Search("&CISOFIELD1=CISOSEARCHALL&CISOBOX1=lighthouse&CISOOP1=all"));

            cdmSearchDataSet exact = new cdmSearchDataSet(p_profile);
            // Searches the exact phrase in the description field only, which matches item 1 alone.
            exact.EndGetNext(exact.BeginSearchExact("harbor works", "descri", null));
            Assert.Equal(1u, exact.NumItems);
            Assert.Equal("1", exact.GetItem(1).CisoPtr);
        }

        private string[] Search(string box)
        {
            cdmSearchDataSet search = new cdmSearchDataSet(p_profile);
            search.EndGetNext(search.BeginSearch(new[] { box }, null));
            // Items are numbered from 1 to NumItems; the pointers are sorted as strings so the
            // result does not depend on the server's order.
            return Enumerable.Range(1, (int)search.NumItems).Select(i => search.GetItem((uint)i).CisoPtr).OrderBy(p => p).ToArray();
        }

        [Fact]
        public void LockIsRefusedToASecondUserUntilTheFirstUnlocks()
        {
            cdmSearchDataSet search = new cdmSearchDataSet(p_profile);
            search.EndGetNext(search.BeginSearch(new[] { "&CISOFIELD1=CISOSEARCHALL&CISOBOX1=harbor&CISOOP1=all" }, null));
            cdmItem first = search.GetItem(1);
            cdmItem second = search.GetItem(2);
            cdmServer server = p_profile.Collection.server;
            cdmItem[] taken;
            cdmItem[] held;

            // taken lists the items this call locked, and held lists those another user holds.
            Assert.True(search.EndLockRecords(search.BeginLockRecords(new[] { first }, null), out taken, out held));
            Assert.Same(first, taken.Single());
            Assert.True(first.Locked);

            // Changes the user for every later call on this server object; the profile shares it.
            server.SetCredentials("editor", "editor");
            second.Locked = false;
            Assert.False(search.EndLockRecords(search.BeginLockRecords(new[] { first }, null), out taken, out held));
            Assert.Same(first, held.Single());
            // Of two asked for, the free one is taken and the held one is reported.
            Assert.True(search.EndLockRecords(search.BeginLockRecords(new[] { first, second }, null), out taken, out held));
            Assert.Same(second, taken.Single());
            Assert.Same(first, held.Single());
            // The editor releases its own lock on second, so only first stays locked by admin.
            Assert.True(p_profile.WorkspaceItems.EndUnLockRecords(p_profile.WorkspaceItems.BeginUnlockRecords(new[] { second }, null)));

            server.SetCredentials("admin", "admin");
            Assert.True(p_profile.WorkspaceItems.EndUnLockRecords(p_profile.WorkspaceItems.BeginUnlockRecords(new[] { first }, null)));
            Assert.False(first.Locked);

            server.SetCredentials("editor", "editor");
            Assert.True(search.EndLockRecords(search.BeginLockRecords(new[] { first }, null), out taken, out held));
            // held is null, not empty, when nothing was held by another user.
            Assert.Null(held);
            Assert.True(p_profile.WorkspaceItems.EndUnLockRecords(p_profile.WorkspaceItems.BeginUnlockRecords(new[] { first }, null)));
        }

        [Fact]
        public void AnItemsMetadataIsReadFromTheServer()
        {
            cdmItem item = new cdmItem(p_profile.Collection);
            item.CisoPtr = "1";
            // Reads every metadata type of item 1 straight from the server.
            cdmMetadata[] fields = item.EndGetMetadata(item.BeginGetMetadata(null, cdmMetadata.MetadataTypes.All, null));
            Assert.Equal("Letter from Oslo", fields.Single(f => f.NickName == "title").FieldValue);
            Assert.Equal("Nils Dahl", fields.Single(f => f.NickName == "creato").FieldValue);
        }

        [Fact]
        public void AnImageRightStoredIsListedAndDeletedAgain()
        {
            string name = "Watermark " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string file = Path.Combine(p_profile.ProfileLocation, name + ".jpg");
            // A blank 40 by 20 image written as JPEG, just so the watermark has a file to point
            // to.
            using (Bitmap image = new Bitmap(40, 20))
            {
                image.Save(file, ImageFormat.Jpeg);
            }
            cdmImageRights mark = new cdmWatermark(name, file, 50, p_profile.ProfileLocation);
            // As cdmImageRightsFactory (internal) marks a right made in the image rights dialog.
            mark.IsNewImageRight = true;
            mark.EndSave(mark.BeginSave(null));
            // A successful save clears the new-right flag.
            Assert.False(mark.IsNewImageRight);

            cdmImageRights listed = ListImageRights().Single(r => r.ImageRightsName == name);
            Assert.Equal(name, listed.ImageRightsName);
            // The identifier comes from the server and is positive once the right is stored.
            Assert.True(listed.ImageRightsIdentifier > 0);
            Assert.Equal(mark.ImageRightsType, listed.ImageRightsType);

            listed.EndDeleteImageRights(listed.BeginDeleteImageRights(null));
            // A fresh list is fetched, so the check reflects the server after the delete.
            Assert.DoesNotContain(ListImageRights(), r => r.ImageRightsName == name);
        }

        private cdmImageRightsCollection ListImageRights()
        {
            // A new collection each time, filled by a single fetch for this profile.
            cdmImageRightsCollection rights = new cdmImageRightsCollection();
            rights.EndGetImageRights(rights.BeginGetImageRights(p_profile, null));
            return rights;
        }
    }
}
