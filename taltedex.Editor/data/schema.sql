-- The editor's database, data/data.mdb beside the program. The build makes it from this file
-- with sqlite3. Columns stand in the order that the program's insert ... values(...) statements
-- give them. The catalog starts empty: templates and elements come from the update page.

-- Counters of Seq.Getseq: 0 model classes, 1 model subclasses, 2 styles, 3 photo frames,
-- 4 layouts, 6 element classes, 7 elements.
create table seq (id integer primary key, currseq integer not null);
insert into seq values (0, 0);
insert into seq values (1, 0);
insert into seq values (2, 0);
insert into seq values (3, 0);
insert into seq values (4, 0);
insert into seq values (6, 0);
insert into seq values (7, 0);

create table Style (seq integer, name text);

-- pclass is the class group that ProductList and Update show (Tags 0 to 7).
create table ModelClass (seq integer, name text, ordernum integer, pclass integer);

-- pseq: 1 flower borders, 2 stickers (the editor asks for its list type less 2).
create table ElementClass (seq integer, name text, pseq integer);

-- pseq: the element class; flag: the class group of ElementClass.pseq.
create table Elements (seq integer, pseq integer, dtime text, flag integer);

-- A downloaded template, as the server's f=6 row gives it. mf picks the page cut of the
-- preview; movieindex picks its page (play1.html when it is 5).
create table models (seq integer, modelclassseq integer, styleseq integer, name text, worksize text,
    mdate text, mf integer, loop integer, hcount integer, mcount integer, ecount integer,
    width integer, height integer, movieindex integer);

create table bgimgs (seq integer, styleseq integer);

-- A layout: frame count, bleed top, left, right, bottom (mm), image size, preview size, time.
create table LayerOuts (seq integer, photoscount integer, bt real, bl real, br real, bb real,
    w integer, h integer, sw integer, sh integer, dtime text);

-- A frame of a layout: its kind, its corners in the image and in the preview.
create table PhotoFrames (seq integer, layoutseq integer, flag integer, x integer, y integer,
    x1 integer, y1 integer, sx integer, sy integer, sx1 integer, sy1 integer);
