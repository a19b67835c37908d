-- Stand-in: the Access tables that the code reads and writes, made as an SQLite file that the
-- SQLite ODBC driver opens under the Access driver name (stubs/setup.sh).
CREATE TABLE IF NOT EXISTS Systeem (SysOms VARCHAR(255) PRIMARY KEY, MemoSysVal TEXT);
CREATE TABLE IF NOT EXISTS tandarts (TNummer INTEGER PRIMARY KEY, PersNaam VARCHAR(50));
CREATE TABLE IF NOT EXISTS Medew (volgnr INTEGER PRIMARY KEY, MWNaam VARCHAR(50), MwNr VARCHAR(10));
CREATE TABLE IF NOT EXISTS Historie (HPatNr INTEGER, HisrecV2 TEXT);
