using System;
using System.IO;
using System.Linq;
using AnnotationService.AnnotationService;
using Xunit;

namespace Tests.AnnotationServiceTests
{
    /// <summary>The annotation data 010 keeps (a note on a book page).</summary>
    public class NoteData
    {
        /// <summary>
        /// Serialized as the annotation's ExtendInfo.
        /// </summary>
        public string guid;
        public string text;
    }

    /// <summary>
    /// AnnotationService as 010's EAnnoDataMgr/AnnoServiceHelper use it: the SQLite cache (values as parameters, the
    /// relation's rows replaced by the server list, change notices) and the REST service of the local server,
    /// online and offline.
    /// </summary>
    public class AnnotationServiceTests : IDisposable
    {
        private readonly LocalServerProcess _server = new LocalServerProcess();
        private readonly string _db = Path.Combine(Path.GetTempPath(), "anno-tests-" + Guid.NewGuid().ToString("N") + ".db");

        /// <summary>
        /// The statics must be set before Init, since the service reads them when it starts.
        /// </summary>
        public AnnotationServiceTests()
        {
            AnnoService<NoteData>.Host = _server.Url;
            AnnoService<NoteData>.UserId = "u1";
            AnnoService<NoteData>.UserName = "Ann";
            AnnoService<NoteData>.DbFile = _db;
            AnnoService<NoteData>.Instance.Init();
        }

        public void Dispose()
        {
            AnnoService<NoteData>.Instance.Close();
            _server.Dispose();
            File.Delete(_db);
        }

        private static Anno<NoteData> Note(string book, string text)
        {
            // Each note gets a fresh guid and the current static user's id and name.
            return new Anno<NoteData>(book, new NoteData { guid = Guid.NewGuid().ToString(), text = text },
                AnnoService<NoteData>.GetUserId(), AnnoService<NoteData>.GetUserName());
        }

        [Fact]
        public void NotesAreStoredWithTheirTextAsParameters()
        {
            var db = AnnoService<NoteData>.Db;
            // Quotes and SQL-like text must come back unchanged, which holds only when values are
            // bound as parameters.
            string text = "it's \"quoted\"'); DROP TABLE \"Anno`1\"; --";
            var note = Note("book'1", text);
            db.Insert(note);
            db.Insert(Note("book2", "other"));

            // Found by AnnoId; Id is the row key checked next.
            var found = db.Table<Anno<NoteData>>().Where(x => x.AnnoId.Equals(note.AnnoId)).FirstOrDefault();
            Assert.NotNull(found);
            Assert.Equal(note.Id, found.Id);
            Assert.Equal(text, found.ExtendInfo.text);
            Assert.Equal("book'1", found.RelationId);

            // an update overwrites the row of the same Id; soft-deleted rows stay until removed
            found.Delete = 1;
            found.ExtendInfo.text = "changed";
            db.Update(found);
            var all = db.Table<Anno<NoteData>>().ToList();
            Assert.Equal(2, all.Count);
            Assert.Equal("changed", all.Single(x => x.Id == note.Id).ExtendInfo.text);
            Assert.Empty(db.Table<Anno<NoteData>>().Where(x => x.RelationId.Equals("book'1") && x.Delete.Equals(0)));

            // replacing a relation's rows leaves the other books' rows
            Assert.Equal(1, db.Table<Anno<NoteData>>().Delete(x => x.RelationId.Equals("book'1")));
            Assert.Equal("book2", db.Table<Anno<NoteData>>().Single().RelationId);
        }

        [Fact]
        public void TransactionIsReportedOnceAfterItsCommit()
        {
            var db = AnnoService<NoteData>.Db;
            int notices = 0, seen = -1;
            db.TableChanged += (s, e) =>
            {
                Assert.Equal(typeof(Anno<>).Name, e.Table.TableName);
                // The notice comes after the commit, so the handler sees no transaction and can
                // count the committed rows.
                Assert.False(db.IsInTransaction);
                notices++;
                seen = db.Table<Anno<NoteData>>().Count();
            };
            // Three rows inserted together produce one notice, with all three visible to the
            // handler.
            db.InsertAll(new[] { Note("b", "1"), Note("b", "2"), Note("b", "3") }, true);
            Assert.Equal(1, notices);
            Assert.Equal(3, seen);
            db.Insert(Note("b", "4"));
            // A plain insert raises its own notice.
            Assert.Equal(2, notices);
        }

        [Fact]
        public void OnlineNotesRoundTripThroughTheService()
        {
            var rest = AnnoService<NoteData>.RestService;
            var note = Note("book1", "first");
            // BindLifeCycle ties the request to the service, then Await blocks for its result.
            var added = ObservableWait.Await(AnnoService<NoteData>.BindLifeCycle(rest.Add(note)));
            Assert.True(added.IsSuccess());
            Assert.Equal(note.AnnoId, added.Data.AnnoId);
            Assert.Equal("u1", added.Data.Creator.UserId);

            // The user switches before the update, so the server records u2 as updater while the
            // creator stays u1.
            AnnoService<NoteData>.UserId = "u2";
            note.ExtendInfo.text = "second";
            note.UpdateUserId = "u2";
            var updated = ObservableWait.Await(rest.Update(note));
            Assert.Equal("u2", updated.Data.Updator.UserId);
            Assert.Equal("u1", updated.Data.Creator.UserId);

            var list = ObservableWait.Await(rest.GetByRelationId(new IdEntry("book1")));
            Assert.Equal(1, list.Data.Count);
            Assert.Equal("second", list.Data.ListData[0].ExtendInfo.text);
            // An unknown relation yields an empty list, not an error.
            Assert.Empty(ObservableWait.Await(rest.GetByRelationId(new IdEntry("book2"))).Data.ListData);

            Assert.True(ObservableWait.Await(rest.DeleteByAnnoId(new IdEntry(note.AnnoId))).IsSuccess());
            // a second delete (an id the service lacks) is refused: the caller keeps the row soft-deleted
            var again = ObservableWait.Await(rest.DeleteByAnnoId(new IdEntry(note.AnnoId)));
            Assert.False(again.IsSuccess());
            // The refusal message names the missing AnnoId.
            Assert.Contains(note.AnnoId, again.Msg);
        }

        [Fact]
        public void OfflineRequestsEndInAnError()
        {
            AnnoService<NoteData>.Instance.Close();
            // Binding port 0 and stopping at once leaves a free port with nothing listening on it.
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            int port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            AnnoService<NoteData>.Host = "http://localhost:" + port + "/";
            // Init again so the service picks up the new Host.
            AnnoService<NoteData>.Instance.Init();
            var rest = AnnoService<NoteData>.RestService;
            // Any exception type is accepted, since the failing connection's error is passed
            // through.
            Assert.ThrowsAny<Exception>(() => ObservableWait.Await(AnnoService<NoteData>.BindLifeCycle(rest.Add(Note("book1", "x")))));
        }
    }
}
