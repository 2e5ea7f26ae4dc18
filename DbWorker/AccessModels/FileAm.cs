/*
 * Maps rows of the SQLite table file_metadata to FileDm objects and back: it can select all rows
 * or the rows of one letter, insert a row and return its new id, update or delete a row by id, and
 * delete every row of a letter. Each method runs on the connection given to the constructor, which
 * the caller must already have opened. Every method returns a bool. It returns false when the
 * connection is not open, or when an exception is caught and logged. Otherwise it returns true.
 * Out parameters are assigned before the try, so on failure a caller still gets a list or -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Reflection;
using DbWorker.DataModels;
using NLog;

namespace DbWorker.AccessModels
{
    public class FileAm
    {
        //------------------------------------------------------------------------------
        // Fields region

        private readonly SQLiteConnection _connection;

        /// <summary>
        /// One logger per class. It is written to only in the catch blocks, and only the exception
        /// message is logged, not the stack trace.
        /// </summary>
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();



        //------------------------------------------------------------------------------
        // Constructor region

        public FileAm(SQLiteConnection connection)
        {
            // The connection is stored as passed. No method here opens, closes or disposes it, so
            // its lifetime stays with the caller.
            _connection = connection;
        }



        //------------------------------------------------------------------------------
        // Public methods region
        
        public bool SelectAll(out List<FileDm> fileDms)
        {
            // Created before the try so the out parameter is set on every path. If reading fails
            // partway, the caller gets the rows read so far together with a false result.
            fileDms = new List<FileDm>();
            try
            {
                // A closed or broken connection makes the method return false without any log
                // entry, so callers cannot tell this case from a logged failure by the result
                // alone.
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // Columns are read by name, so their order in the table does not matter. The casts
                // are direct, though: a NULL in any of these columns yields DBNull, the cast
                // throws, and the method returns false.
                using (var command = new SQLiteCommand("SELECT * FROM file_metadata;", _connection))
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        fileDms.Add(new FileDm
                                    {
                                        Id = (long)reader["id"],
                                        LetterId = (long)reader["letter_id"],
                                        FileName = (string)reader["file_name"],
                                        Extention = (string)reader["extention"],
                                        Hash = (string)reader["hash"],
                                        Size = (long)reader["size"]
                        });
                    }
                // An empty table still gives true with an empty list.
                return true;
            }
            catch (Exception ex)
            {
                // For example, this logs " -- DbWorker.AccessModels.FileAm.SelectAll -- " followed
                // by the exception message.
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        
        public bool SelectByLetter(long letterId, out List<FileDm> fileDms)
        {
            fileDms = new List<FileDm>();
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // The letter id is bound as a parameter rather than pasted into the SQL text.
                using (var command = new SQLiteCommand("SELECT * FROM file_metadata WHERE letter_id = @letter_id;", _connection))
                {
                    command.Parameters.AddWithValue("@letter_id", letterId);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            // LetterId is taken from the argument instead of the row, because the
                            // WHERE clause makes the two equal.
                            fileDms.Add(new FileDm
                            {
                                Id = (long)reader["id"],
                                LetterId = letterId,
                                FileName = (string)reader["file_name"],
                                Extention = (string)reader["extention"],
                                Hash = (string)reader["hash"],
                                Size = (long)reader["size"]
                            });
                        }
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool Insert(FileDm fileDm, out long fileId)
        {
            // -1 is the same value FileDm.Id holds before a row is stored, and it is what callers
            // see on any failure.
            fileId = -1;

            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // Both statements run in one command. ExecuteScalar returns the first column of
                // the first row from the trailing SELECT, because the INSERT produces no rows.
                // last_insert_rowid() is tracked per connection, so another insert on the same
                // connection in between would change it.
                var command = new SQLiteCommand("INSERT INTO file_metadata (letter_id, file_name, extention, hash, size) VALUES (@letter_id, @file_name, @extention, @hash, @size); SELECT last_insert_rowid();", _connection);
                using (command)
                {
                    command.Parameters.AddWithValue("@letter_id", fileDm.LetterId);
                    command.Parameters.AddWithValue("@file_name", fileDm.FileName);
                    command.Parameters.AddWithValue("@extention", fileDm.Extention);
                    command.Parameters.AddWithValue("@hash", fileDm.Hash);
                    command.Parameters.AddWithValue("@size", fileDm.Size);
                    // SQLite returns the rowid as a boxed Int64, so unboxing to long matches.
                    fileId = (long)command.ExecuteScalar();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool Update(FileDm fileDm)
        {
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // Every column is overwritten from fileDm, so the caller must pass a fully filled
                // object, not just the changed fields.
                var command = new SQLiteCommand("UPDATE file_metadata SET letter_id = @letter_id, file_name = @file_name, extention = @extention, hash = @hash, size = @size WHERE id = @id;", _connection);
                using (command)
                {
                    command.Parameters.AddWithValue("@id", fileDm.Id);
                    command.Parameters.AddWithValue("@letter_id", fileDm.LetterId);
                    command.Parameters.AddWithValue("@file_name", fileDm.FileName);
                    command.Parameters.AddWithValue("@extention", fileDm.Extention);
                    command.Parameters.AddWithValue("@hash", fileDm.Hash);
                    command.Parameters.AddWithValue("@size", fileDm.Size);
                    // The affected row count is ignored. An Id of -1, or an id with no row, still
                    // returns true.
                    command.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool Delete(long fileId)
        {
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                var command = new SQLiteCommand("DELETE FROM file_metadata WHERE id = @id;", _connection);
                using (command)
                {
                    command.Parameters.AddWithValue("@id", fileId);
                    // Deleting an id that does not exist changes nothing and still returns true.
                    command.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool DeleteByLetter(long letterId)
        {
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // Removes every file row of the letter in one statement. A letter with no files
                // still gives true.
                var command = new SQLiteCommand("DELETE FROM file_metadata WHERE letter_id = @letter_id;", _connection);
                using (command)
                {
                    command.Parameters.AddWithValue("@letter_id", letterId);
                    command.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}
