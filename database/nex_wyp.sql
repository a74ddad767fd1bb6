-- Rental system database nex_wyp_*: only the tables and columns that the programs' queries use
-- (elzab, novitus: documents, their lines, customers, goods, VAT rates; the contracts form: contracts,
-- their document links, reservations with their lines, vehicles, permissions).

create table nex_wyp__kontrahenci (
    kh_Id int primary key,
    kh_nazwa nvarchar(100),
    kh_NazwaPelna nvarchar(250),
    kh_kod nvarchar(10),
    kh_miasto nvarchar(50),
    kh_Ulica nvarchar(100),
    kh_NrDomu nvarchar(10),
    kh_NrLokalu nvarchar(10),
    kh_Telefon nvarchar(30),
    kh_nip nvarchar(20)
);

create table nex_wyp_dokumenty (
    dok_id int primary key,
    dok_khid int,
    dok_mnem nvarchar(10),
    dok_nrpelny nvarchar(50),
    dok_dataWystawienia datetime,
    dok_dataOtrzymania datetime,
    dok_zaplaconoForma nvarchar(50),
    dok_zaplaconoGotowka decimal(18, 2),
    dok_zaplaconoKarta decimal(18, 2),
    dok_wartoscUslugiN decimal(18, 2),
    dok_wartoscUslugiB decimal(18, 2),
    dok_wartoscTowaryN decimal(18, 2),
    dok_wartoscTowaryB decimal(18, 2),
    dok_wartoscNetto decimal(18, 2),
    dok_wartoscBrutto decimal(18, 2),
    dok_wartoscKosztN decimal(18, 2),
    dok_DF int default 0,
    dok_typ int,
    dok_uwagi nvarchar(250)
);

create table nex_wyp__sl_vat (
    vat_id int primary key,
    vat_symbol nvarchar(10)
);

create table nex_wyp__towary (
    tw_Id int primary key,
    tw_Symbol nvarchar(50),
    tw_Nazwa nvarchar(100),
    tw_jm nvarchar(10)
);

create table nex_wyp__towaryParametry (
    twp_twid int
);

create table nex_wyp_dokumentyPozycje (
    dokp_id int primary key,
    dokp_dokid int,
    dokp_lp int,
    dokp_rodzaj nvarchar(1),
    dokp_nazwa nvarchar(100),
    dokp_twid int,
    dokp_vatid int,
    dokp_ilosc decimal(18, 4),
    dokp_cenaBruttoPo decimal(18, 2),
    dokp_Material nvarchar(1)
);

create table nex_wyp_pojazdy (
    poj_id int primary key,
    poj_nrrej nvarchar(20),
    poj_marka nvarchar(50),
    poj_model nvarchar(50)
);

-- A reservation; its equipment are child reservations (rez_idOjca). rez_godziny: 0 day, 1 hour, 2 month.
create table nex_wyp__rezerwacje (
    rez_id int primary key,
    rez_idOjca int,
    rez_idkh int,
    rez_status int default 0,
    rez_pojazd int,
    rez_godziny int default 0,
    rez_dni decimal(18, 2),
    rez_cenabrutto decimal(18, 2),
    rez_rabat decimal(18, 2) default 0,
    rez_vat decimal(18, 2),
    rez_wyposazenieDolicz nvarchar(20),
    rez_licznikStart decimal(18, 1),
    rez_licznikStop decimal(18, 1),
    rez_limit decimal(18, 1),
    rez_limitcenabrutto decimal(18, 2),
    rez_limitcenanetto decimal(18, 2),
    rez_paliwoZuzyte decimal(18, 2),
    rez_paliwoCena decimal(18, 2),
    rez_cenaBruttoDzienNow decimal(18, 2),
    rez_cenaBruttoGodzinaNow decimal(18, 2),
    rez_cenaBruttoMiesiacNow decimal(18, 2)
);

-- rezp_licz 1: billed by time, rezp_czas units at rezp_ilosc x the unit price.
create table nex_wyp__rezerwacjePozycje (
    rezp_id int primary key,
    rezp_rezid int,
    rezp_lp int,
    rezp_twid int,
    rezp_rodzaj nvarchar(1),
    rezp_nazwa nvarchar(100),
    rezp_licz int default 0,
    rezp_czas decimal(18, 2),
    rezp_ilosc decimal(18, 4),
    rezp_cenaBrutto decimal(18, 2),
    rezp_cenaBruttoPo decimal(18, 2),
    rezp_rabat decimal(18, 2) default 0,
    rezp_vat decimal(18, 2),
    rezp_vatid int,
    rezp_opisnasz nvarchar(250) default '',
    rezp_opisUkryty nvarchar(250),
    rezp_mechanik nvarchar(50)
);

create table nex_wyp_umowy (
    umo_id int primary key,
    umo_idRez int,
    umo_idkh int,
    umo_nrpelny nvarchar(50),
    umo_nrroz nvarchar(10)
);

-- The document issued for a contract (umof_idfv, with its number when another system issued it).
create table nex_wyp_umowyFv (
    umof_id int primary key,
    umof_idumowy int,
    umof_idfv int,
    umof_fvnumerpelny nvarchar(50)
);

-- Permission codes of the program's users.
create table nex_wyp_uprawnienia (
    upr_uzytkownik nvarchar(100),
    upr_kod nvarchar(20)
);

-- Subiekt GT's own tables in the same database, read by the contracts form's Subiekt path: warehouses,
-- goods and VAT rates.
create table sl_Magazyn (
    mag_Id int primary key,
    mag_Symbol nvarchar(20),
    mag_Nazwa nvarchar(50)
);

create table tw__Towar (
    tw_Id int primary key,
    tw_Symbol nvarchar(20),
    tw_Nazwa nvarchar(50),
    tw_Opis nvarchar(255),
    tw_JednMiary nvarchar(10)
);

create table sl_StawkaVAT (
    vat_Id int primary key,
    vat_Symbol nvarchar(10)
);
