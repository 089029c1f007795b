-- A stand-in for the outside ERP system's database (appSetting SQLConnStringToErp): the web-order sheets, member cards and stock that 011_MeltaRoInterface/src/SyncOrders.cs exchanges with it, as PostgreSQL tables and functions (loaded by start.sh into database meltaro_erp).
DROP TABLE IF EXISTS wd_sheet_detail, wd_sheet_master, vip_info, wd_stock CASCADE;
DROP SEQUENCE IF EXISTS wd_sheet_seq;
CREATE SEQUENCE wd_sheet_seq;

-- Web orders received from the shop (one sheet per order), their goods lines, the shop's members as member cards,
-- and the stock of each item the ERP keeps (change_flag 1: changed since the shop last fetched it).
CREATE TABLE wd_sheet_master (
  sheet_no varchar PRIMARY KEY,
  sheet_source varchar, branch_no varchar, vip_id varchar, man varchar, phone varchar, address varchar,
  valid_date timestamp, sh_date varchar, oper_id varchar, payway varchar,
  dj_amt numeric(18,2) NOT NULL DEFAULT 0, fee_amt numeric(18,2) NOT NULL DEFAULT 0, sheet_amt numeric(18,2) NOT NULL DEFAULT 0,
  item_amt numeric(18,2) NOT NULL DEFAULT 0, memo varchar, web_no varchar NOT NULL UNIQUE,
  status integer NOT NULL DEFAULT 0,          -- 0 received, 1 delivered
  trans_flag integer NOT NULL DEFAULT 0,      -- 1 once the delivered status was handed to the shop
  oper_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE wd_sheet_detail (
  sheet_no varchar NOT NULL REFERENCES wd_sheet_master (sheet_no),
  flow_id integer NOT NULL,
  item_no varchar NOT NULL, sale_qty numeric(18,4) NOT NULL, sale_price numeric(18,2) NOT NULL, sale_amt numeric(18,2) NOT NULL,
  memo varchar,
  PRIMARY KEY (sheet_no, flow_id)
);
CREATE TABLE vip_info (
  card_id varchar PRIMARY KEY, card_type varchar, vip_name varchar, parent_card varchar, mobile varchar, vip_sex varchar,
  vip_add varchar, vip_tel varchar, vip_email varchar, vip_sfz varchar, vip_start_date timestamp, vip_end_date timestamp,
  birthday timestamp, oper_date timestamp NOT NULL DEFAULT now()
);
CREATE TABLE wd_stock (
  branch_no varchar NOT NULL DEFAULT '000', item_no varchar PRIMARY KEY, stock_qty integer NOT NULL DEFAULT 0,
  change_flag integer NOT NULL DEFAULT 1, oper_date timestamp NOT NULL DEFAULT now()
);
-- A stock change made in the ERP is flagged for the shop's next fetch.
CREATE OR REPLACE FUNCTION wd_stock_changed() RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
  IF TG_OP = 'INSERT' OR NEW.stock_qty IS DISTINCT FROM OLD.stock_qty THEN NEW.change_flag := 1; NEW.oper_date := now(); END IF;
  RETURN NEW;
END $$;
CREATE TRIGGER wd_stock_changed BEFORE INSERT OR UPDATE ON wd_stock FOR EACH ROW EXECUTE FUNCTION wd_stock_changed();

-- Takes a web order's sheet; returns its new sheet number, or '0' when refused (no web order number, or that order was sent before).
CREATE OR REPLACE FUNCTION pr_insert_wd_sheet_master(as_sheet_source varchar, as_branchno varchar, as_vipid varchar, as_man varchar,
  as_phone varchar, as_add varchar, adt_valid_date timestamp, adt_sh_date varchar, as_operid varchar, as_payway varchar,
  ad_djamt numeric, ad_feeamt numeric, ad_sheetamt numeric, as_memo varchar, webno varchar) RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE v_no varchar(25);
BEGIN
  IF COALESCE(btrim(webno), '') = '' OR EXISTS (SELECT 1 FROM wd_sheet_master WHERE web_no = btrim(webno)) THEN RETURN '0'; END IF;
  v_no := 'WD' || to_char(now(), 'YYYYMMDD') || lpad(nextval('wd_sheet_seq')::text, 6, '0');
  INSERT INTO wd_sheet_master (sheet_no, sheet_source, branch_no, vip_id, man, phone, address, valid_date, sh_date, oper_id, payway,
    dj_amt, fee_amt, sheet_amt, memo, web_no)
  VALUES (v_no, as_sheet_source, as_branchno, as_vipid, as_man, as_phone, as_add, adt_valid_date, adt_sh_date, as_operid, as_payway,
    COALESCE(ad_djamt, 0), COALESCE(ad_feeamt, 0), COALESCE(ad_sheetamt, 0), as_memo, btrim(webno));
  RETURN v_no;
END $$;

-- Adds a goods line to a sheet and keeps the sheet's goods total; returns the line's number, 0 when the sheet is unknown.
CREATE OR REPLACE FUNCTION pr_insert_wd_sheet_detail(as_sheetno varchar, as_itemno varchar, an_saleqty numeric, ad_price numeric,
  as_memo varchar) RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE v_flow integer;
BEGIN
  PERFORM 1 FROM wd_sheet_master WHERE sheet_no = as_sheetno FOR UPDATE;
  IF NOT FOUND OR COALESCE(btrim(as_itemno), '') = '' THEN RETURN '0'; END IF;
  SELECT COALESCE(MAX(flow_id), 0) + 1 INTO v_flow FROM wd_sheet_detail WHERE sheet_no = as_sheetno;
  INSERT INTO wd_sheet_detail (sheet_no, flow_id, item_no, sale_qty, sale_price, sale_amt, memo)
  VALUES (as_sheetno, v_flow, btrim(as_itemno), COALESCE(an_saleqty, 0), COALESCE(ad_price, 0), round(COALESCE(an_saleqty, 0) * COALESCE(ad_price, 0), 2), as_memo);
  UPDATE wd_sheet_master SET item_amt = (SELECT COALESCE(SUM(sale_amt), 0) FROM wd_sheet_detail WHERE sheet_no = as_sheetno) WHERE sheet_no = as_sheetno;
  RETURN v_flow::varchar;
END $$;

-- Takes a shop member as a member card (new, or the card's details brought up to date); returns the card id.
CREATE OR REPLACE FUNCTION pr_vip_webtopos(card_id varchar, card_type varchar, vip_name varchar, parent_card varchar, vip_mobilephone varchar,
  vip_sex varchar, vip_add varchar, vip_tel varchar, vip_email varchar, vip_sfz varchar, vip_start_date timestamp, vip_end_date timestamp,
  birthday timestamp) RETURNS varchar
LANGUAGE plpgsql AS $$
#variable_conflict use_variable
DECLARE v_id varchar(20) := btrim(COALESCE(card_id, ''));
BEGIN
  IF v_id = '' THEN RETURN '0'; END IF;
  INSERT INTO vip_info AS v (card_id, card_type, vip_name, parent_card, mobile, vip_sex, vip_add, vip_tel, vip_email, vip_sfz, vip_start_date, vip_end_date, birthday)
  VALUES (v_id, card_type, vip_name, parent_card, vip_mobilephone, vip_sex, vip_add, vip_tel, vip_email, vip_sfz, vip_start_date, vip_end_date, birthday)
  ON CONFLICT ON CONSTRAINT vip_info_pkey DO UPDATE SET card_type = EXCLUDED.card_type, vip_name = EXCLUDED.vip_name, parent_card = EXCLUDED.parent_card,
    mobile = EXCLUDED.mobile, vip_sex = EXCLUDED.vip_sex, vip_add = EXCLUDED.vip_add, vip_tel = EXCLUDED.vip_tel, vip_email = EXCLUDED.vip_email,
    vip_sfz = EXCLUDED.vip_sfz, vip_end_date = EXCLUDED.vip_end_date, birthday = EXCLUDED.birthday, oper_date = now();
  RETURN v_id;
END $$;

-- The items whose stock changed since the shop last fetched it: branch, item number, stock.
CREATE OR REPLACE FUNCTION pr_get_stock_info() RETURNS TABLE (branch_no varchar, item_no varchar, stock_qty integer)
LANGUAGE sql AS $$
  SELECT s.branch_no, s.item_no, s.stock_qty FROM wd_stock s WHERE s.change_flag = 1 ORDER BY s.item_no
$$;

-- One item's stock: branch, item number, stock.
CREATE OR REPLACE FUNCTION pr_get_stock_item_info(item_no varchar) RETURNS TABLE (branch_no varchar, item_no varchar, stock_qty integer)
LANGUAGE sql AS $$
  SELECT s.branch_no, s.item_no, s.stock_qty FROM wd_stock s WHERE s.item_no = btrim($1)
$$;

-- The changed stock has been fetched: clears the change flags.
CREATE OR REPLACE FUNCTION pr_update_stock_flag() RETURNS void
LANGUAGE sql AS $$
  UPDATE wd_stock SET change_flag = 0 WHERE change_flag = 1
$$;

-- The web orders whose sheets were delivered since the shop last asked: web order number, status (1 delivered); each is handed over once.
CREATE OR REPLACE FUNCTION pr_get_wd_status_list() RETURNS TABLE (web_no varchar, status integer)
LANGUAGE sql AS $$
  UPDATE wd_sheet_master m SET trans_flag = 1 WHERE m.status = 1 AND m.trans_flag = 0 RETURNING m.web_no, m.status
$$;
