-- The site's tables and seed rows; the SQL Server stand-in makes the database from this file.
CREATE TABLE admin (adminid INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, Password TEXT, time TEXT);
CREATE TABLE ad (id INTEGER PRIMARY KEY AUTOINCREMENT, logo TEXT, banner1 TEXT, banner2 TEXT, banner3 TEXT, banner4 TEXT, banner5 TEXT, banner6 TEXT);
CREATE TABLE xitong (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, wangzhi TEXT, beian TEXT, keyz TEXT, neirong TEXT);
CREATE TABLE youqing (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, img TEXT, lianjie TEXT, tu INTEGER, ding INTEGER);
CREATE TABLE lanmu (lanmu1id INTEGER PRIMARY KEY AUTOINCREMENT, prid INTEGER, name TEXT, paixu INTEGER DEFAULT 0);
CREATE TABLE wenzhang (id INTEGER PRIMARY KEY AUTOINCREMENT, bt TEXT, name TEXT, time TEXT, num TEXT, neirong TEXT, tui INTEGER, ding INTEGER, tu INTEGER, img TEXT, lanmu TEXT, lanmums TEXT, prlanmu TEXT);
CREATE TABLE pingjia (id INTEGER PRIMARY KEY AUTOINCREMENT, bt TEXT);
CREATE TABLE pinglun (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, neirong TEXT, time TEXT);
CREATE TABLE zhuanti (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, ding INTEGER);
CREATE TABLE keyz (id INTEGER PRIMARY KEY AUTOINCREMENT, bt TEXT, ding INTEGER);

INSERT INTO admin (name, Password, time) VALUES ('admin', '21232f297a57a5a743894a0e4a801f', '');
INSERT INTO ad (id, logo, banner1, banner2, banner3, banner4, banner5, banner6) VALUES (1, '', '', '', '', '', '', '');
INSERT INTO xitong (id, name, wangzhi, beian, keyz, neirong) VALUES (1, '', '', '', '', '');
