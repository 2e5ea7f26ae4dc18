/*
 * Reads, searches, adds, changes and deletes rows of the SQLite letter table, turning each row
 * into a LetterDm and back. Every method first checks that the shared connection is open, runs one
 * parameterised command and reports success as a bool instead of throwing. Results come back
 * through out parameters, and any exception is logged with the class and method name and turned
 * into false. The connection is handed in from outside and is never opened or closed here, so the
 * caller must open it before any call.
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
    public class LetterAm
    {
        /// <summary>
        /// Supplied by the caller and used by every command; each method returns false while its
        /// State is anything but Open.
        /// </summary>
        private readonly SQLiteConnection _connection;
        private readonly Logger _logger;

        public LetterAm(SQLiteConnection connection)
        {
            _connection = connection;
            _logger = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Returns every letter row. On false the list may still hold the rows read before the
        /// failure, so callers should not trust it then.
        /// </summary>
        public bool SelectAll(out List<LetterDm> lettersDm)
        {
            lettersDm = new List<LetterDm>();
            try
            {
                if (_connection.State != ConnectionState.Open) return false;
                using (var command = new SQLiteCommand("SELECT * FROM letter;", _connection))
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        lettersDm.Add(new LetterDm
                        {
                            Id = (long)reader["id"],
                            RuleId = reader["folder_rule_id"] == DBNull.Value ? -1 : (long)reader["folder_rule_id"],
                            Uid = reader["uid"] == DBNull.Value ? string.Empty : (string)reader["uid"],
                            Subject = (string)reader["subject"],
                            From = (string)reader["letter_from"],
                            To = (string)reader["letter_to"],
                            MessageText = (string)reader["message_text"],
                            LetterDate = (DateTime)reader["letter_date"],
                            Type = (LetterType)reader["type"]
                        });
                return true;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not its stack trace.
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the letters tied to one rule id. Because Insert stores a RuleId of zero or less
        /// as NULL and SQL equality never matches NULL, calling this with -1 returns an empty list
        /// and true, not the letters without a rule.
        /// </summary>
        public bool SelectByRule(long ruleId, out List<LetterDm> lettersDm)
        {
            lettersDm = new List<LetterDm>();
            try
            {
                if (_connection.State != ConnectionState.Open) return false;
                using (var command = new SQLiteCommand("SELECT * FROM letter WHERE folder_rule_id = @i_folder_id;", _connection))
                {
                    command.Parameters.AddWithValue("@i_folder_id", ruleId);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            lettersDm.Add(new LetterDm
                            {
                                Id = (long) reader["id"],
                                RuleId = ruleId,
                                Uid = reader["uid"] == DBNull.Value ? string.Empty : (string) reader["uid"],
                                Subject = (string) reader["subject"],
                                From = (string) reader["letter_from"],
                                To = (string) reader["letter_to"],
                                MessageText = (string) reader["message_text"],
                                LetterDate = (DateTime) reader["letter_date"],
                                Type = (LetterType) reader["type"]
                            });
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Finds letters whose sender, recipient, subject, body or attached file name contains the
        /// query text. The LEFT JOIN keeps letters that have no file_metadata rows, and GROUP BY
        /// letter.id folds the several joined rows of a letter with many files into one result.
        /// </summary>
        public bool Search(string query, out List<LetterDm> lettersDm)
        {
            lettersDm = new List<LetterDm>();
            try
            {
                if (_connection.State != ConnectionState.Open) return false;
                using (var command = new SQLiteCommand("SELECT letter.id, letter.folder_rule_id, letter.uid, letter.subject, letter.letter_from, letter.letter_to, letter.message_text, letter.letter_date, letter.type " +
                    "FROM letter " +
                    "LEFT JOIN file_metadata ON letter.id = file_metadata.letter_id " +
                    "WHERE letter.letter_from LIKE @i_query OR letter.letter_to LIKE @i_query OR letter.subject LIKE @i_query OR letter.message_text LIKE @i_query OR file_metadata.file_name LIKE @i_query " +
                    "GROUP BY letter.id;", _connection))
                {
                    // Wraps the text for a substring match, so "inv" becomes "%inv%". Any % or _
                    // in the query keeps its LIKE wildcard meaning, and SQLite's LIKE ignores case
                    // for ASCII letters by default.
                    query = string.Format("%{0}%", query);
                    command.Parameters.AddWithValue("@i_query", query);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            lettersDm.Add(new LetterDm
                            {
                                Id = (long) reader["id"],
                                RuleId = reader["folder_rule_id"] == DBNull.Value ? -1 : (long) reader["folder_rule_id"],
                                Uid = reader["uid"] == DBNull.Value ? string.Empty : (string) reader["uid"],
                                Subject = (string) reader["subject"],
                                From = (string) reader["letter_from"],
                                To = (string) reader["letter_to"],
                                MessageText = (string) reader["message_text"],
                                LetterDate = (DateTime) reader["letter_date"],
                                Type = (LetterType) reader["type"]
                            });
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds one letter and returns the new row id through letterId, which stays -1 when the
        /// method returns false.
        /// </summary>
        public bool Insert(LetterDm letterDm, out long letterId)
        {
            letterId = -1;
            try
            {
                if (_connection.State != ConnectionState.Open) return false;

                using (var command = new SQLiteCommand("INSERT INTO letter (folder_rule_id, uid, subject, letter_from, letter_to, message_text, letter_date, type) " +
                                                       "VALUES (@folder_rule_id, @uid, @subject, @letter_from, @letter_to, @message_text, @letter_date, @type); SELECT last_insert_rowid();",
                    _connection))
                {
                    // A RuleId of zero or less is written as NULL, so a letter without a rule is
                    // stored with no folder_rule_id; SelectAll reads that NULL back as -1.
                    if (letterDm.RuleId <= 0) command.Parameters.AddWithValue("@folder_rule_id", DBNull.Value);
                    else command.Parameters.AddWithValue("@folder_rule_id", letterDm.RuleId);
                    command.Parameters.AddWithValue("@uid", letterDm.Uid);
                    command.Parameters.AddWithValue("@subject", letterDm.Subject);
                    command.Parameters.AddWithValue("@letter_from", letterDm.From);
                    command.Parameters.AddWithValue("@letter_to", letterDm.To);
                    command.Parameters.AddWithValue("@message_text", letterDm.MessageText);
                    command.Parameters.AddWithValue("@letter_date", letterDm.LetterDate);
                    command.Parameters.AddWithValue("@type", letterDm.Type);
                    // The command holds two statements, and ExecuteScalar returns the first column
                    // of the last one, last_insert_rowid(), which is the id given to the row just
                    // inserted on this connection.
                    letterId = (long) command.ExecuteScalar();
                }                
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Overwrites every column of the row whose id equals letter.Id, with the same NULL rule
        /// for RuleId as Insert. The affected row count is ignored, so an id with no matching row
        /// still returns true.
        /// </summary>
        public bool Update(LetterDm letter)
        {
            try
            {
                if (_connection.State != ConnectionState.Open) return false;

                using (var command = new SQLiteCommand("UPDATE letter " +
                                                       "SET folder_rule_id = @folder_rule_id, uid = @uid, subject = @subject, letter_from = @letter_from, letter_to = @letter_to, " +
                                                       "message_text = @message_text, letter_date = @letter_date, type = @type WHERE id = @id;",
                    _connection))
                {
                    if (letter.RuleId <= 0) command.Parameters.AddWithValue("@folder_rule_id", DBNull.Value);
                    else command.Parameters.AddWithValue("@folder_rule_id", letter.RuleId);
                    command.Parameters.AddWithValue("@uid", letter.Uid);
                    command.Parameters.AddWithValue("@subject", letter.Subject);
                    command.Parameters.AddWithValue("@letter_from", letter.From);
                    command.Parameters.AddWithValue("@letter_to", letter.To);
                    command.Parameters.AddWithValue("@message_text", letter.MessageText);
                    command.Parameters.AddWithValue("@letter_date", letter.LetterDate);
                    command.Parameters.AddWithValue("@type", letter.Type);
                    command.Parameters.AddWithValue("@id", letter.Id);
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

        /// <summary>
        /// Removes the row with this id. As with Update, true is returned whether or not a row was
        /// actually deleted.
        /// </summary>
        public bool Delete(long letterId)
        {
            try
            {
                if (_connection.State != ConnectionState.Open) return false;

                using (var command = new SQLiteCommand("DELETE FROM letter WHERE id = @id;", _connection))
                {
                    command.Parameters.AddWithValue("@id", letterId);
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
