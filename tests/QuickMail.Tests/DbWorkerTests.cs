/*
 * Exercises the rule, letter and attachment access classes against a fresh SQLite database that a
 * new TestDb builds for each test. Each test inserts rows through an access object, keeps the ids
 * that Insert hands back, and then reads, updates and deletes through the same object. Several
 * assertions pin down storage conventions, such as a parent or rule id of 0 being read back as -1.
 * The failure tests show that broken reads and a never-opened connection make the methods report
 * false, with empty lists and an id of -1, instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using DbWorker.AccessModels;
using DbWorker.DataModels;
using Xunit;

namespace QuickMail.Tests
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets its own database, and Dispose deletes
    /// it afterwards.
    /// </summary>
    public class DbWorkerTests : IDisposable
    {
        private readonly TestDb _db = new TestDb();

        public void Dispose()
        {
            _db.Dispose();
        }

        /// <summary>
        /// Builds a rule with every field filled, so a round trip checks each column. The folder
        /// comes from the title, so "main" gives C:\main. MessageFromFile is left at its default of
        /// false.
        /// </summary>
        private static RuleDm Rule(string title, long parentId)
        {
            return new RuleDm
            {
                ParentId = parentId, Title = title, DirectoryPath = @"C:\" + title, Action = RuleAction.Receive,
                Addresses = "a@example.com", FileTypes = "*.rar", Subject = "s", Replace = ReplaceFile.Skip,
                MessageText = "m", SaveMessage = true
            };
        }

        /// <summary>
        /// Inserts a letter under the given rule and returns its new id. The To address and body
        /// text are the same for every letter, which lets the search test match all of them at
        /// once.
        /// </summary>
        private long InsertLetter(long ruleId, string subject, string from = "from@example.com")
        {
            long id;
            Assert.True(new LetterAm(_db.Connection).Insert(new LetterDm
            {
                RuleId = ruleId, Uid = "", Subject = subject, From = from, To = "to@example.com",
                MessageText = "text", LetterDate = new DateTime(2024, 5, 6, 7, 8, 9), Type = LetterType.NotSent
            }, out id));
            return id;
        }

        [Fact]
        public void RulesKeepTheirTree()
        {
            var ruleAm = new RuleAm(_db.Connection);
            long mainId, childId, grandchildId;
            // A parent id of 0 makes a main rule; the child and grandchild form a three-level
            // chain below it.
            Assert.True(ruleAm.Insert(Rule("main", 0), out mainId));
            Assert.True(ruleAm.Insert(Rule("child", mainId), out childId));
            Assert.True(ruleAm.Insert(Rule("grandchild", childId), out grandchildId));

            List<RuleDm> mains, children;
            Assert.True(ruleAm.SelectMainRules(out mains));
            var main = Assert.Single(mains);
            Assert.Equal(mainId, main.Id);
            // A stored parent of 0 is read back as -1.
            Assert.Equal(-1, main.ParentId);
            Assert.Equal(RuleAction.Receive, main.Action);
            Assert.Equal(ReplaceFile.Skip, main.Replace);
            Assert.True(main.SaveMessage);
            Assert.False(main.MessageFromFile);
            // Only direct children are returned, so the grandchild, which hangs under childId, is
            // absent here.
            Assert.True(ruleAm.SelectSubrules(mainId, out children));
            Assert.Equal(childId, Assert.Single(children).Id);

            var child = children[0];
            child.Title = "renamed";
            // Setting the parent to 0 on update promotes the child to a main rule, so two main
            // rules follow.
            child.ParentId = 0;
            Assert.True(ruleAm.Update(child));
            Assert.True(ruleAm.SelectMainRules(out mains));
            Assert.Equal(new[] { "main", "renamed" }, mains.Select(r => r.Title).OrderBy(t => t));

            // Deleting main removes only that row; the promoted child and its grandchild remain.
            Assert.True(ruleAm.Delete(mainId));
            List<RuleDm> all;
            Assert.True(ruleAm.SelectAll(out all));
            Assert.Equal(new[] { childId, grandchildId }, all.Select(r => r.Id).OrderBy(i => i));
        }

        [Fact]
        public void LettersAreStoredByRule()
        {
            var letterAm = new LetterAm(_db.Connection);
            long ruleId;
            Assert.True(new RuleAm(_db.Connection).Insert(Rule("main", 0), out ruleId));
            var id = InsertLetter(ruleId, "first");
            // Rule id 0 stores a letter outside any rule, and SelectByRule must skip it.
            InsertLetter(0, "no rule");

            List<LetterDm> letters;
            Assert.True(letterAm.SelectByRule(ruleId, out letters));
            var letter = Assert.Single(letters);
            Assert.Equal(id, letter.Id);
            Assert.Equal(LetterType.NotSent, letter.Type);
            // The date round-trips exactly, down to the second.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), letter.LetterDate);

            Assert.True(letterAm.SelectAll(out letters));
            // As with rules, a rule id of 0 is read back as -1.
            Assert.Equal(-1, letters.Single(l => l.Subject == "no rule").RuleId);

            letter.Type = LetterType.Outgoing;
            letter.Subject = "changed";
            Assert.True(letterAm.Update(letter));
            Assert.True(letterAm.SelectByRule(ruleId, out letters));
            Assert.Equal(LetterType.Outgoing, letters[0].Type);
            Assert.Equal("changed", letters[0].Subject);

            Assert.True(letterAm.Delete(id));
            Assert.True(letterAm.SelectByRule(ruleId, out letters));
            Assert.Empty(letters);
        }

        [Fact]
        public void SearchFindsEveryFieldAndEachLetterOnce()
        {
            var letterAm = new LetterAm(_db.Connection);
            var fileAm = new FileAm(_db.Connection);
            // Each of these three letters matches one search term in a different place: the
            // sender, the subject or the attachment names.
            var bySender = InsertLetter(0, "one", "boss@example.com");
            var bySubject = InsertLetter(0, "quarterly report");
            var byFiles = InsertLetter(0, "three");
            long fileId;
            // Both attachments contain "budget", yet byFiles must come back only once below.
            foreach (var name in new[] { "budget-1.xls", "budget-2.xls" })
                Assert.True(fileAm.Insert(new FileDm { LetterId = byFiles, FileName = name, Extention = ".xls", Hash = "H", Size = 1 }, out fileId));

            List<LetterDm> found;
            Assert.True(letterAm.Search("boss", out found));
            Assert.Equal(bySender, Assert.Single(found).Id);
            Assert.True(letterAm.Search("quarterly", out found));
            Assert.Equal(bySubject, Assert.Single(found).Id);
            Assert.True(letterAm.Search("budget", out found));
            Assert.Equal(byFiles, Assert.Single(found).Id);
            // All three letters share the To address and the body text, so these two terms match
            // every one of them.
            Assert.True(letterAm.Search("to@example", out found));
            Assert.Equal(3, found.Count);
            Assert.True(letterAm.Search("text", out found));
            Assert.Equal(3, found.Count);
            Assert.True(letterAm.Search("nowhere", out found));
            Assert.Empty(found);
        }

        [Fact]
        public void AttachmentRecordsFollowTheirLetter()
        {
            var fileAm = new FileAm(_db.Connection);
            long first, second, other;
            // No letters with ids 1 or 2 exist in this database, and the file records are accepted
            // anyway.
            Assert.True(fileAm.Insert(new FileDm { LetterId = 1, FileName = "a.txt", Extention = ".txt", Hash = "A", Size = 10 }, out first));
            Assert.True(fileAm.Insert(new FileDm { LetterId = 1, FileName = "b.txt", Extention = ".txt", Hash = "B", Size = 20 }, out second));
            Assert.True(fileAm.Insert(new FileDm { LetterId = 2, FileName = "c.txt", Extention = ".txt", Hash = "C", Size = 30 }, out other));

            List<FileDm> files;
            Assert.True(fileAm.SelectByLetter(1, out files));
            Assert.Equal(new[] { "a.txt", "b.txt" }, files.Select(f => f.FileName).OrderBy(n => n));
            Assert.Equal(20, files.Single(f => f.Id == second).Size);

            var changed = files.Single(f => f.Id == first);
            changed.FileName = "renamed.txt";
            Assert.True(fileAm.Update(changed));
            Assert.True(fileAm.Delete(second));
            Assert.True(fileAm.SelectAll(out files));
            Assert.Equal(new[] { "c.txt", "renamed.txt" }, files.Select(f => f.FileName).OrderBy(n => n));

            // Removes every attachment of letter 1, which leaves only the one belonging to letter
            // 2.
            Assert.True(fileAm.DeleteByLetter(1));
            Assert.True(fileAm.SelectAll(out files));
            Assert.Equal(other, Assert.Single(files).Id);

            // A row that fails to read leaves no open statement that keeps another connection from writing.
            Assert.True(fileAm.Insert(new FileDm { LetterId = 3, FileName = "d.txt" }, out other));
            Assert.False(fileAm.SelectAll(out files));
            Assert.False(fileAm.SelectByLetter(3, out files));
            // Writes through a second connection to the same database file while _db.Connection
            // stays open.
            using (var writer = new SQLiteConnection("Data Source=" + System.IO.Path.Combine(_db.Folder, "qm.sqlite") + ";Default Timeout=0;"))
            using (var command = new SQLiteCommand("DELETE FROM file_metadata;", writer))
            {
                writer.Open();
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void ClosedConnectionFailsEveryMethodWithEmptyLists()
        {
            // The connection is never opened, so every call below must fail.
            var closed = new SQLiteConnection("Data Source=" + System.IO.Path.Combine(_db.Folder, "qm.sqlite") + ";");
            var ruleAm = new RuleAm(closed);
            var letterAm = new LetterAm(closed);
            var fileAm = new FileAm(closed);
            List<RuleDm> rules;
            List<LetterDm> letters;
            List<FileDm> files;
            long id;

            // A failing select still hands back an empty list rather than null, and a failing
            // insert sets the id to -1.
            Assert.False(ruleAm.SelectAll(out rules)); Assert.Empty(rules);
            Assert.False(ruleAm.SelectMainRules(out rules)); Assert.Empty(rules);
            Assert.False(ruleAm.SelectSubrules(1, out rules)); Assert.Empty(rules);
            Assert.False(ruleAm.Insert(Rule("x", 0), out id)); Assert.Equal(-1, id);
            Assert.False(ruleAm.Update(Rule("x", 0)));
            Assert.False(ruleAm.Delete(1));

            Assert.False(letterAm.SelectAll(out letters)); Assert.Empty(letters);
            Assert.False(letterAm.SelectByRule(1, out letters)); Assert.Empty(letters);
            Assert.False(letterAm.Search("x", out letters)); Assert.Empty(letters);
            Assert.False(letterAm.Insert(new LetterDm(), out id)); Assert.Equal(-1, id);
            Assert.False(letterAm.Update(new LetterDm()));
            Assert.False(letterAm.Delete(1));

            Assert.False(fileAm.SelectAll(out files)); Assert.Empty(files);
            Assert.False(fileAm.SelectByLetter(1, out files)); Assert.Empty(files);
            Assert.False(fileAm.Insert(new FileDm(), out id)); Assert.Equal(-1, id);
            Assert.False(fileAm.Update(new FileDm()));
            Assert.False(fileAm.Delete(1));
            Assert.False(fileAm.DeleteByLetter(1));
        }
    }
}
