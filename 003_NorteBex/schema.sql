-- MariaDB tables that NorteBex's SQL reads and writes.
CREATE TABLE IF NOT EXISTS settings (
    name VARCHAR(100) NOT NULL,
    value TEXT,
    mw INT NOT NULL,
    pc VARCHAR(100) NOT NULL DEFAULT '',
    PRIMARY KEY (name, mw, pc)
);
CREATE TABLE IF NOT EXISTS Notes (
    patid INT NOT NULL,
    Kind INT NOT NULL,
    Note TEXT
);
CREATE TABLE IF NOT EXISTS afsprbev (
    patid INT NOT NULL,
    dtMutatie VARCHAR(16)
);
