-- Rental system database nex_wyp_*: only the tables and columns that the programs' queries use
-- (elzab, novitus: documents, their lines, customers, goods, VAT rates).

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
    dok_DF int default 0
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
