-- The second database: places of boxes.
CREATE TABLE s_poslovalnica (id integer PRIMARY KEY, Naziv varchar(100));
