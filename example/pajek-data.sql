-- Example data of the main database: firm 4, enough to show each job once.
SET search_path TO db2nspajek;

INSERT INTO Types VALUES (103, 'kos', 'KOS'), (104, 'rola', 'ROL');
INSERT INTO Customer VALUES ('0001', 4, 1002, 'Sortirka'), ('0002', 4, 1002, 'Blagajna Center'), ('0003', 4, 1002, 'Trezor');
INSERT INTO Subject VALUES ('0001', 4, 1002, 'Sortirka'), ('0002', 4, 1002, 'Blagajna Center'), ('0003', 4, 1002, 'Trezor');

-- Coins: Price1 is the coin's value, Price2 the coins per unit (roll).
INSERT INTO Products VALUES
  ('C200', 4, 1011, '2 € rola', 2, 25, 104, 103), ('C100', 4, 1011, '1 € rola', 1, 25, 104, 103),
  ('C050', 4, 1011, '50 c rola', 0.5, 40, 104, 103), ('C010', 4, 1011, '10 c rola', 0.1, 40, 104, 103),
  ('AMA0000000', 4, 1019, 'Amanet', 0, 0, 103, 103),
  ('BOX0001', 4, 1017, 'Škatla 1', 0, 0, 103, 103), ('BOX0002', 4, 1017, 'Škatla 2', 0, 0, 103, 103);
INSERT INTO Object VALUES ('G1', 4, 2024, 'Evri'), ('G2', 4, 2024, 'Centi'),
  ('C200', 4, 1011, '2 €'), ('C100', 4, 1011, '1 €'), ('C050', 4, 1011, '50 c'), ('C010', 4, 1011, '10 c'),
  ('BOX0001', 4, 1017, 'Škatla 1'), ('BOX0002', 4, 1017, 'Škatla 2');

-- Object list 51010: groups (Curr_Type 2024), then the coins of each group chained by Prev_*.
INSERT INTO Object_Interconnections VALUES
  (1, '51010', 4, 2023, 'G1', 4, 2024, NULL, NULL, NULL),
  (2, '51010', 4, 2023, 'G2', 4, 2024, 'G1', 4, 2024),
  (10, 'G1', 4, 2024, 'C200', 4, 1011, NULL, NULL, NULL),
  (11, 'G1', 4, 2024, 'C100', 4, 1011, 'C200', 4, 1011),
  (20, 'G2', 4, 2024, 'C050', 4, 1011, NULL, NULL, NULL),
  (21, 'G2', 4, 2024, 'C010', 4, 1011, 'C050', 4, 1011);

-- Active stock (owner 1, status 1): locations, an amanet with its serial, and packing at REL%/100%.
INSERT INTO Stock VALUES
  (1, '0001', 4, 1002, 1, 4, 1001, 'C200', 4, 1011, 4, 104, 0, 103, NULL, 1),
  (2, '0001', 4, 1002, 1, 4, 1001, 'C050', 4, 1011, 10, 104, 0, 103, NULL, 1),
  (3, '0002', 4, 1002, 1, 4, 1001, 'C100', 4, 1011, 6, 104, 0, 103, NULL, 1),
  (4, '0002', 4, 1002, 1, 4, 1001, 'C010', 4, 1011, 3, 104, 0, 103, NULL, 1),
  (5, '0003', 4, 1002, 1, 4, 1001, 'C200', 4, 1011, 2, 104, 0, 103, NULL, 1),
  (6, '0002', 4, 1002, 1, 4, 1001, 'AMA0000000', 4, 1019, 1, 103, 0, 103, 'A-5001', 1),
  (7, 'REL0001', 4, 1002, 1, 4, 1001, 'C200', 4, 1011, 1, 104, 0, 103, NULL, 1),
  (8, '1000123', 4, 1002, 1, 4, 1001, 'C200', 4, 1011, 3, 104, 0, 103, NULL, 1),
  (9, '1000124', 4, 1002, 1, 4, 1001, 'C050', 4, 1011, 2, 104, 0, 103, NULL, 1);

-- Count document INV0001, dated today, its positions by location and their stock rows, with a
-- serial (INVSER0000) and an amanet (INVAMA0000) entry; INV0000 is older than the default range.
INSERT INTO Head (Firm, Head, DocType, Code, Type, Status, DTCreation) VALUES
  (4, 'INV0001', 10004, 1, 1001, 9, CURRENT_DATE + TIME '09:00'),
  (4, 'INV0000', 10004, 1, 1001, 9, CURRENT_DATE - 20),
  (4, 'AM-1001', 10005, 1, 1001, 9, CURRENT_DATE - 1);
INSERT INTO DelNote VALUES (4, 10004, 'INV0001', '0', 9), (4, 10004, 'INV0000', '0', 9), (4, 10005, 'AM-1001', 'AM-1001', 9);
INSERT INTO Position VALUES
  (4, 10004, 'INV0001', '0', 1, 'C200', 1011, '0001', 4, 0, 104, 9),
  (4, 10004, 'INV0001', '0', 2, 'C050', 1011, '0001', 9, 0, 104, 9),
  (4, 10004, 'INV0001', '0', 3, 'C100', 1011, '0002', 6, 0, 104, 9),
  (4, 10004, 'INV0001', '0', 4, 'C010', 1011, '0002', 3, 0, 104, 9),
  (4, 10004, 'INV0001', '0', 5, 'INVSER0000', 1011, '0002', 1, 0, 103, 9),
  (4, 10004, 'INV0001', '0', 6, 'INVAMA0000', 1011, '0003', 1, 0, 103, 9),
  (4, 10004, 'INV0000', '0', 1, 'C200', 1011, '0001', 1, 0, 104, 9),
  (4, 10005, 'AM-1001', 'AM-1001', 1, 'C200', 1011, NULL, 0, 2, 104, 9),
  (4, 10005, 'AM-1001', 'AM-1001', 2, 'C050', 1011, NULL, 0, 5, 104, 9);
INSERT INTO Stock VALUES
  (101, '0001', 4, 1002, 0, 4, 1001, 'C200', 4, 1011, 4, 104, 0, 103, NULL, 9),
  (102, '0001', 4, 1002, 0, 4, 1001, 'C050', 4, 1011, 9, 104, 0, 103, NULL, 9),
  (103, '0002', 4, 1002, 0, 4, 1001, 'C100', 4, 1011, 6, 104, 0, 103, NULL, 9),
  (104, '0002', 4, 1002, 0, 4, 1001, 'C010', 4, 1011, 3, 104, 0, 103, NULL, 9),
  (105, '0002', 4, 1002, 0, 4, 1001, 'INVSER0000', 4, 1011, 1, 103, 0, 103, 'S-778', 9),
  (106, '0003', 4, 1002, 0, 4, 1001, 'INVAMA0000', 4, 1011, 1, 103, 0, 103, 'AM-1001', 9);
INSERT INTO Documents_Stock_Link VALUES
  (4, 10004, 1, 101, 'INV0001', '0', 1, 9), (4, 10004, 2, 102, 'INV0001', '0', 2, 9),
  (4, 10004, 3, 103, 'INV0001', '0', 3, 9), (4, 10004, 4, 104, 'INV0001', '0', 4, 9),
  (4, 10004, 5, 105, 'INV0001', '0', 5, 9), (4, 10004, 6, 106, 'INV0001', '0', 6, 9);

-- Boxes: BOX0001 placed at place 12 of the second database, BOX0002 with no place.
INSERT INTO BoxLocations VALUES (4, 1017, 'BOX0001', 12, CURRENT_DATE);
INSERT INTO Position VALUES (4, 10007, 'BOXDOC1', '0', 1, 'BOX0001', 1017, NULL, 1, 0, 103, 9);
INSERT INTO Stock VALUES (201, '0003', 4, 1002, 0, 4, 1001, 'BOX0001', 4, 1017, 1, 103, 0, 103, NULL, 9);
INSERT INTO Documents_Stock_Link VALUES (4, 10007, 7, 201, 'BOXDOC1', '0', 1, 9);
