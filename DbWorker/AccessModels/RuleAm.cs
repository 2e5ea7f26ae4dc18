/*
 * Reads and writes rows of the SQLite table folder_rule as RuleDm objects. Rules link through
 * parent_id: NULL marks a main rule, otherwise the column holds the id of the parent rule. In
 * memory, ParentId -1 stands for NULL. The three selects (all rows, main rules, subrules of one
 * parent) map columns the same way and turn NULL optional columns into an empty string,
 * ReplaceFile.Unknown or false. Insert and Update write the same eleven columns, storing enums as
 * integers. Every method needs the caller's open connection and returns false when it is closed or
 * when an exception is caught and logged.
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
    public class RuleAm
    {
        //------------------------------------------------------------------------------
        // Fields region

        private readonly SQLiteConnection _connection;

        /// <summary>
        /// Used only in catch blocks, and it records only the exception message.
        /// </summary>
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();



        //------------------------------------------------------------------------------
        // Constructor region

        public RuleAm(SQLiteConnection connection)
        {
            // Stored as passed. This class never opens, closes or disposes the connection.
            _connection = connection;
        }



        //------------------------------------------------------------------------------
        // Public methods region

        public bool SelectAll(out List<RuleDm> ruleDms)
        {
            // Assigned before the try, so a failure during reading leaves the rows read so far in
            // the list while the method returns false.
            ruleDms = new List<RuleDm>();
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }
                
                // Columns are read by name. id, title, folder_path and folder_action are cast
                // directly, so a NULL there throws and makes the method return false. The other
                // columns are checked for DBNull first.
                using (var command = new SQLiteCommand("SELECT * FROM folder_rule;", _connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // As an example, a row with parent_id, replace and save_message all NULL
                        // maps to ParentId -1, Replace ReplaceFile.Unknown and SaveMessage false.
                        // A missing string becomes string.Empty, not null.
                        ruleDms.Add(new RuleDm
                                    {
                                        Id = (long)reader["id"],
                                        ParentId = reader["parent_id"] == DBNull.Value ? -1 : (long)reader["parent_id"],
                                        Title = (string)reader["title"],
                                        DirectoryPath = (string)reader["folder_path"],
                                        Action = (RuleAction)reader["folder_action"],
                                        Addresses = reader["addresses"] == DBNull.Value ? string.Empty : (string)reader["addresses"],
                                        FileTypes = reader["file_types"] == DBNull.Value ? string.Empty : (string)reader["file_types"],
                                        Subject = reader["subject"] == DBNull.Value ? string.Empty : (string)reader["subject"],
                                        Replace = reader["replace"] == DBNull.Value ? ReplaceFile.Unknown : (ReplaceFile)reader["replace"],
                                        MessageText = reader["message_text"] == DBNull.Value ? string.Empty : (string)reader["message_text"],
                                        SaveMessage = reader["save_message"] != DBNull.Value && (bool)reader["save_message"],
                                        MessageFromFile = reader["message_from_file"] != DBNull.Value && (bool)reader["message_from_file"]
                        });
                    }
                }
                // An empty table gives true with an empty list.
                return true;

            }
            catch (Exception ex)
            {
                // Logs " -- DbWorker.AccessModels.RuleAm.SelectAll -- " followed by the message;
                // the method name comes from reflection at run time.
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public bool SelectMainRules(out List<RuleDm> ruleDms)
        {
            ruleDms = new List<RuleDm>();
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // IS NULL is needed because in SQL "parent_id = NULL" matches no row.
                using (var command = new SQLiteCommand("SELECT * FROM folder_rule WHERE parent_id IS NULL;", _connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // ParentId is fixed at -1 rather than read, because the query only returns
                        // rows whose parent_id is NULL.
                        ruleDms.Add(new RuleDm
                                    {
                                        Id = (long)reader["id"],
                                        ParentId = -1,
                                        Title = (string)reader["title"],
                                        DirectoryPath = (string)reader["folder_path"],
                                        Action = (RuleAction)reader["folder_action"],
                                        Addresses = reader["addresses"] == DBNull.Value ? string.Empty : (string)reader["addresses"],
                                        FileTypes = reader["file_types"] == DBNull.Value ? string.Empty : (string)reader["file_types"],
                                        Subject = reader["subject"] == DBNull.Value ? string.Empty : (string)reader["subject"],
                                        Replace = reader["replace"] == DBNull.Value ? ReplaceFile.Unknown : (ReplaceFile)reader["replace"],
                                        MessageText = reader["message_text"] == DBNull.Value ? string.Empty : (string)reader["message_text"],
                                        SaveMessage = reader["save_message"] != DBNull.Value && (bool)reader["save_message"],
                                        MessageFromFile = reader["message_from_file"] != DBNull.Value && (bool)reader["message_from_file"]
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

        public bool SelectSubrules(long parentId, out List<RuleDm> ruleDms)
        {
            ruleDms = new List<RuleDm>();

            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // Because NULL never equals a value, passing -1 or 0 here returns no rows, not the
                // main rules; SelectMainRules covers those.
                using (var command = new SQLiteCommand("SELECT * FROM folder_rule WHERE parent_id = @parentId;", _connection))
                {
                    command.Parameters.AddWithValue("@parentId", parentId);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ParentId comes from the argument, which the WHERE clause guarantees
                            // equals the stored column.
                            ruleDms.Add(new RuleDm
                            {
                                Id = (long)reader["id"],
                                ParentId = parentId,
                                Title = (string)reader["title"],
                                DirectoryPath = (string)reader["folder_path"],
                                Action = (RuleAction)reader["folder_action"],
                                Addresses = reader["addresses"] == DBNull.Value ? string.Empty : (string)reader["addresses"],
                                FileTypes = reader["file_types"] == DBNull.Value ? string.Empty : (string)reader["file_types"],
                                Subject = reader["subject"] == DBNull.Value ? string.Empty : (string)reader["subject"],
                                Replace = reader["replace"] == DBNull.Value ? ReplaceFile.Unknown : (ReplaceFile)reader["replace"],
                                MessageText = reader["message_text"] == DBNull.Value ? string.Empty : (string)reader["message_text"],
                                SaveMessage = reader["save_message"] != DBNull.Value && (bool)reader["save_message"],
                                MessageFromFile = reader["message_from_file"] != DBNull.Value && (bool)reader["message_from_file"]
                            });
                        }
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

        public bool Insert(RuleDm ruleDm, out long ruleId)
        {
            // -1 matches the RuleDm.Id default and is what the caller gets on any failure.
            ruleId = -1;

            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // The INSERT produces no rows, so ExecuteScalar returns the value of
                // last_insert_rowid(), which is the new id on this connection.
                var command = new SQLiteCommand("INSERT INTO folder_rule (parent_id, title, folder_path, folder_action, addresses, file_types, subject, replace, message_text, save_message, message_from_file) " +
                                                    "VALUES (@parent_id, @title, @folder_path, @folder_action, @addresses, @file_types, @subject, @replace, @message_text, @save_message, @message_from_file); SELECT last_insert_rowid();", _connection);
                using (command)
                {
                    // Any ParentId of 0 or below is stored as NULL, so both the default -1 and 0
                    // make a main rule. A ParentId of 5 stores 5 and makes this a subrule of rule
                    // 5. This mirrors the read side, which turns NULL into -1.
                    if (ruleDm.ParentId <= 0)
                    {
                        command.Parameters.AddWithValue("@parent_id", DBNull.Value);
                    }
                    else
                    {
                        command.Parameters.AddWithValue("@parent_id", ruleDm.ParentId);
                    }
                    command.Parameters.AddWithValue("@title", ruleDm.Title);
                    command.Parameters.AddWithValue("@folder_path", ruleDm.DirectoryPath);
                    // Enums are written as their integer values and cast back to the enum type
                    // when read.
                    command.Parameters.AddWithValue("@folder_action", (int)ruleDm.Action);
                    // Empty strings are written as "" rather than NULL. A NULL column read into
                    // string.Empty and saved again therefore becomes an empty string in the table.
                    command.Parameters.AddWithValue("@addresses", ruleDm.Addresses);
                    command.Parameters.AddWithValue("@file_types", ruleDm.FileTypes);
                    command.Parameters.AddWithValue("@subject", ruleDm.Subject);
                    command.Parameters.AddWithValue("@replace", (int)ruleDm.Replace);
                    command.Parameters.AddWithValue("@message_text", ruleDm.MessageText);
                    command.Parameters.AddWithValue("@save_message", ruleDm.SaveMessage);
                    command.Parameters.AddWithValue("@message_from_file", ruleDm.MessageFromFile);
                    // The boxed Int64 rowid unboxes to long.
                    ruleId = (long)command.ExecuteScalar();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a constraint error from the INSERT, ends here with ruleId
                // still -1.
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        
        public bool Update(RuleDm ruleDm)
        {
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // Every column except id is overwritten, so the caller must pass a fully filled
                // RuleDm, not just the changed fields.
                var command = new SQLiteCommand("UPDATE folder_rule SET parent_id = @parent_id, title = @title, folder_path = @folder_path, folder_action = @folder_action, addresses = @addresses, " +
                                                    "file_types = @file_types, subject = @subject, replace = @replace, message_text = @message_text, save_message = @save_message, " +
                                                    "message_from_file = @message_from_file  WHERE id = @id;", _connection);
                
                using (command)
                {
                    // The same rule as Insert applies, so setting ParentId to -1 turns a subrule
                    // into a main rule, and a positive value moves the rule under that parent.
                    if (ruleDm.ParentId <= 0)
                    {
                        command.Parameters.AddWithValue("@parent_id", DBNull.Value);
                    }
                    else
                    {
                        command.Parameters.AddWithValue("@parent_id", ruleDm.ParentId);
                    }
                    command.Parameters.AddWithValue("@title", ruleDm.Title);
                    command.Parameters.AddWithValue("@folder_path", ruleDm.DirectoryPath);
                    command.Parameters.AddWithValue("@folder_action", (int)ruleDm.Action);
                    command.Parameters.AddWithValue("@addresses", ruleDm.Addresses);
                    command.Parameters.AddWithValue("@file_types", ruleDm.FileTypes);
                    command.Parameters.AddWithValue("@subject", ruleDm.Subject);
                    command.Parameters.AddWithValue("@replace", (int)ruleDm.Replace);
                    command.Parameters.AddWithValue("@message_text", ruleDm.MessageText);
                    command.Parameters.AddWithValue("@save_message", ruleDm.SaveMessage);
                    command.Parameters.AddWithValue("@message_from_file", ruleDm.MessageFromFile);
                    // The parameters are named, so the order in which they are added does not need
                    // to follow their order in the SQL.
                    command.Parameters.AddWithValue("@id", ruleDm.Id);
                    // The affected row count is ignored, so an id with no matching row still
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

        /// <summary>
        /// Subrules pointing at the rule are not removed here.
        /// </summary>
        public bool Delete(long ruleId)
        {
            // Deleting an id that does not exist still returns true.
            try
            {
                if (_connection.State != ConnectionState.Open)
                {
                    return false;
                }

                var command = new SQLiteCommand("DELETE FROM folder_rule WHERE id = @id;", _connection);
                using (command)
                {
                    command.Parameters.AddWithValue("@id", ruleId);
                    command.ExecuteNonQuery();
                }

                return true;
            }
            catch (Exception ex)
            {
                // The exception message is all that is recorded, so a failed delete leaves only a
                // one-line log entry.
                _logger.Error(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}
