-- Stand-in for T-SQL's CONVERT(Datetime, DTCreation, 113) on PostgreSQL: the Head table gets an
-- empty column named Datetime, and convert(target, value, style) returns the value.
ALTER TABLE db2nspajek.Head ADD COLUMN Datetime timestamp;
CREATE FUNCTION public.convert(anyelement, anyelement, integer) RETURNS anyelement
    LANGUAGE sql IMMUTABLE AS 'SELECT $2';
