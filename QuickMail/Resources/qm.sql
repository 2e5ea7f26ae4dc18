CREATE TABLE IF NOT EXISTS folder_rule (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    parent_id INTEGER,
    title TEXT NOT NULL,
    folder_path TEXT NOT NULL,
    folder_action INT NOT NULL,
    addresses TEXT,
    file_types TEXT,
    subject TEXT,
    replace INT,
    message_text TEXT,
    save_message BOOLEAN,
    message_from_file BOOLEAN
);

CREATE TABLE IF NOT EXISTS letter (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    folder_rule_id INTEGER,
    uid TEXT,
    subject TEXT,
    letter_from TEXT,
    letter_to TEXT,
    message_text TEXT,
    letter_date DATETIME,
    type INT
);

CREATE TABLE IF NOT EXISTS file_metadata (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    letter_id INTEGER NOT NULL,
    file_name TEXT,
    extention TEXT,
    hash TEXT,
    size INTEGER
);
