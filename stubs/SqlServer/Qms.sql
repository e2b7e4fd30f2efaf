-- The Qms database of the SQL Server stand-in, in SQLite: tables only; rows come in through BaseServlet.
CREATE TABLE IPLocation(StartIP INTEGER, EndIP INTEGER, country TEXT, local TEXT);
CREATE TABLE tbNews(News_ID INTEGER PRIMARY KEY, Title TEXT, Pic TEXT, Hits INTEGER);
CREATE TABLE Code(Code_ID INTEGER PRIMARY KEY, Code_Value TEXT);
