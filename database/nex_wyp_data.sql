-- A few documents of the rental database for runs and tests.

insert into nex_wyp__kontrahenci values
    (1, 'Jan Kowalski', 'Jan Kowalski Usługi', '00-950', 'Testowo', 'Polna', '3', '', '500 100 200', '123-456-78-90'),
    (2, 'Firma Próbna', 'Firma Próbna sp. z o.o.', '31-001', 'Kraków', 'Długa', '10', '4', '12 345 67 89', '');

insert into nex_wyp__sl_vat values (1, '23%'), (2, '8%'), (1000, 'zw');

insert into nex_wyp__towary values
    (1, 'WYP-DOBA', 'Wynajem samochodu - doba', 'doba'),
    (2, 'PALIWO', 'Paliwo ON', 'l'),
    (3, 'FOTELIK', 'Fotelik dziecięcy', null),
    (4, 'OPONY', 'Opony zimowe', 'kpl');

insert into nex_wyp__towaryParametry values (1), (2);

insert into nex_wyp_dokumenty values
    (101, 1, 'PA', '101/WYP/2026', '2026-12-01', '2026-12-01', 'Karta płatnicza', 0, 311.5, 0, 0, 0, 311.5, 253.25, 311.5, 0, 0, null, null),
    (102, 2, 'PA', '102/WYP/2026', '2026-12-02', '2026-12-02', 'Gotówka', 123, 0, 0, 0, 0, 123, 100, 123, 0, 0, null, null),
    (103, 1, 'PA', '103/WYP/2026', '2026-12-03', '2026-12-03', 'Przelew 7 dni', 0, 0, 0, 0, 0, 50, 40.65, 50, 0, 0, null, null);

insert into nex_wyp_dokumentyPozycje values
    (1, 101, 2, 'T', null, 2, 1, 20, 6.5, null),
    (2, 101, 1, 'J', 'Wynajem Skoda Octavia WX 12345', 1, 1, 3, 50, ''),
    (3, 101, 3, 'T', null, 3, null, 1, 31.5, null),
    (4, 101, 4, 'T', null, 4, 2, 1, 0, 'M'),
    (5, 102, 1, 'T', null, 1, 1, 1, 123, null),
    (6, 103, 1, 'T', null, 3, 1, 2, 25, null);

insert into nex_wyp_pojazdy values (1, 'WX 12345', 'Skoda', 'Octavia'), (2, 'KR 7781A', 'Toyota', 'Corolla');

-- Reservation 10 (Warsaw contract) with a child seat billed separately (11); reservation 20 (Kraków).
insert into nex_wyp__rezerwacje values
    (10, null, 1, 2, 1, 0, 3, 150, 0, 1.23, 'osobno', 1000, 1950, 300, 0.5, 0.41, 12, 6.5, 150, 20, 3000),
    (11, 10, 1, 2, null, 0, 3, 10, 0, 1.23, null, 0, 0, 0, 0, 0, 0, 0, 10, 2, 200),
    (20, null, 2, 2, 2, 0, 2, 180, 10, 1.23, 'razem', 500, 700, 300, 0.6, 0.49, 0, 6.5, 180, 25, 3500);

insert into nex_wyp__rezerwacjePozycje values
    (1, 10, 1, 1, 'J', 'Wynajem Skoda Octavia WX 12345', 1, 3, 1, 150, 150, 0, 1.23, 1, 'WX 12345', null, null),
    (2, 10, 2, 3, 'T', null, 1, 3, 1, 10, 10, 0, 1.23, 1, '', null, null),
    (3, 10, 3, 2, 'T', null, 0, 0, 12, 6.5, 6.5, 0, 1.23, 1, '', null, null),
    (4, 20, 1, 1, 'J', 'Wynajem Toyota Corolla KR 7781A', 1, 2, 1, 180, 162, 10, 1.23, 1, 'KR 7781A', null, null);

insert into nex_wyp_umowy values (1, 10, 1, 'UM/1/WAW/2026', 'WAW'), (2, 20, 2, 'UM/2/KRK/2026', 'KRK');

insert into nex_wyp_umowyFv values (1, 1, null, null), (2, 2, null, null);

insert into nex_wyp_uprawnienia values ('Kowalski Jan', '91107001');

insert into sl_Magazyn values (1, 'MAG', 'Magazyn główny');
insert into tw__Towar values (3, 'FOTELIK', 'Fotelik dziecięcy', '', 'szt.');
insert into sl_StawkaVAT values (1, '23'), (2, '8');
