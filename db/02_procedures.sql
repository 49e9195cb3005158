-- Stored procedures called by Sosp.cs (one per Sosp method that builds a procedure call).
-- Name = C# method name; parameters = C# parameter names with the first letter upper-cased,
-- in declaration order. List views used by several procedures come first.
SET NAMES utf8mb4;

CREATE VIEW ProblemList AS
SELECT p.problem_id, p.s_id, s.d_id, p.ar_id, p.occur_time, p.problem_var, p.problem_desc,
       p.reviewed, p.reviewer, p.review_comment, p.review_time,
       s.sensor_name, s.ui_plugin_name, d.device_name,
       COALESCE(r.rule_name, '') AS rule_name, COALESCE(r.rule_script, '') AS rule_script
FROM Problem p
JOIN Sensor s ON s.s_id = p.s_id
JOIN Device d ON d.d_id = s.d_id
LEFT JOIN Rule r ON r.ar_id = p.ar_id;

CREATE VIEW ActionLogList AS
SELECT a.al_id, a.action_id, a.ar_id, a.s_id, s.d_id, a.problem_id, a.action_name, a.action_type,
       a.action_time, a.action_status, a.action_result_msg,
       s.sensor_name, s.ui_plugin_name, d.device_name
FROM ActionLog a
JOIN Sensor s ON s.s_id = a.s_id
JOIN Device d ON d.d_id = s.d_id;

CREATE VIEW WmiEventValueList AS
SELECT w.evtv_id, w.evt_id, w.event_datetime, w.event_source, w.event_category, w.event_type,
       w.event_user, w.event_computer, w.event_desc, w.collect_time,
       e.evt_name, e.evt_var, e.evt_logfile, e.s_id, s.d_id, s.sensor_name, s.ui_plugin_name,
       d.device_name
FROM WmiEventValue w
JOIN WmiEvent e ON e.evt_id = w.evt_id
JOIN Sensor s ON s.s_id = e.s_id
JOIN Device d ON d.d_id = s.d_id;

CREATE VIEW SnmpTrapList AS
SELECT t.st_id, t.s_id, s.d_id, t.st_notify_time, t.st_agent, t.st_community, t.st_enterprise,
       t.st_generic, t.st_specific, t.st_notify_id, t.st_desc,
       s.sensor_name, s.ui_plugin_name, d.device_name
FROM SnmpTrap t
JOIN Sensor s ON s.s_id = t.s_id
JOIN Device d ON d.d_id = s.d_id;

-- Every counter of a sensor in one shape (used by the report counter procedures)
CREATE VIEW SensorCounter AS
SELECT s_id, 'highperf' AS type, hp_id AS id, perf_instance AS instance, perf_unit AS unit,
       perf_name AS name, perf_var AS var FROM WmiHighPerf
UNION ALL
SELECT s_id, 'property', prop_id, wmi_instance, prop_unit, prop_name, prop_var FROM WmiProperty
UNION ALL
SELECT s_id, 'snmpget', sg_id, snmp_instance, snmp_unit, snmp_name, snmp_var FROM SnmpGet
UNION ALL
SELECT s_id, 'internet', ip_id, ip_instance, ip_unit, ip_name, ip_var FROM InternetProtocol;

DELIMITER $$

-- ===================== GlobalConfig =====================
CREATE PROCEDURE GlobalConfigSelectAll()
BEGIN
  SELECT gc_name, gc_value FROM GlobalConfig ORDER BY gc_name;
END$$

CREATE PROCEDURE GlobalConfigUpdate(IN `Name` VARCHAR(32), IN DataValue VARCHAR(200))
BEGIN
  INSERT INTO GlobalConfig (gc_name, gc_value) VALUES (`Name`, COALESCE(DataValue, ''))
  ON DUPLICATE KEY UPDATE gc_value = COALESCE(DataValue, '');
END$$

-- ===================== License =====================
CREATE PROCEDURE LicenseSelectById(IN LicId INT)
BEGIN
  SELECT lic_id, lic_key, lic_type, lic_count FROM License WHERE lic_id = LicId;
END$$

CREATE PROCEDURE LicenseSelectAll()
BEGIN
  SELECT lic_id, lic_key, lic_type, lic_count FROM License ORDER BY lic_id;
END$$

CREATE PROCEDURE LicenseInsert(IN LicKey VARCHAR(21), IN LicType VARCHAR(64), IN LicCount INT)
BEGIN
  INSERT INTO License (lic_key, lic_type, lic_count) VALUES (LicKey, LicType, LicCount);
END$$

CREATE PROCEDURE LicenseDelete(IN LicId INT)
BEGIN
  DELETE FROM License WHERE lic_id = LicId;
END$$

-- ===================== WebAdmin =====================
-- RetVal: 1 = ok, 2 = wrong password, 3 = unknown account.
CREATE PROCEDURE WebAdminCheckLogin(IN `Account` VARCHAR(15), IN `Password` VARCHAR(255), OUT RetVal INT)
BEGIN
  DECLARE pwd VARCHAR(255) DEFAULT NULL;
  SELECT w.wa_password INTO pwd FROM WebAdmin w WHERE w.wa_account = LOWER(`Account`);
  IF pwd IS NULL THEN
    SET RetVal = 3;
  ELSEIF pwd = COALESCE(`Password`, '') THEN
    SET RetVal = 1;
  ELSE
    SET RetVal = 2;
  END IF;
END$$

CREATE PROCEDURE WebAdminSelectByAccount(IN `Account` VARCHAR(15))
BEGIN
  SELECT w.wa_id, w.wa_account, w.wa_name, w.wr_id, r.wr_name, w.wt_id, t.wt_name
  FROM WebAdmin w JOIN WebAdminRole r ON r.wr_id = w.wr_id JOIN WebAdminType t ON t.wt_id = w.wt_id
  WHERE w.wa_account = LOWER(`Account`);
END$$

CREATE PROCEDURE WebAdminSelectById(IN Id INT)
BEGIN
  SELECT w.wa_id, w.wa_account, w.wa_name, w.wr_id, r.wr_name, w.wt_id, t.wt_name
  FROM WebAdmin w JOIN WebAdminRole r ON r.wr_id = w.wr_id JOIN WebAdminType t ON t.wt_id = w.wt_id
  WHERE w.wa_id = Id;
END$$

CREATE PROCEDURE WebAdminSelectAll()
BEGIN
  SELECT w.wa_id, w.wa_account, w.wa_name, w.wr_id, r.wr_name, r.wr_desc, w.wt_id, t.wt_name
  FROM WebAdmin w JOIN WebAdminRole r ON r.wr_id = w.wr_id JOIN WebAdminType t ON t.wt_id = w.wt_id
  ORDER BY w.wa_id;
END$$

-- An empty Password keeps the stored one.
CREATE PROCEDURE WebAdminUpdate(IN Id INT, IN `Account` VARCHAR(15), IN `Password` VARCHAR(255),
  IN `Name` VARCHAR(50), IN RoleId INT, IN UserType INT)
BEGIN
  UPDATE WebAdmin w SET w.wa_account = LOWER(`Account`), w.wa_name = `Name`, w.wr_id = RoleId,
    w.wt_id = UserType,
    w.wa_password = IF(COALESCE(`Password`, '') = '', w.wa_password, `Password`)
  WHERE w.wa_id = Id;
END$$

CREATE PROCEDURE WebAdminUpdatePassword(IN Id INT, IN `Password` VARCHAR(255))
BEGIN
  UPDATE WebAdmin w SET w.wa_password = COALESCE(`Password`, '') WHERE w.wa_id = Id;
END$$

-- WaId = new id, or 0 when the account already exists.
CREATE PROCEDURE WebAdminInsert(IN `Account` VARCHAR(15), IN `Password` VARCHAR(255),
  IN `Name` VARCHAR(50), IN RoleId INT, IN UserType INT, OUT WaId INT)
BEGIN
  IF EXISTS (SELECT 1 FROM WebAdmin w WHERE w.wa_account = LOWER(`Account`)) THEN
    SET WaId = 0;
  ELSE
    INSERT INTO WebAdmin (wa_account, wa_password, wa_name, wr_id, wt_id)
    VALUES (LOWER(`Account`), COALESCE(`Password`, ''), COALESCE(`Name`, ''), RoleId, UserType);
    SET WaId = LAST_INSERT_ID();
  END IF;
END$$

CREATE PROCEDURE WebAdminDelete(IN Id INT)
BEGIN
  DELETE FROM WebAdmin WHERE wa_id = Id;
END$$

CREATE PROCEDURE WebAdminRoleSelectAll()
BEGIN
  SELECT wr_id, wr_name, wr_desc FROM WebAdminRole ORDER BY wr_id;
END$$

CREATE PROCEDURE WebAdminTypeSelectAll()
BEGIN
  SELECT wt_id, wt_name FROM WebAdminType ORDER BY wt_id;
END$$

CREATE PROCEDURE WebAdminDeviceDelete(IN AdminId INT)
BEGIN
  DELETE FROM WebAdminDevice WHERE wa_id = AdminId;
END$$

CREATE PROCEDURE WebAdminDeviceInsert(IN AdminId INT, IN DeviceId INT)
BEGIN
  INSERT IGNORE INTO WebAdminDevice (wa_id, d_id) VALUES (AdminId, DeviceId);
END$$

CREATE PROCEDURE DeviceSelectByWebAdmin(IN AdminId INT)
BEGIN
  SELECT d.d_id, d.device_name, d.device_desc, d.device_hostname
  FROM WebAdminDevice wd JOIN Device d ON d.d_id = wd.d_id
  WHERE wd.wa_id = AdminId ORDER BY d.device_name, d.d_id;
END$$

CREATE PROCEDURE WebAdminDeviceIsOwned(IN AdminId INT, IN DeviceId INT)
BEGIN
  DECLARE owned INT DEFAULT 0;
  IF EXISTS (SELECT 1 FROM WebAdminDevice WHERE wa_id = AdminId AND d_id = DeviceId) THEN
    SET owned = 1;
  END IF;
  SELECT owned AS owned;
END$$

CREATE PROCEDURE WebAdminSensorIsOwned(IN AdminId INT, IN SensorId INT)
BEGIN
  DECLARE owned INT DEFAULT 0;
  IF EXISTS (SELECT 1 FROM WebAdminDevice wd JOIN Sensor s ON s.d_id = wd.d_id
             WHERE wd.wa_id = AdminId AND s.s_id = SensorId) THEN
    SET owned = 1;
  END IF;
  SELECT owned AS owned;
END$$

CREATE PROCEDURE WebAdminMapDelete(IN AdminId INT)
BEGIN
  DELETE FROM WebAdminMap WHERE wa_id = AdminId;
END$$

CREATE PROCEDURE WebAdminMapInsert(IN AdminId INT, IN MapId CHAR(36))
BEGIN
  INSERT IGNORE INTO WebAdminMap (wa_id, map_id) VALUES (AdminId, MapId);
END$$

CREATE PROCEDURE WebAdminGraphInsert(IN AdminId INT, IN GpId INT)
BEGIN
  INSERT IGNORE INTO WebAdminGraph (wa_id, gp_id) VALUES (AdminId, GpId);
END$$

-- ===================== DeviceMap =====================
CREATE PROCEDURE DeviceMapSelectAll()
BEGIN
  SELECT d_id, parent_id, display_name, item_type, child_id, next_sib, prev_sib
  FROM DeviceMap ORDER BY parent_id, item_type DESC, display_name;
END$$

CREATE PROCEDURE DeviceMapSelectFolderById(IN DeviceId INT)
BEGIN
  SELECT d_id, parent_id, display_name, item_type FROM DeviceMap WHERE d_id = DeviceId;
END$$

CREATE PROCEDURE DeviceMapSelectFolderByParentId(IN DeviceId INT)
BEGIN
  SELECT d_id, parent_id, display_name, item_type FROM DeviceMap
  WHERE parent_id = DeviceId ORDER BY item_type DESC, display_name;
END$$

CREATE PROCEDURE DeviceMapInsert(IN Child INT, IN NextSib INT, IN PrevSib INT, IN Parent INT,
  IN DispName VARCHAR(64), IN ItemType INT, OUT DeviceId INT)
BEGIN
  INSERT INTO DeviceMap (parent_id, display_name, item_type, child_id, next_sib, prev_sib)
  VALUES (Parent, COALESCE(DispName, ''), ItemType, Child, NextSib, PrevSib);
  SET DeviceId = LAST_INSERT_ID();
END$$

-- NULL ParentId / DisplayName keep the stored value (move or rename).
CREATE PROCEDURE DeviceMapUpdate(IN DeviceId INT, IN ParentId INT, IN DisplayName VARCHAR(64))
BEGIN
  UPDATE DeviceMap m SET m.parent_id = COALESCE(ParentId, m.parent_id),
    m.display_name = COALESCE(DisplayName, m.display_name)
  WHERE m.d_id = DeviceId;
  IF DisplayName IS NOT NULL THEN
    UPDATE Device d SET d.device_name = DisplayName WHERE d.d_id = DeviceId;
  END IF;
END$$

-- Deletes the node and everything below it; Device, Sensor and their rows follow by cascade.
CREATE PROCEDURE DeviceMapDeleteById(IN DeviceId INT)
BEGIN
  DELETE FROM DeviceMap WHERE d_id IN (
    WITH RECURSIVE sub (id) AS (
      SELECT DeviceId
      UNION ALL
      SELECT m.d_id FROM DeviceMap m JOIN sub ON m.parent_id = sub.id
    ) SELECT id FROM sub);
END$$

-- ===================== Device =====================
CREATE PROCEDURE DeviceSelectAll()
BEGIN
  SELECT d.d_id, d.device_name, d.device_desc, d.device_hostname FROM Device d
  ORDER BY d.device_name, d.d_id;
END$$

CREATE PROCEDURE DeviceSelectById(IN DeviceId INT)
BEGIN
  SELECT d.* FROM Device d WHERE d.d_id = DeviceId;
END$$

CREATE PROCEDURE DeviceSelectBySensor(IN SensorId INT)
BEGIN
  SELECT d.* FROM Device d JOIN Sensor s ON s.d_id = d.d_id WHERE s.s_id = SensorId;
END$$

CREATE PROCEDURE DeviceInsert(IN Id INT, IN `Name` VARCHAR(64), IN `Desc` VARCHAR(255),
  IN Host VARCHAR(128), IN WmiUser VARCHAR(128), IN WmiPwd VARCHAR(255), IN WmiAuth VARCHAR(128),
  IN ImpLevel INT, IN AuthLevel INT, IN SnmpRead VARCHAR(128), IN SnmpWrite VARCHAR(128),
  IN SnmpVer INT, IN SnmpTimeout INT, IN SnmpRetry INT, IN SnmpPort INT)
BEGIN
  INSERT INTO Device (d_id, device_name, device_desc, device_hostname, wmi_user_name, wmi_user_pwd,
    wmi_authority, wmi_imper_level, wmi_auth_level, snmp_read_community, snmp_write_community,
    snmp_version, snmp_timeout, snmp_retry, snmp_port)
  VALUES (Id, COALESCE(`Name`, ''), COALESCE(`Desc`, ''), COALESCE(Host, ''), COALESCE(WmiUser, ''),
    COALESCE(WmiPwd, ''), COALESCE(WmiAuth, ''), ImpLevel, AuthLevel, COALESCE(SnmpRead, ''),
    COALESCE(SnmpWrite, ''), SnmpVer, SnmpTimeout, SnmpRetry, SnmpPort);
END$$

CREATE PROCEDURE DeviceUpdate(IN Id INT, IN `Name` VARCHAR(64), IN `Desc` VARCHAR(255),
  IN Host VARCHAR(128), IN WmiUser VARCHAR(128), IN WmiPwd VARCHAR(255), IN WmiAuth VARCHAR(128),
  IN ImpLevel INT, IN AuthLevel INT, IN SnmpRead VARCHAR(128), IN SnmpWrite VARCHAR(128),
  IN SnmpVer INT, IN SnmpTimeout INT, IN SnmpRetry INT, IN SnmpPort INT)
BEGIN
  UPDATE Device d SET d.device_name = COALESCE(`Name`, ''), d.device_desc = COALESCE(`Desc`, ''),
    d.device_hostname = COALESCE(Host, ''), d.wmi_user_name = COALESCE(WmiUser, ''),
    d.wmi_user_pwd = COALESCE(WmiPwd, ''), d.wmi_authority = COALESCE(WmiAuth, ''),
    d.wmi_imper_level = ImpLevel, d.wmi_auth_level = AuthLevel,
    d.snmp_read_community = COALESCE(SnmpRead, ''), d.snmp_write_community = COALESCE(SnmpWrite, ''),
    d.snmp_version = SnmpVer, d.snmp_timeout = SnmpTimeout, d.snmp_retry = SnmpRetry,
    d.snmp_port = SnmpPort
  WHERE d.d_id = Id;
  UPDATE DeviceMap m SET m.display_name = COALESCE(`Name`, '') WHERE m.d_id = Id;
END$$

CREATE PROCEDURE UpdateMonitorFlagAll(IN Monitoring INT)
BEGIN
  UPDATE Sensor s SET s.monitoring = Monitoring;
END$$

CREATE PROCEDURE UpdateMonitorFlagDeviceRange(IN DeviceIdList VARCHAR(4000), IN Monitoring INT)
BEGIN
  UPDATE Sensor s SET s.monitoring = Monitoring
  WHERE FIND_IN_SET(s.d_id, REPLACE(DeviceIdList, ' ', '')) > 0;
END$$

-- ===================== Sensor =====================
CREATE PROCEDURE SensorSelectById(IN SensorId INT)
BEGIN
  SELECT s.* FROM Sensor s WHERE s.s_id = SensorId;
END$$

CREATE PROCEDURE SensorSelectByDevice(IN DeviceId INT)
BEGIN
  SELECT s.* FROM Sensor s WHERE s.d_id = DeviceId ORDER BY s.sensor_name, s.s_id;
END$$

CREATE PROCEDURE SensorInsert(IN DeviceId INT, IN UiPluginName VARCHAR(32), IN SvcPluginName VARCHAR(32),
  IN `Name` VARCHAR(64), IN `Desc` VARCHAR(128), IN WmiNamespace VARCHAR(128), IN Monitoring INT,
  IN `Interval` INT, IN DayType INT, IN DayOfWeek INT, IN TimeType INT, IN TimeFlag INT,
  IN ExtConfig TEXT, IN SnmpRead VARCHAR(128), IN SnmpWrite VARCHAR(128), IN SnmpVer INT,
  IN SnmpTimeout INT, IN SnmpRetry INT, IN SnmpPort INT, IN SnmpDeviceFlag INT, OUT SensorId INT)
BEGIN
  INSERT INTO Sensor (d_id, ui_plugin_name, svc_plugin_name, sensor_name, sensor_desc, wmi_namespace,
    monitoring, msc_interval, msc_day_type, msc_dayofweek, msc_time_type, msc_time, ext_config,
    snmp_read_community, snmp_write_community, snmp_version, snmp_timeout, snmp_retry, snmp_port,
    snmp_device_flag)
  VALUES (DeviceId, COALESCE(UiPluginName, ''), COALESCE(SvcPluginName, ''), COALESCE(`Name`, ''),
    COALESCE(`Desc`, ''), COALESCE(WmiNamespace, ''), Monitoring, `Interval`, DayType, DayOfWeek,
    TimeType, TimeFlag, COALESCE(ExtConfig, ''), COALESCE(SnmpRead, ''), COALESCE(SnmpWrite, ''),
    SnmpVer, SnmpTimeout, SnmpRetry, SnmpPort, SnmpDeviceFlag);
  SET SensorId = LAST_INSERT_ID();
END$$

CREATE PROCEDURE SensorUpdate(IN SensorId INT, IN UiPluginName VARCHAR(32), IN SvcPluginName VARCHAR(32),
  IN `Name` VARCHAR(64), IN `Desc` VARCHAR(128), IN WmiNamespace VARCHAR(128), IN Monitoring INT,
  IN `Interval` INT, IN DayType INT, IN DayOfWeek INT, IN TimeType INT, IN TimeFlag INT,
  IN ExtConfig TEXT, IN SnmpRead VARCHAR(128), IN SnmpWrite VARCHAR(128), IN SnmpVer INT,
  IN SnmpTimeout INT, IN SnmpRetry INT, IN SnmpPort INT, IN SnmpDeviceFlag INT)
BEGIN
  UPDATE Sensor s SET s.ui_plugin_name = COALESCE(UiPluginName, ''),
    s.svc_plugin_name = COALESCE(SvcPluginName, ''), s.sensor_name = COALESCE(`Name`, ''),
    s.sensor_desc = COALESCE(`Desc`, ''), s.wmi_namespace = COALESCE(WmiNamespace, ''),
    s.monitoring = Monitoring, s.msc_interval = `Interval`, s.msc_day_type = DayType,
    s.msc_dayofweek = DayOfWeek, s.msc_time_type = TimeType, s.msc_time = TimeFlag,
    s.ext_config = COALESCE(ExtConfig, ''), s.snmp_read_community = COALESCE(SnmpRead, ''),
    s.snmp_write_community = COALESCE(SnmpWrite, ''), s.snmp_version = SnmpVer,
    s.snmp_timeout = SnmpTimeout, s.snmp_retry = SnmpRetry, s.snmp_port = SnmpPort,
    s.snmp_device_flag = SnmpDeviceFlag
  WHERE s.s_id = SensorId;
END$$

-- Counters, values, rules, catalog, problems ... of the sensor follow by cascade.
CREATE PROCEDURE SensorDeleteById(IN SensorId INT)
BEGIN
  DELETE FROM Sensor WHERE s_id = SensorId;
END$$

-- ===================== Notifications =====================
CREATE PROCEDURE StaNotifyInsert(IN NotifySource VARCHAR(32), IN NotifyCode INT, IN NotifyValue VARCHAR(64))
BEGIN
  INSERT INTO SvcNotification (notify_source, notify_code, notify_value, notify_time)
  VALUES (COALESCE(NotifySource, ''), NotifyCode, COALESCE(NotifyValue, ''), NOW());
END$$

CREATE PROCEDURE SvcNotifySelectRange(IN NotifyId INT)
BEGIN
  SELECT notify_id, notify_source, notify_code, notify_value, notify_time
  FROM SvcNotification WHERE notify_id > NotifyId ORDER BY notify_id;
END$$

-- ===================== SNMP trap filters and traps =====================
CREATE PROCEDURE SnmpTrapFilterSelectBySensor(IN SensorId INT)
BEGIN
  SELECT tf_id, s_id, tf_name, tf_notify_id FROM SnmpTrapFilter WHERE s_id = SensorId ORDER BY tf_id;
END$$

CREATE PROCEDURE SnmpTrapFilterSelectById(IN TfId INT)
BEGIN
  SELECT tf_id, s_id, tf_name, tf_notify_id FROM SnmpTrapFilter WHERE tf_id = TfId;
END$$

CREATE PROCEDURE SnmpTrapFilterInsert(IN SensorId INT, IN TfName VARCHAR(64), IN TfNotifyId VARCHAR(255), OUT TfId INT)
BEGIN
  INSERT INTO SnmpTrapFilter (s_id, tf_name, tf_notify_id)
  VALUES (SensorId, COALESCE(TfName, ''), COALESCE(TfNotifyId, ''));
  SET TfId = LAST_INSERT_ID();
END$$

CREATE PROCEDURE SnmpTrapFilterDeleteById(IN TfId INT)
BEGIN
  DELETE FROM SnmpTrapFilter WHERE tf_id = TfId;
END$$

CREATE PROCEDURE SnmpTrapSelectById(IN StId INT)
BEGIN
  SELECT * FROM SnmpTrap WHERE st_id = StId;
END$$

CREATE PROCEDURE SnmpTrapSelectById2(IN StId INT)
BEGIN
  SELECT * FROM SnmpTrapList WHERE st_id = StId;
END$$

CREATE PROCEDURE SnmpTrapSelectByWebAdmin(IN AccountId INT, IN RecentDay INT)
BEGIN
  SELECT t.* FROM SnmpTrapList t
  WHERE t.d_id IN (SELECT d_id FROM WebAdminDevice WHERE wa_id = AccountId)
    AND t.st_notify_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY t.st_notify_time DESC, t.st_id DESC;
END$$

CREATE PROCEDURE SnmpTrapSelectAll(IN RecentDay INT)
BEGIN
  SELECT t.* FROM SnmpTrapList t WHERE t.st_notify_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY t.st_notify_time DESC, t.st_id DESC;
END$$

CREATE PROCEDURE SnmpTrapSelectByDevice(IN DeviceId INT, IN RecentDay INT)
BEGIN
  SELECT t.* FROM SnmpTrapList t
  WHERE t.d_id = DeviceId AND t.st_notify_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY t.st_notify_time DESC, t.st_id DESC;
END$$

CREATE PROCEDURE SnmpTrapSelectBySensor(IN SensorId INT, IN RecentDay INT)
BEGIN
  SELECT t.* FROM SnmpTrapList t
  WHERE t.s_id = SensorId AND t.st_notify_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY t.st_notify_time DESC, t.st_id DESC;
END$$

CREATE PROCEDURE SnmpTrapVarSelectByTrap(IN StId INT)
BEGIN
  SELECT * FROM SnmpTrapVar WHERE st_id = StId ORDER BY stv_id;
END$$

-- ===================== Item catalog =====================
-- Groups (cat_type < 100) before their instance groups (g*100+n).
CREATE PROCEDURE ItemCatalogSelectBySensor(IN SensorId INT)
BEGIN
  SELECT cat_id, s_id, cat_type, cat_name, cat_data FROM ItemCatalog
  WHERE s_id = SensorId ORDER BY cat_type, cat_id;
END$$

CREATE PROCEDURE ItemCatalogSelectCounterItems(IN SensorId INT)
BEGIN
  SELECT c.cat_id, h.hp_id AS ctr_id, 'highperf' AS ctr_type, h.perf_name AS ctr_name,
         h.perf_unit AS ctr_unit, h.perf_var AS ctr_var
  FROM ItemCatalog c JOIN ItemCatWmiPerf l ON l.cat_id = c.cat_id JOIN WmiHighPerf h ON h.hp_id = l.hp_id
  WHERE c.s_id = SensorId
  UNION ALL
  SELECT c.cat_id, p.prop_id, 'property', p.prop_name, p.prop_unit, p.prop_var
  FROM ItemCatalog c JOIN ItemCatWmiProp l ON l.cat_id = c.cat_id JOIN WmiProperty p ON p.prop_id = l.prop_id
  WHERE c.s_id = SensorId
  UNION ALL
  SELECT c.cat_id, e.evt_id, 'event', e.evt_name, '', e.evt_var
  FROM ItemCatalog c JOIN ItemCatWmiEvent l ON l.cat_id = c.cat_id JOIN WmiEvent e ON e.evt_id = l.evt_id
  WHERE c.s_id = SensorId
  UNION ALL
  SELECT c.cat_id, g.sg_id, 'snmpget', g.snmp_name, g.snmp_unit, g.snmp_var
  FROM ItemCatalog c JOIN ItemCatSnmpGet l ON l.cat_id = c.cat_id JOIN SnmpGet g ON g.sg_id = l.sg_id
  WHERE c.s_id = SensorId
  ORDER BY cat_id, ctr_name;
END$$

-- Reuses the group with the same type and name, else inserts it.
CREATE PROCEDURE ItemCatalogInsert(IN SensorId INT, IN CatType INT, IN CatName VARCHAR(64), IN CatData INT, OUT CatId INT)
BEGIN
  DECLARE found INT DEFAULT NULL;
  SELECT MIN(c.cat_id) INTO found FROM ItemCatalog c
  WHERE c.s_id = SensorId AND c.cat_type = CatType AND c.cat_name = COALESCE(CatName, '');
  IF found IS NULL THEN
    INSERT INTO ItemCatalog (s_id, cat_type, cat_name, cat_data)
    VALUES (SensorId, CatType, COALESCE(CatName, ''), CatData);
    SET found = LAST_INSERT_ID();
  END IF;
  SET CatId = found;
END$$

CREATE PROCEDURE ItemCatWmiPerfInsert(IN CatId INT, IN HpId INT)
BEGIN
  INSERT IGNORE INTO ItemCatWmiPerf (cat_id, hp_id) VALUES (CatId, HpId);
END$$

CREATE PROCEDURE ItemCatWmiEventInsert(IN CatId INT, IN EvtId INT)
BEGIN
  INSERT IGNORE INTO ItemCatWmiEvent (cat_id, evt_id) VALUES (CatId, EvtId);
END$$

CREATE PROCEDURE ItemCatWmiPropInsert(IN CatId INT, IN PropId INT)
BEGIN
  INSERT IGNORE INTO ItemCatWmiProp (cat_id, prop_id) VALUES (CatId, PropId);
END$$

CREATE PROCEDURE ItemCatSnmpGetInsert(IN CatId INT, IN SgId INT)
BEGIN
  INSERT IGNORE INTO ItemCatSnmpGet (cat_id, sg_id) VALUES (CatId, SgId);
END$$

-- Highest instance-group type of group CatType (CatType*100 when it has none).
CREATE PROCEDURE ItemCatalogGetMaxType(IN SensorId INT, IN CatType INT, OUT MaxType INT)
BEGIN
  DECLARE m INT DEFAULT NULL;
  SELECT MAX(c.cat_type) INTO m FROM ItemCatalog c
  WHERE c.s_id = SensorId AND c.cat_type >= 100 AND c.cat_type DIV 100 = CatType;
  SET MaxType = COALESCE(m, CatType * 100);
END$$

-- Reuses the instance group of group CmpCatType with the same name, else inserts it as CatType.
CREATE PROCEDURE ItemCatalogInsertInst(IN SensorId INT, IN CmpCatType INT, IN CatType INT,
  IN CatName VARCHAR(64), IN CatData INT, OUT CatId INT)
BEGIN
  DECLARE found INT DEFAULT NULL;
  SELECT MIN(c.cat_id) INTO found FROM ItemCatalog c
  WHERE c.s_id = SensorId AND c.cat_type >= 100 AND c.cat_type DIV 100 = CmpCatType
    AND c.cat_name = COALESCE(CatName, '');
  IF found IS NULL THEN
    INSERT INTO ItemCatalog (s_id, cat_type, cat_name, cat_data)
    VALUES (SensorId, CatType, COALESCE(CatName, ''), CatData);
    SET found = LAST_INSERT_ID();
  END IF;
  SET CatId = found;
END$$

CREATE PROCEDURE ItemCatalogDelete(IN CatalogId INT)
BEGIN
  DELETE FROM ItemCatalog WHERE cat_id = CatalogId;
END$$

-- ===================== Action log =====================
CREATE PROCEDURE ActionLogSelectAll2(IN RecentDay INT)
BEGIN
  SELECT a.* FROM ActionLogList a WHERE a.action_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY a.action_time DESC, a.al_id DESC;
END$$

CREATE PROCEDURE ActionLogSelectByWebAdmin(IN AccountId INT, IN RecentDay INT)
BEGIN
  SELECT a.* FROM ActionLogList a
  WHERE a.d_id IN (SELECT d_id FROM WebAdminDevice WHERE wa_id = AccountId)
    AND a.action_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY a.action_time DESC, a.al_id DESC;
END$$

CREATE PROCEDURE ActionLogSelectByDevice2(IN DeviceId INT, IN RecentDay INT)
BEGIN
  SELECT a.* FROM ActionLogList a
  WHERE a.d_id = DeviceId AND a.action_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY a.action_time DESC, a.al_id DESC;
END$$

CREATE PROCEDURE ActionLogSelectBySensor2(IN SensorId INT, IN RecentDay INT)
BEGIN
  SELECT a.* FROM ActionLogList a
  WHERE a.s_id = SensorId AND a.action_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY a.action_time DESC, a.al_id DESC;
END$$

-- Actions the sensor ran from the problem's time on (one day).
CREATE PROCEDURE ActionLogSelectByProblemTime(IN SensorId INT, IN `Date` DATETIME)
BEGIN
  SELECT a.* FROM ActionLogList a
  WHERE a.s_id = SensorId AND a.action_time >= `Date` AND a.action_time < `Date` + INTERVAL 1 DAY
  ORDER BY a.action_time, a.al_id;
END$$

CREATE PROCEDURE ActionLogSelectByDeviceRange(IN PartId VARCHAR(4000), IN RecentDay INT)
BEGIN
  SELECT a.* FROM ActionLogList a
  WHERE FIND_IN_SET(a.d_id, REPLACE(PartId, ' ', '')) > 0
    AND a.action_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY a.action_time DESC, a.al_id DESC;
END$$

-- ===================== Problems =====================
CREATE PROCEDURE ProblemSelectByWebAdmin(IN AccountId INT, IN RecentDay INT)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.d_id IN (SELECT d_id FROM WebAdminDevice WHERE wa_id = AccountId)
    AND p.occur_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectByWebAdminNotReviewed(IN AccountId INT, IN RecentDay INT)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.d_id IN (SELECT d_id FROM WebAdminDevice WHERE wa_id = AccountId)
    AND p.reviewed = 0 AND p.occur_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectByWebAdminNotReviewed2(IN AccountId INT, IN `Count` INT)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.d_id IN (SELECT d_id FROM WebAdminDevice WHERE wa_id = AccountId) AND p.reviewed = 0
  ORDER BY p.occur_time DESC, p.problem_id DESC
  LIMIT `Count`;
END$$

CREATE PROCEDURE ProblemSelectCountByWebAdminNotReviewed(IN AccountId INT, IN RecentDay INT, OUT `Count` INT)
BEGIN
  DECLARE n INT DEFAULT 0;
  SELECT COUNT(*) INTO n FROM ProblemList p
  WHERE p.d_id IN (SELECT d_id FROM WebAdminDevice WHERE wa_id = AccountId)
    AND p.reviewed = 0 AND p.occur_time >= NOW() - INTERVAL RecentDay DAY;
  SET `Count` = n;
END$$

CREATE PROCEDURE ProblemSelectAll2(IN RecentDay INT)
BEGIN
  SELECT p.* FROM ProblemList p WHERE p.occur_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectNotReviewed(IN RecentDay INT)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.reviewed = 0 AND p.occur_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectNotReviewed2(IN `Count` INT)
BEGIN
  SELECT p.* FROM ProblemList p WHERE p.reviewed = 0
  ORDER BY p.occur_time DESC, p.problem_id DESC
  LIMIT `Count`;
END$$

CREATE PROCEDURE ProblemSelectCountNotReviewed(IN RecentDay INT, OUT `Count` INT)
BEGIN
  DECLARE n INT DEFAULT 0;
  SELECT COUNT(*) INTO n FROM ProblemList p
  WHERE p.reviewed = 0 AND p.occur_time >= NOW() - INTERVAL RecentDay DAY;
  SET `Count` = n;
END$$

CREATE PROCEDURE ProblemSelectByDevice(IN DeviceId INT, IN RecentDay INT)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.d_id = DeviceId AND p.occur_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectByDeviceRange(IN PartId VARCHAR(4000), IN RecentDay INT)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE FIND_IN_SET(p.d_id, REPLACE(PartId, ' ', '')) > 0
    AND p.occur_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectBySensor(IN SensorId INT)
BEGIN
  SELECT p.* FROM ProblemList p WHERE p.s_id = SensorId
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectBySensor2(IN SensorId INT, IN RecentDay INT)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.s_id = SensorId AND p.occur_time >= NOW() - INTERVAL RecentDay DAY
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE ProblemSelectById2(IN ProblemId INT)
BEGIN
  SELECT p.* FROM ProblemList p WHERE p.problem_id = ProblemId;
END$$

CREATE PROCEDURE ProblemUpdateReviewed(IN ProblemId INT, IN Reviewed INT, IN Reviewer VARCHAR(50), IN `Comment` TEXT)
BEGIN
  UPDATE Problem p SET p.reviewed = Reviewed, p.reviewer = Reviewer, p.review_comment = `Comment`,
    p.review_time = NOW()
  WHERE p.problem_id = ProblemId;
END$$

CREATE PROCEDURE ProblemSelectBySensorRange(IN SensorId INT, IN BeginDate DATETIME, IN EndDate DATETIME)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.s_id = SensorId AND p.occur_time >= BeginDate AND p.occur_time < EndDate
  ORDER BY p.occur_time, p.problem_id;
END$$

CREATE PROCEDURE ProblemSelectBySensorAndVarRange(IN SensorId INT, IN ProblemVar VARCHAR(100),
  IN BeginDate DATETIME, IN EndDate DATETIME)
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.s_id = SensorId AND p.problem_var = ProblemVar
    AND p.occur_time >= BeginDate AND p.occur_time < EndDate
  ORDER BY p.occur_time, p.problem_id;
END$$

-- ===================== Actions (ordered by action_order within a rule) =====================
CREATE PROCEDURE ActionSelectById(IN ActionId INT)
BEGIN
  SELECT * FROM Action WHERE action_id = ActionId;
END$$

CREATE PROCEDURE ActionSelectByRule(IN RuleId INT)
BEGIN
  SELECT * FROM Action WHERE ar_id = RuleId ORDER BY action_order, action_id;
END$$

CREATE PROCEDURE ActionDeleteByIdAndReorder(IN ActionId INT)
BEGIN
  DECLARE r INT DEFAULT NULL;
  DECLARE o INT DEFAULT NULL;
  SELECT a.ar_id, a.action_order INTO r, o FROM Action a WHERE a.action_id = ActionId;
  IF r IS NOT NULL THEN
    DELETE FROM Action WHERE action_id = ActionId;
    UPDATE Action a SET a.action_order = a.action_order - 1 WHERE a.ar_id = r AND a.action_order > o;
  END IF;
END$$

CREATE PROCEDURE ActionInsert(IN RuleId INT, IN ActionName VARCHAR(64), IN ActionDesc VARCHAR(255),
  IN ActionType INT, IN AlertId INT, IN ActionParams TEXT, IN ActionScript TEXT, IN ActionFlag INT,
  IN ActionFailSeq INT, IN ActionRecentFail INT, IN ActionRecentResult INT, IN ActionInterval INT,
  IN ActionFireTime DATETIME)
BEGIN
  DECLARE o INT DEFAULT 0;
  SELECT COALESCE(MAX(a.action_order), 0) + 1 INTO o FROM Action a WHERE a.ar_id = RuleId;
  INSERT INTO Action (ar_id, action_order, action_name, action_desc, action_type, alert_id,
    action_params, action_script, action_flag, action_failseq, action_recentfail,
    action_recentresult, action_interval, action_firetime)
  VALUES (RuleId, o, COALESCE(ActionName, ''), COALESCE(ActionDesc, ''), ActionType, AlertId,
    COALESCE(ActionParams, ''), COALESCE(ActionScript, ''), ActionFlag, ActionFailSeq,
    ActionRecentFail, ActionRecentResult, ActionInterval, COALESCE(ActionFireTime, '1900-01-01'));
END$$

-- A NULL ActionScript keeps the stored script.
CREATE PROCEDURE ActionUpdate(IN ActionId INT, IN ActionName VARCHAR(64), IN ActionDesc VARCHAR(255),
  IN ActionType INT, IN AlertId INT, IN ActionParams TEXT, IN ActionScript TEXT, IN ActionFlag INT,
  IN ActionFailSeq INT, IN ActionRecentFail INT, IN ActionRecentResult INT, IN ActionInterval INT)
BEGIN
  UPDATE Action a SET a.action_name = COALESCE(ActionName, ''), a.action_desc = COALESCE(ActionDesc, ''),
    a.action_type = ActionType, a.alert_id = AlertId, a.action_params = COALESCE(ActionParams, ''),
    a.action_script = COALESCE(ActionScript, a.action_script), a.action_flag = ActionFlag,
    a.action_failseq = ActionFailSeq, a.action_recentfail = ActionRecentFail,
    a.action_recentresult = ActionRecentResult, a.action_interval = ActionInterval
  WHERE a.action_id = ActionId;
END$$

-- Swaps the action with its neighbour above (MoveUp) or below (MoveDown) in the same rule.
CREATE PROCEDURE ActionUpdateMoveUp(IN ActionId INT)
BEGIN
  DECLARE r, o, otherId, otherOrder INT DEFAULT NULL;
  SELECT a.ar_id, a.action_order INTO r, o FROM Action a WHERE a.action_id = ActionId;
  SELECT a.action_id, a.action_order INTO otherId, otherOrder FROM Action a
  WHERE a.ar_id = r AND a.action_order < o ORDER BY a.action_order DESC LIMIT 1;
  IF otherId IS NOT NULL THEN
    UPDATE Action a SET a.action_order = o WHERE a.action_id = otherId;
    UPDATE Action a SET a.action_order = otherOrder WHERE a.action_id = ActionId;
  END IF;
END$$

CREATE PROCEDURE ActionUpdateMoveDown(IN ActionId INT)
BEGIN
  DECLARE r, o, otherId, otherOrder INT DEFAULT NULL;
  SELECT a.ar_id, a.action_order INTO r, o FROM Action a WHERE a.action_id = ActionId;
  SELECT a.action_id, a.action_order INTO otherId, otherOrder FROM Action a
  WHERE a.ar_id = r AND a.action_order > o ORDER BY a.action_order LIMIT 1;
  IF otherId IS NOT NULL THEN
    UPDATE Action a SET a.action_order = o WHERE a.action_id = otherId;
    UPDATE Action a SET a.action_order = otherOrder WHERE a.action_id = ActionId;
  END IF;
END$$

CREATE PROCEDURE Action2SelectById(IN ActionId INT)
BEGIN
  SELECT * FROM Action2 WHERE action_id = ActionId;
END$$

CREATE PROCEDURE Action2SelectByRule(IN RuleId INT)
BEGIN
  SELECT * FROM Action2 WHERE ar_id = RuleId ORDER BY action_order, action_id;
END$$

CREATE PROCEDURE Action2DeleteByIdAndReorder(IN ActionId INT)
BEGIN
  DECLARE r INT DEFAULT NULL;
  DECLARE o INT DEFAULT NULL;
  SELECT a.ar_id, a.action_order INTO r, o FROM Action2 a WHERE a.action_id = ActionId;
  IF r IS NOT NULL THEN
    DELETE FROM Action2 WHERE action_id = ActionId;
    UPDATE Action2 a SET a.action_order = a.action_order - 1 WHERE a.ar_id = r AND a.action_order > o;
  END IF;
END$$

CREATE PROCEDURE Action2Insert(IN RuleId INT, IN ActionName VARCHAR(64), IN ActionDesc VARCHAR(255),
  IN ActionType INT, IN AlertId INT, IN ActionParams TEXT, IN ActionScript TEXT)
BEGIN
  DECLARE o INT DEFAULT 0;
  SELECT COALESCE(MAX(a.action_order), 0) + 1 INTO o FROM Action2 a WHERE a.ar_id = RuleId;
  INSERT INTO Action2 (ar_id, action_order, action_name, action_desc, action_type, alert_id,
    action_params, action_script)
  VALUES (RuleId, o, COALESCE(ActionName, ''), COALESCE(ActionDesc, ''), ActionType, AlertId,
    COALESCE(ActionParams, ''), COALESCE(ActionScript, ''));
END$$

CREATE PROCEDURE Action2Update(IN ActionId INT, IN ActionName VARCHAR(64), IN ActionDesc VARCHAR(255),
  IN ActionType INT, IN AlertId INT, IN ActionParams TEXT, IN ActionScript TEXT)
BEGIN
  UPDATE Action2 a SET a.action_name = COALESCE(ActionName, ''), a.action_desc = COALESCE(ActionDesc, ''),
    a.action_type = ActionType, a.alert_id = AlertId, a.action_params = COALESCE(ActionParams, ''),
    a.action_script = COALESCE(ActionScript, a.action_script)
  WHERE a.action_id = ActionId;
END$$

CREATE PROCEDURE Action2UpdateMoveUp(IN ActionId INT)
BEGIN
  DECLARE r, o, otherId, otherOrder INT DEFAULT NULL;
  SELECT a.ar_id, a.action_order INTO r, o FROM Action2 a WHERE a.action_id = ActionId;
  SELECT a.action_id, a.action_order INTO otherId, otherOrder FROM Action2 a
  WHERE a.ar_id = r AND a.action_order < o ORDER BY a.action_order DESC LIMIT 1;
  IF otherId IS NOT NULL THEN
    UPDATE Action2 a SET a.action_order = o WHERE a.action_id = otherId;
    UPDATE Action2 a SET a.action_order = otherOrder WHERE a.action_id = ActionId;
  END IF;
END$$

CREATE PROCEDURE Action2UpdateMoveDown(IN ActionId INT)
BEGIN
  DECLARE r, o, otherId, otherOrder INT DEFAULT NULL;
  SELECT a.ar_id, a.action_order INTO r, o FROM Action2 a WHERE a.action_id = ActionId;
  SELECT a.action_id, a.action_order INTO otherId, otherOrder FROM Action2 a
  WHERE a.ar_id = r AND a.action_order > o ORDER BY a.action_order LIMIT 1;
  IF otherId IS NOT NULL THEN
    UPDATE Action2 a SET a.action_order = o WHERE a.action_id = otherId;
    UPDATE Action2 a SET a.action_order = otherOrder WHERE a.action_id = ActionId;
  END IF;
END$$

-- ===================== Rules =====================
CREATE PROCEDURE RuleSelectBySensor(IN SensorId INT)
BEGIN
  SELECT * FROM Rule WHERE s_id = SensorId ORDER BY ar_id;
END$$

CREATE PROCEDURE RuleSelectById(IN RuleId INT)
BEGIN
  SELECT * FROM Rule WHERE ar_id = RuleId;
END$$

CREATE PROCEDURE RuleSelectByCounter(IN CounterType VARCHAR(32), IN CounterId INT)
BEGIN
  SELECT * FROM Rule WHERE counter_type = CounterType AND counter_id = CounterId ORDER BY ar_id;
END$$

CREATE PROCEDURE RuleUpdate(IN RuleId INT, IN RuleName VARCHAR(64), IN RuleType INT, IN RuleConfig TEXT,
  IN RuleScript TEXT, IN RuleApply INT, IN CounterId INT)
BEGIN
  UPDATE Rule r SET r.rule_name = COALESCE(RuleName, ''), r.rule_type = RuleType,
    r.rule_config = COALESCE(RuleConfig, ''), r.rule_script = COALESCE(RuleScript, ''),
    r.rule_apply = RuleApply, r.counter_id = IF(CounterId = 0, r.counter_id, CounterId)
  WHERE r.ar_id = RuleId;
END$$

CREATE PROCEDURE RuleDeleteById(IN RuleId INT)
BEGIN
  DELETE FROM Rule WHERE ar_id = RuleId;
END$$

CREATE PROCEDURE RuleInsert(IN SensorId INT, IN RuleName VARCHAR(64), IN RuleType INT, IN RuleConfig TEXT,
  IN RuleScript TEXT, IN RuleApply INT, IN CounterType VARCHAR(32), IN CounterId INT)
BEGIN
  INSERT INTO Rule (s_id, rule_name, rule_type, rule_config, rule_script, rule_apply, counter_type, counter_id)
  VALUES (SensorId, COALESCE(RuleName, ''), RuleType, COALESCE(RuleConfig, ''), COALESCE(RuleScript, ''),
    RuleApply, CounterType, CounterId);
END$$

-- ===================== Counter graphs =====================
CREATE PROCEDURE CounterGraphSelectAll()
BEGIN
  SELECT gp_id, gp_name, gp_desc FROM CounterGraph ORDER BY gp_name, gp_id;
END$$

CREATE PROCEDURE CounterGraphSelectByWebAdmin(IN AdminID INT)
BEGIN
  SELECT g.gp_id, g.gp_name, g.gp_desc FROM CounterGraph g JOIN WebAdminGraph w ON w.gp_id = g.gp_id
  WHERE w.wa_id = AdminID ORDER BY g.gp_name, g.gp_id;
END$$

CREATE PROCEDURE CounterGraphDelete(IN GraphId INT)
BEGIN
  DELETE FROM CounterGraph WHERE gp_id = GraphId;
END$$

CREATE PROCEDURE CounterGraphInsert(IN `Name` VARCHAR(64), IN `Desc` VARCHAR(255), OUT GpId INT)
BEGIN
  INSERT INTO CounterGraph (gp_name, gp_desc) VALUES (COALESCE(`Name`, ''), COALESCE(`Desc`, ''));
  SET GpId = LAST_INSERT_ID();
END$$

CREATE PROCEDURE CounterGraphUpdate(IN GraphId INT, IN `Name` VARCHAR(64), IN `Desc` VARCHAR(255))
BEGIN
  UPDATE CounterGraph g SET g.gp_name = COALESCE(`Name`, ''), g.gp_desc = COALESCE(`Desc`, '')
  WHERE g.gp_id = GraphId;
END$$

CREATE PROCEDURE CounterGraphSelectById(IN GraphId INT)
BEGIN
  SELECT gp_id, gp_name, gp_desc FROM CounterGraph WHERE gp_id = GraphId;
END$$

CREATE PROCEDURE CounterGraphPerfItemSelectInGraph(IN GraphId INT)
BEGIN
  SELECT l.cgp_id, l.gp_id, l.hp_id, l.gp_scale, l.gp_linecolor, c.perf_name AS gp_itemname,
         c.perf_instance AS gp_inst, c.perf_unit AS gp_unit, c.perf_var AS gp_var,
         s.s_id, s.sensor_name, d.d_id, d.device_name
  FROM CounterGraphPerf l JOIN WmiHighPerf c ON c.hp_id = l.hp_id
  JOIN Sensor s ON s.s_id = c.s_id JOIN Device d ON d.d_id = s.d_id
  WHERE l.gp_id = GraphId ORDER BY l.cgp_id;
END$$

CREATE PROCEDURE CounterGraphPerfItemSelectById(IN Id INT)
BEGIN
  SELECT l.cgp_id, l.gp_id, l.hp_id, l.gp_scale, l.gp_linecolor, c.perf_name AS gp_itemname,
         c.perf_instance AS gp_inst, c.perf_unit AS gp_unit, c.perf_var AS gp_var, c.s_id
  FROM CounterGraphPerf l JOIN WmiHighPerf c ON c.hp_id = l.hp_id WHERE l.cgp_id = Id;
END$$

CREATE PROCEDURE CounterGraphPerfUpdateScale(IN CgpId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  UPDATE CounterGraphPerf l SET l.gp_scale = COALESCE(Scale, l.gp_scale),
    l.gp_linecolor = COALESCE(LineColor, l.gp_linecolor) WHERE l.cgp_id = CgpId;
END$$

CREATE PROCEDURE CounterGraphPerfDeleteById(IN Id INT)
BEGIN
  DELETE FROM CounterGraphPerf WHERE cgp_id = Id;
END$$

CREATE PROCEDURE CounterGraphPerfInsert(IN GraphId INT, IN HpId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  INSERT INTO CounterGraphPerf (gp_id, hp_id, gp_scale, gp_linecolor) VALUES (GraphId, HpId, Scale, LineColor);
END$$

CREATE PROCEDURE CounterGraphPropItemSelectInGraph(IN GraphId INT)
BEGIN
  SELECT l.cgp_id, l.gp_id, l.prop_id, l.gp_scale, l.gp_linecolor, c.prop_name AS gp_itemname,
         c.wmi_instance AS gp_inst, c.prop_unit AS gp_unit, c.prop_var AS gp_var,
         s.s_id, s.sensor_name, d.d_id, d.device_name
  FROM CounterGraphProp l JOIN WmiProperty c ON c.prop_id = l.prop_id
  JOIN Sensor s ON s.s_id = c.s_id JOIN Device d ON d.d_id = s.d_id
  WHERE l.gp_id = GraphId ORDER BY l.cgp_id;
END$$

CREATE PROCEDURE CounterGraphPropItemSelectById(IN Id INT)
BEGIN
  SELECT l.cgp_id, l.gp_id, l.prop_id, l.gp_scale, l.gp_linecolor, c.prop_name AS gp_itemname,
         c.wmi_instance AS gp_inst, c.prop_unit AS gp_unit, c.prop_var AS gp_var, c.s_id
  FROM CounterGraphProp l JOIN WmiProperty c ON c.prop_id = l.prop_id WHERE l.cgp_id = Id;
END$$

CREATE PROCEDURE CounterGraphPropUpdateScale(IN CgpId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  UPDATE CounterGraphProp l SET l.gp_scale = COALESCE(Scale, l.gp_scale),
    l.gp_linecolor = COALESCE(LineColor, l.gp_linecolor) WHERE l.cgp_id = CgpId;
END$$

CREATE PROCEDURE CounterGraphPropDeleteById(IN Id INT)
BEGIN
  DELETE FROM CounterGraphProp WHERE cgp_id = Id;
END$$

CREATE PROCEDURE CounterGraphPropInsert(IN GraphId INT, IN PropId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  INSERT INTO CounterGraphProp (gp_id, prop_id, gp_scale, gp_linecolor) VALUES (GraphId, PropId, Scale, LineColor);
END$$

CREATE PROCEDURE CounterGraphInetpItemSelectInGraph(IN GraphId INT)
BEGIN
  SELECT l.cgi_id, l.gp_id, l.ip_id, l.gp_scale, l.gp_linecolor, c.ip_name AS gp_itemname,
         c.ip_instance AS gp_inst, c.ip_unit AS gp_unit, c.ip_var AS gp_var,
         s.s_id, s.sensor_name, d.d_id, d.device_name
  FROM CounterGraphInetp l JOIN InternetProtocol c ON c.ip_id = l.ip_id
  JOIN Sensor s ON s.s_id = c.s_id JOIN Device d ON d.d_id = s.d_id
  WHERE l.gp_id = GraphId ORDER BY l.cgi_id;
END$$

CREATE PROCEDURE CounterGraphInetpItemSelectById(IN Id INT)
BEGIN
  SELECT l.cgi_id, l.gp_id, l.ip_id, l.gp_scale, l.gp_linecolor, c.ip_name AS gp_itemname,
         c.ip_instance AS gp_inst, c.ip_unit AS gp_unit, c.ip_var AS gp_var, c.s_id
  FROM CounterGraphInetp l JOIN InternetProtocol c ON c.ip_id = l.ip_id WHERE l.cgi_id = Id;
END$$

CREATE PROCEDURE CounterGraphInetpUpdateScale(IN CgiId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  UPDATE CounterGraphInetp l SET l.gp_scale = COALESCE(Scale, l.gp_scale),
    l.gp_linecolor = COALESCE(LineColor, l.gp_linecolor) WHERE l.cgi_id = CgiId;
END$$

CREATE PROCEDURE CounterGraphInetpDeleteById(IN Id INT)
BEGIN
  DELETE FROM CounterGraphInetp WHERE cgi_id = Id;
END$$

CREATE PROCEDURE CounterGraphInetpInsert(IN GraphId INT, IN IpId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  INSERT INTO CounterGraphInetp (gp_id, ip_id, gp_scale, gp_linecolor) VALUES (GraphId, IpId, Scale, LineColor);
END$$

CREATE PROCEDURE CounterGraphSnmpItemSelectInGraph(IN GraphId INT)
BEGIN
  SELECT l.cgs_id, l.gp_id, l.sg_id, l.gp_scale, l.gp_linecolor, c.snmp_name AS gp_itemname,
         c.snmp_instance AS gp_inst, c.snmp_unit AS gp_unit, c.snmp_var AS gp_var,
         s.s_id, s.sensor_name, d.d_id, d.device_name
  FROM CounterGraphSnmp l JOIN SnmpGet c ON c.sg_id = l.sg_id
  JOIN Sensor s ON s.s_id = c.s_id JOIN Device d ON d.d_id = s.d_id
  WHERE l.gp_id = GraphId ORDER BY l.cgs_id;
END$$

CREATE PROCEDURE CounterGraphSnmpItemSelectById(IN Id INT)
BEGIN
  SELECT l.cgs_id, l.gp_id, l.sg_id, l.gp_scale, l.gp_linecolor, c.snmp_name AS gp_itemname,
         c.snmp_instance AS gp_inst, c.snmp_unit AS gp_unit, c.snmp_var AS gp_var, c.s_id
  FROM CounterGraphSnmp l JOIN SnmpGet c ON c.sg_id = l.sg_id WHERE l.cgs_id = Id;
END$$

CREATE PROCEDURE CounterGraphSnmpUpdateScale(IN CgsId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  UPDATE CounterGraphSnmp l SET l.gp_scale = COALESCE(Scale, l.gp_scale),
    l.gp_linecolor = COALESCE(LineColor, l.gp_linecolor) WHERE l.cgs_id = CgsId;
END$$

CREATE PROCEDURE CounterGraphSnmpDeleteById(IN Id INT)
BEGIN
  DELETE FROM CounterGraphSnmp WHERE cgs_id = Id;
END$$

CREATE PROCEDURE CounterGraphSnmpInsert(IN GraphId INT, IN SgId INT, IN Scale DOUBLE, IN LineColor INT)
BEGIN
  INSERT INTO CounterGraphSnmp (gp_id, sg_id, gp_scale, gp_linecolor) VALUES (GraphId, SgId, Scale, LineColor);
END$$

-- ===================== Counter values: [BeginDate, EndDate) oldest first; PartId unused =====================
CREATE PROCEDURE WmiHighPerfValueSelectRange(IN HpId INT, IN PartId VARCHAR(4000), IN BeginDate DATETIME, IN EndDate DATETIME)
BEGIN
  SELECT hp_id, collect_time, collect_value FROM WmiHighPerfValue
  WHERE hp_id = HpId AND collect_time >= BeginDate AND collect_time < EndDate ORDER BY collect_time;
END$$

CREATE PROCEDURE WmiPropertyValueSelectRange(IN PropId INT, IN PartId VARCHAR(4000), IN BeginDate DATETIME, IN EndDate DATETIME)
BEGIN
  SELECT prop_id, collect_time, collect_value FROM WmiPropertyValue
  WHERE prop_id = PropId AND collect_time >= BeginDate AND collect_time < EndDate ORDER BY collect_time;
END$$

CREATE PROCEDURE SnmpGetValueSelectRange(IN SgId INT, IN PartId VARCHAR(4000), IN BeginDate DATETIME, IN EndDate DATETIME)
BEGIN
  SELECT sg_id, collect_time, collect_value FROM SnmpGetValue
  WHERE sg_id = SgId AND collect_time >= BeginDate AND collect_time < EndDate ORDER BY collect_time;
END$$

CREATE PROCEDURE InternetProtocolValueSelectRange(IN IpId INT, IN BeginDate DATETIME, IN EndDate DATETIME)
BEGIN
  SELECT ip_id, collect_time, collect_value FROM InternetProtocolValue
  WHERE ip_id = IpId AND collect_time >= BeginDate AND collect_time < EndDate ORDER BY collect_time;
END$$

-- ===================== WMI performance counters =====================
CREATE PROCEDURE WmiHighPerfSelectBySensor(IN SensorId INT)
BEGIN
  SELECT * FROM WmiHighPerf WHERE s_id = SensorId ORDER BY hp_id;
END$$

CREATE PROCEDURE WmiHighPerfSelectByDevice(IN DeviceId INT)
BEGIN
  SELECT h.* FROM WmiHighPerf h JOIN Sensor s ON s.s_id = h.s_id WHERE s.d_id = DeviceId ORDER BY h.hp_id;
END$$

CREATE PROCEDURE WmiHighPerfSelectById(IN HpId INT)
BEGIN
  SELECT * FROM WmiHighPerf WHERE hp_id = HpId;
END$$

CREATE PROCEDURE WmiHighPerfSelectByName(IN SensorId INT, IN PerfName VARCHAR(64))
BEGIN
  SELECT * FROM WmiHighPerf WHERE s_id = SensorId AND perf_name = PerfName ORDER BY hp_id;
END$$

CREATE PROCEDURE WmiHighPerfUpdateScale(IN HpId INT, IN Scale DOUBLE)
BEGIN
  UPDATE WmiHighPerf h SET h.perf_scale = Scale WHERE h.hp_id = HpId;
END$$

CREATE PROCEDURE WmiHighPerfInsert(IN SensorId INT, IN PerfName VARCHAR(64), IN PerfVar VARCHAR(100),
  IN PerfClass VARCHAR(128), IN PerfKey VARCHAR(64), IN PerfInst VARCHAR(255), IN PerfProperty VARCHAR(64),
  IN Unit VARCHAR(32), IN Scale DOUBLE, IN ValueType VARCHAR(20), OUT HpId INT)
BEGIN
  INSERT INTO WmiHighPerf (s_id, perf_name, perf_var, perf_class, perf_key, perf_instance, perf_property,
    perf_unit, perf_scale, perf_value_type)
  VALUES (SensorId, COALESCE(PerfName, ''), COALESCE(PerfVar, ''), COALESCE(PerfClass, ''),
    COALESCE(PerfKey, ''), COALESCE(PerfInst, ''), COALESCE(PerfProperty, ''), COALESCE(Unit, ''),
    Scale, COALESCE(ValueType, ''));
  SET HpId = LAST_INSERT_ID();
END$$

CREATE PROCEDURE WmiHighPerfDeleteById(IN HpId INT)
BEGIN
  DELETE FROM WmiHighPerf WHERE hp_id = HpId;
END$$

-- ===================== WMI properties =====================
CREATE PROCEDURE WmiPropertySelectByDevice(IN DeviceId INT)
BEGIN
  SELECT p.* FROM WmiProperty p JOIN Sensor s ON s.s_id = p.s_id WHERE s.d_id = DeviceId ORDER BY p.prop_id;
END$$

CREATE PROCEDURE WmiPropertySelectBySensor(IN SensorId INT)
BEGIN
  SELECT * FROM WmiProperty WHERE s_id = SensorId ORDER BY prop_id;
END$$

CREATE PROCEDURE WmiPropertySelectById(IN PropId INT)
BEGIN
  SELECT * FROM WmiProperty WHERE prop_id = PropId;
END$$

CREATE PROCEDURE WmiPropertyUpdateScale(IN PropId INT, IN Scale DOUBLE)
BEGIN
  UPDATE WmiProperty p SET p.prop_scale = Scale WHERE p.prop_id = PropId;
END$$

CREATE PROCEDURE WmiPropertyInsert(IN SensorId INT, IN PropName VARCHAR(64), IN PropVar VARCHAR(100),
  IN ValueType INT, IN Unit VARCHAR(32), IN Scale DOUBLE, IN PropPath VARCHAR(255),
  IN WmiProperty VARCHAR(64), IN WmiNamespace VARCHAR(128), IN PropInst VARCHAR(255), OUT PropId INT)
BEGIN
  INSERT INTO WmiProperty (s_id, prop_name, prop_var, prop_value_type, prop_unit, prop_scale, prop_path,
    wmi_property, wmi_namespace, wmi_instance)
  VALUES (SensorId, COALESCE(PropName, ''), COALESCE(PropVar, ''), ValueType, COALESCE(Unit, ''), Scale,
    COALESCE(PropPath, ''), COALESCE(WmiProperty, ''), COALESCE(WmiNamespace, ''), COALESCE(PropInst, ''));
  SET PropId = LAST_INSERT_ID();
END$$

CREATE PROCEDURE WmiPropertyDeleteById(IN PropId INT)
BEGIN
  DELETE FROM WmiProperty WHERE prop_id = PropId;
END$$

-- ===================== WMI events =====================
CREATE PROCEDURE WmiEventInsert(IN SensorId INT, IN EvtName VARCHAR(64), IN EvtVar VARCHAR(100),
  IN EvtLogfile VARCHAR(64), IN EvtSource VARCHAR(255), OUT EvtId INT)
BEGIN
  INSERT INTO WmiEvent (s_id, evt_name, evt_var, evt_logfile, evt_source)
  VALUES (SensorId, COALESCE(EvtName, ''), COALESCE(EvtVar, ''), COALESCE(EvtLogfile, ''), COALESCE(EvtSource, ''));
  SET EvtId = LAST_INSERT_ID();
END$$

CREATE PROCEDURE WmiEventDeleteById(IN EventId INT)
BEGIN
  DELETE FROM WmiEvent WHERE evt_id = EventId;
END$$

CREATE PROCEDURE WmiEventSelectById(IN EventId INT)
BEGIN
  SELECT * FROM WmiEvent WHERE evt_id = EventId;
END$$

CREATE PROCEDURE WmiEventSelectBySensor(IN SensorId INT)
BEGIN
  SELECT * FROM WmiEvent WHERE s_id = SensorId ORDER BY evt_id;
END$$

CREATE PROCEDURE WmiEventValueSelectByWebAdmin(IN AccountId INT, IN RecentDay INT)
BEGIN
  SELECT v.* FROM WmiEventValueList v
  WHERE v.d_id IN (SELECT d_id FROM WebAdminDevice WHERE wa_id = AccountId)
    AND v.event_datetime >= NOW() - INTERVAL RecentDay DAY
  ORDER BY v.event_datetime DESC, v.evtv_id DESC;
END$$

CREATE PROCEDURE WmiEventValueSelectAll(IN RecentDay INT)
BEGIN
  SELECT v.* FROM WmiEventValueList v WHERE v.event_datetime >= NOW() - INTERVAL RecentDay DAY
  ORDER BY v.event_datetime DESC, v.evtv_id DESC;
END$$

CREATE PROCEDURE WmiEventValueSelectByDevice(IN DeviceId INT, IN RecentDay INT)
BEGIN
  SELECT v.* FROM WmiEventValueList v
  WHERE v.d_id = DeviceId AND v.event_datetime >= NOW() - INTERVAL RecentDay DAY
  ORDER BY v.event_datetime DESC, v.evtv_id DESC;
END$$

CREATE PROCEDURE WmiEventValueSelectBySensor(IN SensorId INT, IN RecentDay INT)
BEGIN
  SELECT v.* FROM WmiEventValueList v
  WHERE v.s_id = SensorId AND v.event_datetime >= NOW() - INTERVAL RecentDay DAY
  ORDER BY v.event_datetime DESC, v.evtv_id DESC;
END$$

CREATE PROCEDURE WmiEventValueSelectById2(IN EvtvId INT)
BEGIN
  SELECT v.* FROM WmiEventValueList v WHERE v.evtv_id = EvtvId;
END$$

CREATE PROCEDURE WmiEventValueSelectByDeviceRange(IN PartId VARCHAR(4000), IN RecentDay INT)
BEGIN
  SELECT v.* FROM WmiEventValueList v
  WHERE FIND_IN_SET(v.d_id, REPLACE(PartId, ' ', '')) > 0
    AND v.event_datetime >= NOW() - INTERVAL RecentDay DAY
  ORDER BY v.event_datetime DESC, v.evtv_id DESC;
END$$

-- ===================== SNMP gets =====================
CREATE PROCEDURE SnmpGetSelectByDevice(IN DeviceId INT)
BEGIN
  SELECT g.* FROM SnmpGet g JOIN Sensor s ON s.s_id = g.s_id WHERE s.d_id = DeviceId ORDER BY g.sg_id;
END$$

CREATE PROCEDURE SnmpGetSelectBySensor(IN SensorId INT)
BEGIN
  SELECT * FROM SnmpGet WHERE s_id = SensorId ORDER BY sg_id;
END$$

CREATE PROCEDURE SnmpGetSelectById(IN SgId INT)
BEGIN
  SELECT * FROM SnmpGet WHERE sg_id = SgId;
END$$

CREATE PROCEDURE SnmpGetUpdateScale(IN SgId INT, IN Scale DOUBLE)
BEGIN
  UPDATE SnmpGet g SET g.snmp_scale = Scale WHERE g.sg_id = SgId;
END$$

CREATE PROCEDURE SnmpGetDeleteById(IN SgId INT)
BEGIN
  DELETE FROM SnmpGet WHERE sg_id = SgId;
END$$

CREATE PROCEDURE SnmpGetInsert(IN SensorId INT, IN SnmpName VARCHAR(64), IN SnmpVar VARCHAR(100),
  IN SnmpOid VARCHAR(255), IN SnmpOidText VARCHAR(255), IN SnmpInst VARCHAR(255), IN SnmpValueType INT,
  IN SnmpCmpMethod INT, IN Unit VARCHAR(32), IN Scale DOUBLE, OUT SgId INT)
BEGIN
  INSERT INTO SnmpGet (s_id, snmp_name, snmp_var, snmp_oid, snmp_oidtext, snmp_instance, snmp_value_type,
    snmp_cmp_method, snmp_unit, snmp_scale)
  VALUES (SensorId, COALESCE(SnmpName, ''), COALESCE(SnmpVar, ''), COALESCE(SnmpOid, ''),
    COALESCE(SnmpOidText, ''), COALESCE(SnmpInst, ''), SnmpValueType, SnmpCmpMethod, COALESCE(Unit, ''), Scale);
  SET SgId = LAST_INSERT_ID();
END$$

-- ===================== Internet protocol items =====================
CREATE PROCEDURE InternetProtocolSelectById(IN IpId INT)
BEGIN
  SELECT * FROM InternetProtocol WHERE ip_id = IpId;
END$$

CREATE PROCEDURE InternetProtocolSelectBySensor(IN SensorId INT)
BEGIN
  SELECT * FROM InternetProtocol WHERE s_id = SensorId ORDER BY ip_id;
END$$

CREATE PROCEDURE InternetProtocolUpdateScale(IN IpId INT, IN Scale DOUBLE)
BEGIN
  UPDATE InternetProtocol i SET i.ip_scale = Scale WHERE i.ip_id = IpId;
END$$

-- Returns the new id as a DECIMAL (the caller unboxes it as decimal).
CREATE PROCEDURE InternetProtocolInsert(IN SensorId INT, IN IpName VARCHAR(64), IN IpVar VARCHAR(100),
  IN IpConfig TEXT, IN IpUnit VARCHAR(32), IN IpScale DOUBLE, IN IpInst VARCHAR(30), IN IpHost VARCHAR(128))
BEGIN
  INSERT INTO InternetProtocol (s_id, ip_name, ip_var, ip_config, ip_unit, ip_scale, ip_instance, ip_host)
  VALUES (SensorId, COALESCE(IpName, ''), COALESCE(IpVar, ''), COALESCE(IpConfig, ''), COALESCE(IpUnit, ''),
    IpScale, COALESCE(IpInst, ''), COALESCE(IpHost, ''));
  SELECT CAST(LAST_INSERT_ID() AS DECIMAL(10,0)) AS ip_id;
END$$

CREATE PROCEDURE InternetProtocolUpdate(IN IpId INT, IN IpName VARCHAR(64), IN IpVar VARCHAR(100),
  IN IpConfig TEXT, IN IpUnit VARCHAR(32), IN IpScale DOUBLE, IN IpInst VARCHAR(30), IN IpHost VARCHAR(128))
BEGIN
  UPDATE InternetProtocol i SET i.ip_name = COALESCE(IpName, ''), i.ip_var = COALESCE(IpVar, ''),
    i.ip_config = COALESCE(IpConfig, ''), i.ip_unit = COALESCE(IpUnit, ''), i.ip_scale = IpScale,
    i.ip_instance = COALESCE(IpInst, ''), i.ip_host = COALESCE(IpHost, '')
  WHERE i.ip_id = IpId;
END$$

CREATE PROCEDURE InternetProtocolDelete(IN IpId INT)
BEGIN
  DELETE FROM Rule WHERE counter_type = 'internet' AND counter_id = IpId;
  DELETE FROM InternetProtocol WHERE ip_id = IpId;
END$$

-- ===================== Unit conversions =====================
CREATE PROCEDURE UnitChangeSelectAll()
BEGIN
  SELECT uc_id, unit_name, unit_name_change, unit_calc, unit_value FROM UnitChange ORDER BY unit_name, uc_id;
END$$

CREATE PROCEDURE UnitChangeSelectById(IN UnitId INT)
BEGIN
  SELECT uc_id, unit_name, unit_name_change, unit_calc, unit_value FROM UnitChange WHERE uc_id = UnitId;
END$$

CREATE PROCEDURE UnitChangeSelectByUnitName(IN UnitName VARCHAR(32))
BEGIN
  SELECT uc_id, unit_name, unit_name_change, unit_calc, unit_value FROM UnitChange
  WHERE unit_name = UnitName ORDER BY uc_id;
END$$

CREATE PROCEDURE UnitChangeInsert(IN UnitName VARCHAR(32), IN UnitNameChange VARCHAR(32), IN UnitCalc INT, IN UnitValue DOUBLE)
BEGIN
  INSERT INTO UnitChange (unit_name, unit_name_change, unit_calc, unit_value)
  VALUES (COALESCE(UnitName, ''), COALESCE(UnitNameChange, ''), UnitCalc, UnitValue);
END$$

CREATE PROCEDURE UnitChangeUpdate(IN UnitId INT, IN UnitName VARCHAR(32), IN UnitNameChange VARCHAR(32), IN UnitCalc INT, IN UnitValue DOUBLE)
BEGIN
  UPDATE UnitChange u SET u.unit_name = COALESCE(UnitName, ''), u.unit_name_change = COALESCE(UnitNameChange, ''),
    u.unit_calc = UnitCalc, u.unit_value = UnitValue
  WHERE u.uc_id = UnitId;
END$$

CREATE PROCEDURE UnitChangeDeleteById(IN UcId INT)
BEGIN
  DELETE FROM UnitChange WHERE uc_id = UcId;
END$$

-- ===================== Device flow maps =====================
CREATE PROCEDURE DeviceFlowMapSelectAll()
BEGIN
  SELECT * FROM DeviceFlowMap ORDER BY map_name;
END$$

CREATE PROCEDURE DeviceFlowMapSelectById(IN MapId CHAR(36))
BEGIN
  SELECT * FROM DeviceFlowMap WHERE map_id = MapId;
END$$

CREATE PROCEDURE DeviceFlowMapSelectById2(IN MapId CHAR(36))
BEGIN
  SELECT * FROM DeviceFlowMap WHERE map_id = MapId;
END$$

CREATE PROCEDURE DeviceFlowMapSelectByWebAdmin(IN AdminId INT)
BEGIN
  SELECT m.* FROM DeviceFlowMap m JOIN WebAdminMap w ON w.map_id = m.map_id
  WHERE w.wa_id = AdminId ORDER BY m.map_name;
END$$

-- Problems not yet reviewed on the listed devices (comma list of d_id).
CREATE PROCEDURE DeviceProblemSelect(IN DeviceIdList VARCHAR(4000))
BEGIN
  SELECT p.* FROM ProblemList p
  WHERE p.reviewed = 0 AND FIND_IN_SET(p.d_id, REPLACE(DeviceIdList, ' ', '')) > 0
  ORDER BY p.occur_time DESC, p.problem_id DESC;
END$$

CREATE PROCEDURE DeviceFlowMapInsert(IN MapId CHAR(36), IN MapName VARCHAR(100), IN MapDesc VARCHAR(255),
  IN MapData LONGTEXT, IN DefaultOpen INT, IN DeviceList TEXT, IN GroupList TEXT)
BEGIN
  INSERT INTO DeviceFlowMap (map_id, map_name, map_desc, map_data, default_open, device_list, group_list)
  VALUES (MapId, COALESCE(MapName, ''), COALESCE(MapDesc, ''), COALESCE(MapData, ''), DefaultOpen,
    COALESCE(DeviceList, ''), COALESCE(GroupList, ''));
END$$

CREATE PROCEDURE DeviceFlowMapUpdateByGuid(IN MapId CHAR(36), IN MapName VARCHAR(100), IN MapDesc VARCHAR(255), IN DefaultOpen INT)
BEGIN
  UPDATE DeviceFlowMap m SET m.map_name = COALESCE(MapName, ''), m.map_desc = COALESCE(MapDesc, ''),
    m.default_open = DefaultOpen
  WHERE m.map_id = MapId;
END$$

CREATE PROCEDURE DeviceFlowMapDeleteByGuid(IN MapId CHAR(36))
BEGIN
  DELETE FROM DeviceFlowMap WHERE map_id = MapId;
END$$

-- ===================== Alerts and alert templates =====================
CREATE PROCEDURE AlertSelectAll()
BEGIN
  SELECT a.alert_id, a.alert_name, a.alert_desc, a.alert_param, a.at_id, t.at_name
  FROM Alert a JOIN AlertTmplate t ON t.at_id = a.at_id ORDER BY a.alert_name, a.alert_id;
END$$

CREATE PROCEDURE AlertSelectById(IN AlertId INT)
BEGIN
  SELECT a.alert_id, a.alert_name, a.alert_desc, a.alert_param, a.at_id, t.at_name
  FROM Alert a JOIN AlertTmplate t ON t.at_id = a.at_id WHERE a.alert_id = AlertId;
END$$

CREATE PROCEDURE AlertDeleteById(IN AlertId INT)
BEGIN
  DELETE FROM Alert WHERE alert_id = AlertId;
END$$

CREATE PROCEDURE AlertInsert(IN AlertName VARCHAR(64), IN AlertDesc VARCHAR(255), IN AlertParam TEXT, IN AtId INT)
BEGIN
  INSERT INTO Alert (alert_name, alert_desc, alert_param, at_id)
  VALUES (COALESCE(AlertName, ''), COALESCE(AlertDesc, ''), COALESCE(AlertParam, ''), AtId);
END$$

CREATE PROCEDURE AlertUpdate(IN AlertId INT, IN AlertName VARCHAR(64), IN AlertDesc VARCHAR(255), IN AlertParam TEXT)
BEGIN
  UPDATE Alert a SET a.alert_name = COALESCE(AlertName, ''), a.alert_desc = COALESCE(AlertDesc, ''),
    a.alert_param = COALESCE(AlertParam, '')
  WHERE a.alert_id = AlertId;
END$$

CREATE PROCEDURE AlertTmplateSelectAll()
BEGIN
  SELECT at_id, at_name, at_desc, at_script FROM AlertTmplate ORDER BY at_id;
END$$

CREATE PROCEDURE AlertTmplateSelectById(IN AlertTmpId INT)
BEGIN
  SELECT at_id, at_name, at_desc, at_script FROM AlertTmplate WHERE at_id = AlertTmpId;
END$$

CREATE PROCEDURE AlertTmplateInsert(IN AtName VARCHAR(64), IN AtDesc VARCHAR(255), IN AtScript TEXT)
BEGIN
  INSERT INTO AlertTmplate (at_name, at_desc, at_script)
  VALUES (COALESCE(AtName, ''), COALESCE(AtDesc, ''), COALESCE(AtScript, ''));
END$$

CREATE PROCEDURE AlertTmplateUpdate(IN AtId INT, IN AtName VARCHAR(64), IN AtDesc VARCHAR(255), IN AtScript TEXT)
BEGIN
  UPDATE AlertTmplate t SET t.at_name = COALESCE(AtName, ''), t.at_desc = COALESCE(AtDesc, ''),
    t.at_script = COALESCE(AtScript, '')
  WHERE t.at_id = AtId;
END$$

CREATE PROCEDURE AlertTmplateDeleteById(IN AlertTmpId INT)
BEGIN
  DELETE FROM AlertTmplate WHERE at_id = AlertTmpId;
END$$

-- ===================== Check-ups =====================
CREATE PROCEDURE CheckUpSelectAll()
BEGIN
  SELECT checkup_id, checkup_type, checkup_start, checkup_end FROM CheckUp ORDER BY checkup_start, checkup_id;
END$$

CREATE PROCEDURE CheckUpSelectById(IN CheckUpId INT)
BEGIN
  SELECT checkup_id, checkup_type, checkup_start, checkup_end FROM CheckUp WHERE checkup_id = CheckUpId;
END$$

CREATE PROCEDURE CheckUpDeleteById(IN CheckUpId INT)
BEGIN
  DELETE FROM CheckUp WHERE checkup_id = CheckUpId;
END$$

CREATE PROCEDURE CheckUpInsert(IN CheckupType INT, IN CheckupStart DATETIME, IN CheckupEnd DATETIME)
BEGIN
  INSERT INTO CheckUp (checkup_type, checkup_start, checkup_end) VALUES (CheckupType, CheckupStart, CheckupEnd);
END$$

CREATE PROCEDURE CheckUpUpdate(IN CheckupId INT, IN CheckupType INT, IN CheckupStart DATETIME, IN CheckupEnd DATETIME)
BEGIN
  UPDATE CheckUp c SET c.checkup_type = CheckupType, c.checkup_start = CheckupStart, c.checkup_end = CheckupEnd
  WHERE c.checkup_id = CheckupId;
END$$

-- ===================== Report schedules =====================
CREATE PROCEDURE ReportSelectAll()
BEGIN
  SELECT rp_id, rp_name, rp_desc, rp_sensorname, rp_report, rp_url, rp_type, rp_doc, rp_alertids
  FROM Report ORDER BY rp_name;
END$$

CREATE PROCEDURE ReportSelectById(IN ReportId CHAR(36))
BEGIN
  SELECT * FROM Report WHERE rp_id = ReportId;
END$$

CREATE PROCEDURE ReportDeleteById(IN ReportId CHAR(36))
BEGIN
  DELETE FROM Report WHERE rp_id = ReportId;
END$$

-- A schedule's URL names its sensor or counter list by rp_id (sensorlist=/counterlist=), and the
-- report pages read that list from WebTemp: keep a WebTemp row per schedule, dated far ahead so
-- that WebTempDeleteOld leaves it while the schedule exists.
CREATE TRIGGER ReportToWebTempInsert AFTER INSERT ON Report FOR EACH ROW
  REPLACE INTO WebTemp (wt_id, wt_value, wt_time) VALUES (NEW.rp_id, NEW.rp_value, '9999-12-31')$$

CREATE TRIGGER ReportToWebTempUpdate AFTER UPDATE ON Report FOR EACH ROW
  REPLACE INTO WebTemp (wt_id, wt_value, wt_time) VALUES (NEW.rp_id, NEW.rp_value, '9999-12-31')$$

CREATE TRIGGER ReportToWebTempDelete AFTER DELETE ON Report FOR EACH ROW
  DELETE FROM WebTemp WHERE wt_id = OLD.rp_id$$

-- ===================== Report counters =====================
-- One row per counter of the sensor whose var is the item variable of web/SensorCfg/*/*.xml
-- (type, id, instance, unit, name, var; min/max/average for the chart to fill):
--   Windows proc_cpu, proc_ws, net_in, net_out; Linux and switches load, proc_count,
--   if_in_octets, if_out_octets, if_in_errors, if_out_errors; status reports use the cpu, mem,
--   disk groups (Linux storage: hr_).
-- The *Status procedures also give Total = samples of those counters in [BeginDate, EndDate),
-- Poor = problems of the sensor in that range, Good = Total - Poor (not below 0).
CREATE PROCEDURE ReportWinProcCpuCounter(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'proc\_cpu%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportWinProcMemCounter(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'proc\_ws%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportWinNetworkInCounter(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var = 'net_in' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportWinNetworkOutCounter(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var = 'net_out' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportUnixLoadAverage(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'load%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportUnixProcCntCounter(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'proc\_count%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportUnixNetworkInCounter(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'if\_in\_octets%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportUnixNetworkOutCounter(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'if\_out\_octets%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportUnixNetworkInError(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'if\_in\_errors%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportUnixNetworkOutError(IN SensorId INT)
BEGIN
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'if\_out\_errors%' ORDER BY c.type, c.id;
END$$

CREATE PROCEDURE ReportWinCpuStatus(IN SensorId INT, IN BeginDate DATETIME, IN EndDate DATETIME,
  OUT Total INT, OUT Good INT, OUT Poor INT)
BEGIN
  DECLARE t, p INT DEFAULT 0;
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' ORDER BY c.type, c.id;
  SELECT COUNT(*) INTO t FROM (
    SELECT v.collect_time FROM SensorCounter c JOIN WmiHighPerfValue v ON c.type = 'highperf' AND v.hp_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN WmiPropertyValue v ON c.type = 'property' AND v.prop_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN SnmpGetValue v ON c.type = 'snmpget' AND v.sg_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate) x;
  SELECT COUNT(*) INTO p FROM Problem pr
  WHERE pr.s_id = SensorId AND pr.occur_time >= BeginDate AND pr.occur_time < EndDate;
  SET Total = t, Poor = p, Good = GREATEST(t - p, 0);
END$$

CREATE PROCEDURE ReportWinMemStatus(IN SensorId INT, IN BeginDate DATETIME, IN EndDate DATETIME,
  OUT Total INT, OUT Good INT, OUT Poor INT)
BEGIN
  DECLARE t, p INT DEFAULT 0;
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'mem%' ORDER BY c.type, c.id;
  SELECT COUNT(*) INTO t FROM (
    SELECT v.collect_time FROM SensorCounter c JOIN WmiHighPerfValue v ON c.type = 'highperf' AND v.hp_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'mem%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN WmiPropertyValue v ON c.type = 'property' AND v.prop_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'mem%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN SnmpGetValue v ON c.type = 'snmpget' AND v.sg_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'mem%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate) x;
  SELECT COUNT(*) INTO p FROM Problem pr
  WHERE pr.s_id = SensorId AND pr.occur_time >= BeginDate AND pr.occur_time < EndDate;
  SET Total = t, Poor = p, Good = GREATEST(t - p, 0);
END$$

CREATE PROCEDURE ReportWinDiskStatus(IN SensorId INT, IN BeginDate DATETIME, IN EndDate DATETIME,
  OUT Total INT, OUT Good INT, OUT Poor INT)
BEGIN
  DECLARE t, p INT DEFAULT 0;
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'disk%' ORDER BY c.type, c.id;
  SELECT COUNT(*) INTO t FROM (
    SELECT v.collect_time FROM SensorCounter c JOIN WmiHighPerfValue v ON c.type = 'highperf' AND v.hp_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'disk%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN WmiPropertyValue v ON c.type = 'property' AND v.prop_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'disk%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN SnmpGetValue v ON c.type = 'snmpget' AND v.sg_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'disk%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate) x;
  SELECT COUNT(*) INTO p FROM Problem pr
  WHERE pr.s_id = SensorId AND pr.occur_time >= BeginDate AND pr.occur_time < EndDate;
  SET Total = t, Poor = p, Good = GREATEST(t - p, 0);
END$$

CREATE PROCEDURE ReportUnixCpuStatus(IN SensorId INT, IN BeginDate DATETIME, IN EndDate DATETIME,
  OUT Total INT, OUT Good INT, OUT Poor INT)
BEGIN
  DECLARE t, p INT DEFAULT 0;
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' ORDER BY c.type, c.id;
  SELECT COUNT(*) INTO t FROM (
    SELECT v.collect_time FROM SensorCounter c JOIN WmiHighPerfValue v ON c.type = 'highperf' AND v.hp_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN WmiPropertyValue v ON c.type = 'property' AND v.prop_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN SnmpGetValue v ON c.type = 'snmpget' AND v.sg_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'cpu%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate) x;
  SELECT COUNT(*) INTO p FROM Problem pr
  WHERE pr.s_id = SensorId AND pr.occur_time >= BeginDate AND pr.occur_time < EndDate;
  SET Total = t, Poor = p, Good = GREATEST(t - p, 0);
END$$

CREATE PROCEDURE ReportUnixMemStatus(IN SensorId INT, IN BeginDate DATETIME, IN EndDate DATETIME,
  OUT Total INT, OUT Good INT, OUT Poor INT)
BEGIN
  DECLARE t, p INT DEFAULT 0;
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'mem%' ORDER BY c.type, c.id;
  SELECT COUNT(*) INTO t FROM (
    SELECT v.collect_time FROM SensorCounter c JOIN WmiHighPerfValue v ON c.type = 'highperf' AND v.hp_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'mem%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN WmiPropertyValue v ON c.type = 'property' AND v.prop_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'mem%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN SnmpGetValue v ON c.type = 'snmpget' AND v.sg_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'mem%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate) x;
  SELECT COUNT(*) INTO p FROM Problem pr
  WHERE pr.s_id = SensorId AND pr.occur_time >= BeginDate AND pr.occur_time < EndDate;
  SET Total = t, Poor = p, Good = GREATEST(t - p, 0);
END$$

CREATE PROCEDURE ReportUnixDiskStatus(IN SensorId INT, IN BeginDate DATETIME, IN EndDate DATETIME,
  OUT Total INT, OUT Good INT, OUT Poor INT)
BEGIN
  DECLARE t, p INT DEFAULT 0;
  SELECT c.type, c.id, c.instance, c.unit, c.name, c.var, 0e0 AS min, 0e0 AS max, 0e0 AS average
  FROM SensorCounter c WHERE c.s_id = SensorId AND c.var LIKE 'hr\_%' ORDER BY c.type, c.id;
  SELECT COUNT(*) INTO t FROM (
    SELECT v.collect_time FROM SensorCounter c JOIN WmiHighPerfValue v ON c.type = 'highperf' AND v.hp_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'hr\_%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN WmiPropertyValue v ON c.type = 'property' AND v.prop_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'hr\_%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate
    UNION ALL
    SELECT v.collect_time FROM SensorCounter c JOIN SnmpGetValue v ON c.type = 'snmpget' AND v.sg_id = c.id
    WHERE c.s_id = SensorId AND c.var LIKE 'hr\_%' AND v.collect_time >= BeginDate AND v.collect_time < EndDate) x;
  SELECT COUNT(*) INTO p FROM Problem pr
  WHERE pr.s_id = SensorId AND pr.occur_time >= BeginDate AND pr.occur_time < EndDate;
  SET Total = t, Poor = p, Good = GREATEST(t - p, 0);
END$$

DELIMITER ;
