-- SQL Server stand-in: what every database needs so that the T-SQL the app sends runs on
-- PostgreSQL. Loaded into each database the stand-in creates. Objects live in schema dbo.
CREATE SCHEMA IF NOT EXISTS dbo;

-- ISNULL for the argument types the code passes (a NULL date falls back to day n after 1900-01-01,
-- a NULL text to the number as text, as SQL Server converts them).
CREATE FUNCTION dbo.isnull(integer, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';
CREATE FUNCTION dbo.isnull(float8, float8) RETURNS float8 LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';
CREATE FUNCTION dbo.isnull(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';
CREATE FUNCTION dbo.isnull(text, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2::text)';
CREATE FUNCTION dbo.isnull(timestamp, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, timestamp ''1900-01-01'' + $2 * interval ''1 day'')';

CREATE FUNCTION dbo.getdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT localtimestamp';

-- DATEADD(day|month|..., n, date); the stand-in quotes the unit.
CREATE FUNCTION dbo.dateadd(text, integer, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS 'SELECT $3 + $2 * (''1 '' || $1)::interval';

-- String concatenation with +.
CREATE FUNCTION dbo.concat_plus(text, text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1 || $2';
CREATE OPERATOR dbo.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = dbo.concat_plus);

-- A bit column compared with 1 or 0.
CREATE FUNCTION dbo.int_eq_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) = $2';
CREATE OPERATOR dbo.= (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = dbo.int_eq_bool);

-- SERVERPROPERTY as Entity Framework asks it (EngineEdition 3: not Azure).
CREATE FUNCTION dbo.serverproperty(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT 3';
