-- Example data of the second database: the place of BOX0001.
INSERT INTO s_poslovalnica VALUES (12, 'Poslovalnica Center'), (13, 'Poslovalnica Sever');
