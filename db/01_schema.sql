-- Schema of the welteno database (MariaDB). Types follow the casts of the C# callers:
-- ids/flags INT, values DOUBLE, strings NOT NULL DEFAULT '', Guids CHAR(36), times DATETIME.
SET NAMES utf8mb4;

CREATE TABLE GlobalConfig (
  gc_name VARCHAR(32) NOT NULL PRIMARY KEY,
  gc_value VARCHAR(200) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE License (
  lic_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  lic_key VARCHAR(21) NOT NULL DEFAULT '',
  lic_type VARCHAR(64) NOT NULL DEFAULT '',
  lic_count INT NOT NULL DEFAULT 0
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WebAdminRole (
  wr_id INT NOT NULL PRIMARY KEY,
  wr_name VARCHAR(50) NOT NULL DEFAULT '',
  wr_desc VARCHAR(100) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WebAdminType (
  wt_id INT NOT NULL PRIMARY KEY,
  wt_name VARCHAR(50) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WebAdmin (
  wa_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  wa_account VARCHAR(15) NOT NULL,
  wa_password VARCHAR(255) NOT NULL DEFAULT '',
  wa_name VARCHAR(50) NOT NULL DEFAULT '',
  wr_id INT NOT NULL,
  wt_id INT NOT NULL,
  UNIQUE KEY ux_wa_account (wa_account),
  FOREIGN KEY (wr_id) REFERENCES WebAdminRole (wr_id),
  FOREIGN KEY (wt_id) REFERENCES WebAdminType (wt_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Device tree: item_type 1 device, 2 folder; parent_id -1 marks the root row.
CREATE TABLE DeviceMap (
  d_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  parent_id INT NOT NULL DEFAULT -1,
  display_name VARCHAR(64) NOT NULL DEFAULT '',
  item_type INT NOT NULL DEFAULT 1,
  child_id INT NOT NULL DEFAULT -1,
  next_sib INT NOT NULL DEFAULT -1,
  prev_sib INT NOT NULL DEFAULT -1,
  KEY ix_parent (parent_id)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Device (
  d_id INT NOT NULL PRIMARY KEY,
  device_name VARCHAR(64) NOT NULL DEFAULT '',
  device_desc VARCHAR(255) NOT NULL DEFAULT '',
  device_hostname VARCHAR(128) NOT NULL DEFAULT '',
  wmi_user_name VARCHAR(128) NOT NULL DEFAULT '',
  wmi_user_pwd VARCHAR(255) NOT NULL DEFAULT '',
  wmi_authority VARCHAR(128) NOT NULL DEFAULT '',
  wmi_imper_level INT NOT NULL DEFAULT 3,
  wmi_auth_level INT NOT NULL DEFAULT 6,
  snmp_read_community VARCHAR(128) NOT NULL DEFAULT 'public',
  snmp_write_community VARCHAR(128) NOT NULL DEFAULT 'private',
  snmp_version INT NOT NULL DEFAULT 1,
  snmp_timeout INT NOT NULL DEFAULT 5000,
  snmp_retry INT NOT NULL DEFAULT 1,
  snmp_port INT NOT NULL DEFAULT 161,
  FOREIGN KEY (d_id) REFERENCES DeviceMap (d_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Sensor (
  s_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  d_id INT NOT NULL,
  ui_plugin_name VARCHAR(32) NOT NULL DEFAULT '',
  svc_plugin_name VARCHAR(32) NOT NULL DEFAULT '',
  sensor_name VARCHAR(64) NOT NULL DEFAULT '',
  sensor_desc VARCHAR(128) NOT NULL DEFAULT '',
  wmi_namespace VARCHAR(128) NOT NULL DEFAULT '',
  monitoring INT NOT NULL DEFAULT 1,
  msc_interval INT NOT NULL DEFAULT 300,
  msc_day_type INT NOT NULL DEFAULT 1,
  msc_dayofweek INT NOT NULL DEFAULT 127,
  msc_time_type INT NOT NULL DEFAULT 1,
  msc_time INT NOT NULL DEFAULT 16777215,
  ext_config TEXT NOT NULL,
  snmp_read_community VARCHAR(128) NOT NULL DEFAULT 'public',
  snmp_write_community VARCHAR(128) NOT NULL DEFAULT 'private',
  snmp_version INT NOT NULL DEFAULT 1,
  snmp_timeout INT NOT NULL DEFAULT 5000,
  snmp_retry INT NOT NULL DEFAULT 1,
  snmp_port INT NOT NULL DEFAULT 161,
  snmp_device_flag INT NOT NULL DEFAULT 1,
  KEY ix_d_id (d_id),
  FOREIGN KEY (d_id) REFERENCES Device (d_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Counter items of a sensor
CREATE TABLE WmiHighPerf (
  hp_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  perf_name VARCHAR(64) NOT NULL DEFAULT '',
  perf_var VARCHAR(100) NOT NULL DEFAULT '',
  perf_class VARCHAR(128) NOT NULL DEFAULT '',
  perf_key VARCHAR(64) NOT NULL DEFAULT '',
  perf_instance VARCHAR(255) NOT NULL DEFAULT '',
  perf_property VARCHAR(64) NOT NULL DEFAULT '',
  perf_unit VARCHAR(32) NOT NULL DEFAULT '',
  perf_scale DOUBLE NOT NULL DEFAULT 1,
  perf_value_type VARCHAR(20) NOT NULL DEFAULT '',
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WmiProperty (
  prop_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  prop_name VARCHAR(64) NOT NULL DEFAULT '',
  prop_var VARCHAR(100) NOT NULL DEFAULT '',
  prop_value_type INT NOT NULL DEFAULT 0,
  prop_unit VARCHAR(32) NOT NULL DEFAULT '',
  prop_scale DOUBLE NOT NULL DEFAULT 1,
  prop_path VARCHAR(255) NOT NULL DEFAULT '',
  wmi_property VARCHAR(64) NOT NULL DEFAULT '',
  wmi_namespace VARCHAR(128) NOT NULL DEFAULT '',
  wmi_instance VARCHAR(255) NOT NULL DEFAULT '',
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WmiEvent (
  evt_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  evt_name VARCHAR(64) NOT NULL DEFAULT '',
  evt_var VARCHAR(100) NOT NULL DEFAULT '',
  evt_logfile VARCHAR(64) NOT NULL DEFAULT '',
  evt_source VARCHAR(255) NOT NULL DEFAULT '',
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SnmpGet (
  sg_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  snmp_name VARCHAR(64) NOT NULL DEFAULT '',
  snmp_var VARCHAR(100) NOT NULL DEFAULT '',
  snmp_oid VARCHAR(255) NOT NULL DEFAULT '',
  snmp_oidtext VARCHAR(255) NOT NULL DEFAULT '',
  snmp_instance VARCHAR(255) NOT NULL DEFAULT '',
  snmp_value_type INT NOT NULL DEFAULT 1,
  snmp_cmp_method INT NOT NULL DEFAULT 0,
  snmp_unit VARCHAR(32) NOT NULL DEFAULT '',
  snmp_scale DOUBLE NOT NULL DEFAULT 1,
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE InternetProtocol (
  ip_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  ip_name VARCHAR(64) NOT NULL DEFAULT '',
  ip_var VARCHAR(100) NOT NULL DEFAULT '',
  ip_config TEXT NOT NULL,
  ip_unit VARCHAR(32) NOT NULL DEFAULT '',
  ip_scale DOUBLE NOT NULL DEFAULT 1,
  ip_instance VARCHAR(30) NOT NULL DEFAULT '',
  ip_host VARCHAR(128) NOT NULL DEFAULT '',
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SnmpTrapFilter (
  tf_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  tf_name VARCHAR(64) NOT NULL DEFAULT '',
  tf_notify_id VARCHAR(255) NOT NULL DEFAULT '',
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Values collected by the monitoring service
CREATE TABLE WmiHighPerfValue (
  hp_id INT NOT NULL,
  collect_time DATETIME NOT NULL,
  collect_value DOUBLE NOT NULL DEFAULT 0,
  KEY ix_id_time (hp_id, collect_time),
  FOREIGN KEY (hp_id) REFERENCES WmiHighPerf (hp_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WmiPropertyValue (
  prop_id INT NOT NULL,
  collect_time DATETIME NOT NULL,
  collect_value DOUBLE NOT NULL DEFAULT 0,
  KEY ix_id_time (prop_id, collect_time),
  FOREIGN KEY (prop_id) REFERENCES WmiProperty (prop_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SnmpGetValue (
  sg_id INT NOT NULL,
  collect_time DATETIME NOT NULL,
  collect_value DOUBLE NOT NULL DEFAULT 0,
  KEY ix_id_time (sg_id, collect_time),
  FOREIGN KEY (sg_id) REFERENCES SnmpGet (sg_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE InternetProtocolValue (
  ip_id INT NOT NULL,
  collect_time DATETIME NOT NULL,
  collect_value DOUBLE NOT NULL DEFAULT 0,
  KEY ix_id_time (ip_id, collect_time),
  FOREIGN KEY (ip_id) REFERENCES InternetProtocol (ip_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WmiEventValue (
  evtv_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  evt_id INT NOT NULL,
  event_datetime DATETIME NOT NULL,
  event_source VARCHAR(255) NOT NULL DEFAULT '',
  event_category VARCHAR(255) NOT NULL DEFAULT '',
  event_type INT NOT NULL DEFAULT 1,
  event_user VARCHAR(255) NOT NULL DEFAULT '',
  event_computer VARCHAR(255) NOT NULL DEFAULT '',
  event_desc TEXT NOT NULL,
  collect_time DATETIME NOT NULL,
  KEY ix_evt_time (evt_id, event_datetime),
  FOREIGN KEY (evt_id) REFERENCES WmiEvent (evt_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SnmpTrap (
  st_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  st_notify_time DATETIME NOT NULL,
  st_agent VARCHAR(128) NOT NULL DEFAULT '',
  st_community VARCHAR(128) NOT NULL DEFAULT '',
  st_enterprise VARCHAR(255) NOT NULL DEFAULT '',
  st_generic INT NOT NULL DEFAULT 0,
  st_specific INT NOT NULL DEFAULT 0,
  st_notify_id VARCHAR(255) NOT NULL DEFAULT '',
  st_desc TEXT NOT NULL,
  KEY ix_s_time (s_id, st_notify_time),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE SnmpTrapVar (
  stv_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  st_id INT NOT NULL,
  stv_oid VARCHAR(255) NOT NULL DEFAULT '',
  stv_type VARCHAR(32) NOT NULL DEFAULT '',
  stv_value TEXT NOT NULL,
  KEY ix_st (st_id),
  FOREIGN KEY (st_id) REFERENCES SnmpTrap (st_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Item catalog: cat_type < 100 a group, g*100+n an instance group of group g
CREATE TABLE ItemCatalog (
  cat_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  cat_type INT NOT NULL DEFAULT 0,
  cat_name VARCHAR(64) NOT NULL DEFAULT '',
  cat_data INT NOT NULL DEFAULT 0,
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE ItemCatWmiPerf (
  cat_id INT NOT NULL, hp_id INT NOT NULL, PRIMARY KEY (cat_id, hp_id),
  FOREIGN KEY (cat_id) REFERENCES ItemCatalog (cat_id) ON DELETE CASCADE,
  FOREIGN KEY (hp_id) REFERENCES WmiHighPerf (hp_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE ItemCatWmiProp (
  cat_id INT NOT NULL, prop_id INT NOT NULL, PRIMARY KEY (cat_id, prop_id),
  FOREIGN KEY (cat_id) REFERENCES ItemCatalog (cat_id) ON DELETE CASCADE,
  FOREIGN KEY (prop_id) REFERENCES WmiProperty (prop_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE ItemCatWmiEvent (
  cat_id INT NOT NULL, evt_id INT NOT NULL, PRIMARY KEY (cat_id, evt_id),
  FOREIGN KEY (cat_id) REFERENCES ItemCatalog (cat_id) ON DELETE CASCADE,
  FOREIGN KEY (evt_id) REFERENCES WmiEvent (evt_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE ItemCatSnmpGet (
  cat_id INT NOT NULL, sg_id INT NOT NULL, PRIMARY KEY (cat_id, sg_id),
  FOREIGN KEY (cat_id) REFERENCES ItemCatalog (cat_id) ON DELETE CASCADE,
  FOREIGN KEY (sg_id) REFERENCES SnmpGet (sg_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Rules and their actions
CREATE TABLE Rule (
  ar_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  rule_name VARCHAR(64) NOT NULL DEFAULT '',
  rule_type INT NOT NULL DEFAULT 1,
  rule_config TEXT NOT NULL,
  rule_script TEXT NOT NULL,
  rule_apply INT NOT NULL DEFAULT 1,
  counter_type VARCHAR(32) NULL,
  counter_id INT NULL,
  KEY ix_s_id (s_id),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE AlertTmplate (
  at_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  at_name VARCHAR(64) NOT NULL DEFAULT '',
  at_desc VARCHAR(255) NOT NULL DEFAULT '',
  at_script TEXT NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Alert (
  alert_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  alert_name VARCHAR(64) NOT NULL DEFAULT '',
  alert_desc VARCHAR(255) NOT NULL DEFAULT '',
  alert_param TEXT NOT NULL,
  at_id INT NOT NULL,
  FOREIGN KEY (at_id) REFERENCES AlertTmplate (at_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Action (
  action_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ar_id INT NOT NULL,
  action_order INT NOT NULL DEFAULT 1,
  action_name VARCHAR(64) NOT NULL DEFAULT '',
  action_desc VARCHAR(255) NOT NULL DEFAULT '',
  action_type INT NOT NULL DEFAULT 1,
  alert_id INT NOT NULL DEFAULT 0,
  action_params TEXT NOT NULL,
  action_script TEXT NOT NULL,
  action_flag INT NOT NULL DEFAULT 0,
  action_failseq INT NOT NULL DEFAULT 0,
  action_recentfail INT NOT NULL DEFAULT 0,
  action_recentresult INT NOT NULL DEFAULT 0,
  action_interval INT NOT NULL DEFAULT 0,
  action_firetime DATETIME NOT NULL DEFAULT '1900-01-01 00:00:00',
  KEY ix_ar (ar_id, action_order),
  FOREIGN KEY (ar_id) REFERENCES Rule (ar_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Action2 (
  action_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ar_id INT NOT NULL,
  action_order INT NOT NULL DEFAULT 1,
  action_name VARCHAR(64) NOT NULL DEFAULT '',
  action_desc VARCHAR(255) NOT NULL DEFAULT '',
  action_type INT NOT NULL DEFAULT 1,
  alert_id INT NOT NULL DEFAULT 0,
  action_params TEXT NOT NULL,
  action_script TEXT NOT NULL,
  KEY ix_ar (ar_id, action_order),
  FOREIGN KEY (ar_id) REFERENCES Rule (ar_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Problem (
  problem_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  s_id INT NOT NULL,
  d_id INT NOT NULL,
  ar_id INT NOT NULL DEFAULT 0,
  occur_time DATETIME NOT NULL,
  problem_var VARCHAR(100) NOT NULL DEFAULT '',
  problem_desc TEXT NOT NULL,
  reviewed INT NOT NULL DEFAULT 0,
  reviewer VARCHAR(50) NULL,
  review_comment TEXT NULL,
  review_time DATETIME NULL,
  KEY ix_s_time (s_id, occur_time),
  KEY ix_time (occur_time),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE ActionLog (
  al_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  action_id INT NOT NULL DEFAULT 0,
  ar_id INT NOT NULL DEFAULT 0,
  s_id INT NOT NULL,
  d_id INT NOT NULL,
  problem_id INT NULL,
  action_name VARCHAR(64) NOT NULL DEFAULT '',
  action_type INT NOT NULL DEFAULT 0,
  action_time DATETIME NOT NULL,
  action_status INT NOT NULL DEFAULT 1,
  action_result_msg TEXT NOT NULL,
  KEY ix_s_time (s_id, action_time),
  KEY ix_time (action_time),
  FOREIGN KEY (s_id) REFERENCES Sensor (s_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Counter graphs (lists of counters drawn together)
CREATE TABLE CounterGraph (
  gp_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  gp_name VARCHAR(64) NOT NULL DEFAULT '',
  gp_desc VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE CounterGraphPerf (
  cgp_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  gp_id INT NOT NULL, hp_id INT NOT NULL,
  gp_scale DOUBLE NOT NULL DEFAULT 1, gp_linecolor INT NOT NULL DEFAULT 0,
  FOREIGN KEY (gp_id) REFERENCES CounterGraph (gp_id) ON DELETE CASCADE,
  FOREIGN KEY (hp_id) REFERENCES WmiHighPerf (hp_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE CounterGraphProp (
  cgp_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  gp_id INT NOT NULL, prop_id INT NOT NULL,
  gp_scale DOUBLE NOT NULL DEFAULT 1, gp_linecolor INT NOT NULL DEFAULT 0,
  FOREIGN KEY (gp_id) REFERENCES CounterGraph (gp_id) ON DELETE CASCADE,
  FOREIGN KEY (prop_id) REFERENCES WmiProperty (prop_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE CounterGraphSnmp (
  cgs_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  gp_id INT NOT NULL, sg_id INT NOT NULL,
  gp_scale DOUBLE NOT NULL DEFAULT 1, gp_linecolor INT NOT NULL DEFAULT 0,
  FOREIGN KEY (gp_id) REFERENCES CounterGraph (gp_id) ON DELETE CASCADE,
  FOREIGN KEY (sg_id) REFERENCES SnmpGet (sg_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE CounterGraphInetp (
  cgi_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  gp_id INT NOT NULL, ip_id INT NOT NULL,
  gp_scale DOUBLE NOT NULL DEFAULT 1, gp_linecolor INT NOT NULL DEFAULT 0,
  FOREIGN KEY (gp_id) REFERENCES CounterGraph (gp_id) ON DELETE CASCADE,
  FOREIGN KEY (ip_id) REFERENCES InternetProtocol (ip_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE DeviceFlowMap (
  map_id CHAR(36) NOT NULL PRIMARY KEY,
  map_name VARCHAR(100) NOT NULL DEFAULT '',
  map_desc VARCHAR(255) NOT NULL DEFAULT '',
  map_data LONGTEXT NOT NULL,
  default_open INT NOT NULL DEFAULT 0,
  device_list TEXT NOT NULL,
  group_list TEXT NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- What each account may see (type 2 = restricted accounts)
CREATE TABLE WebAdminDevice (
  wa_id INT NOT NULL, d_id INT NOT NULL, PRIMARY KEY (wa_id, d_id),
  FOREIGN KEY (wa_id) REFERENCES WebAdmin (wa_id) ON DELETE CASCADE,
  FOREIGN KEY (d_id) REFERENCES Device (d_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WebAdminGraph (
  wa_id INT NOT NULL, gp_id INT NOT NULL, PRIMARY KEY (wa_id, gp_id),
  FOREIGN KEY (wa_id) REFERENCES WebAdmin (wa_id) ON DELETE CASCADE,
  FOREIGN KEY (gp_id) REFERENCES CounterGraph (gp_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE WebAdminMap (
  wa_id INT NOT NULL, map_id CHAR(36) NOT NULL, PRIMARY KEY (wa_id, map_id),
  FOREIGN KEY (wa_id) REFERENCES WebAdmin (wa_id) ON DELETE CASCADE,
  FOREIGN KEY (map_id) REFERENCES DeviceFlowMap (map_id) ON DELETE CASCADE
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE UnitChange (
  uc_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  unit_name VARCHAR(32) NOT NULL DEFAULT '',
  unit_name_change VARCHAR(32) NOT NULL DEFAULT '',
  unit_calc INT NOT NULL DEFAULT 3,
  unit_value DOUBLE NOT NULL DEFAULT 1
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE CheckUp (
  checkup_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  checkup_type INT NOT NULL DEFAULT 1,
  checkup_start DATETIME NOT NULL,
  checkup_end DATETIME NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE Report (
  rp_id CHAR(36) NOT NULL PRIMARY KEY,
  rp_name VARCHAR(50) NOT NULL DEFAULT '',
  rp_desc VARCHAR(100) NOT NULL DEFAULT '',
  rp_sensorname VARCHAR(64) NOT NULL DEFAULT '',
  rp_report VARCHAR(100) NOT NULL DEFAULT '',
  rp_url VARCHAR(1024) NOT NULL DEFAULT '',
  rp_value LONGTEXT NOT NULL,
  rp_type INT NOT NULL DEFAULT 1,
  rp_doc INT NOT NULL DEFAULT 1,
  rp_alertids VARCHAR(1024) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Column order wt_id, wt_value, wt_time: WebTempInsert inserts without a column list.
CREATE TABLE WebTemp (
  wt_id CHAR(36) NOT NULL PRIMARY KEY,
  wt_value LONGTEXT NOT NULL,
  wt_time DATETIME NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Notifications from the console to the monitoring service (StaNotifyInsert writes, SvcNotify* read)
CREATE TABLE SvcNotification (
  notify_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  notify_source VARCHAR(32) NOT NULL DEFAULT '',
  notify_code INT NOT NULL DEFAULT 0,
  notify_value VARCHAR(64) NOT NULL DEFAULT '',
  notify_time DATETIME NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
