-- MariaDB table of the message form (komunikator): only the columns the form reads and writes.
create table if not exists zl_komunikator (
    wia_id int auto_increment primary key,
    wia_odczyt tinyint not null default 0,
    wia_data date,
    wia_czas time,
    wia_od varchar(100),
    wia_do text,
    wia_tresc text,
    wia_klient varchar(50),
    wia_temat text,
    wia_zbiorcza tinyint not null default 0,
    wia_waznosc datetime
) character set utf8mb4;
