-- Stand-in for T-SQL's CONVERT(Datetime, DTCreation, 113) on PostgreSQL: the Head table gets an
-- empty column named Datetime, and convert(target, value, style) returns the value.
ALTER TABLE db2nspajek.Head ADD COLUMN Datetime timestamp;
CREATE FUNCTION public.convert(anyelement, anyelement, integer) RETURNS anyelement
    LANGUAGE sql IMMUTABLE AS 'SELECT $2';
-- Where the given SQL names no ORDER BY (the groups of an object list), SQL Server hands rows on
-- in stored order; nested-loop joins keep the outer table's stored order on PostgreSQL too.
DO $$ BEGIN
    EXECUTE format('ALTER DATABASE %I SET enable_hashjoin = off', current_database());
    EXECUTE format('ALTER DATABASE %I SET enable_mergejoin = off', current_database());
END $$;
