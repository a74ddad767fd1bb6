-- MariaDB tables of the profile providers (Studio.Web.Profile over MySql.Web): applications, users, and
-- profiles, which hold the "mysql" mode's value index and data and one column per profile property in
-- "column" mode (here the properties Theme and Address.City of the example and tests).
create table if not exists my_aspnet_Applications (
    id int auto_increment primary key,
    name varchar(256),
    description varchar(256)
);
create table if not exists my_aspnet_Users (
    id int auto_increment primary key,
    applicationId int not null,
    name varchar(256) not null,
    isAnonymous tinyint(1) not null default 1,
    lastActivityDate datetime
);
create table if not exists my_aspnet_Profiles (
    userId int primary key,
    valueindex longtext,
    stringdata longtext,
    binarydata longblob,
    lastUpdatedDate datetime,
    Theme varchar(100),
    Address_City varchar(100)
);
