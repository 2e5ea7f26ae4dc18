/*
 * Tests use Connection directly and may open further connections to qm.sqlite inside Folder. The
 * schema script runs as a single command before any test sees the connection.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace QuickMail.Tests
{
    /// <summary>
    /// A database made from the program's own qm.sql in a temporary folder, removed on Dispose.
    /// </summary>
    public sealed class TestDb : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "qm-tests-" + Guid.NewGuid().ToString("N"));
        public readonly SQLiteConnection Connection;

        public TestDb()
        {
            Directory.CreateDirectory(Folder);
            Connection = new SQLiteConnection(string.Format("Data Source={0};", Path.Combine(Folder, "qm.sqlite")));
            Connection.Open();
            // qm.sql is read from the test output folder, so the build must copy it there.
            var script = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qm.sql"));
            using (var command = new SQLiteCommand(script, Connection)) command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            Connection.Dispose();
            // The connection is disposed first, so the file is released before the folder is
            // deleted.
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }
}
