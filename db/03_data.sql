-- Reference data the console needs to run.
SET NAMES utf8mb4;

-- Roles (= WebUser.AdminInfo.AdminRole) and monitoring scopes (= MonitorType); order matters.
INSERT INTO WebAdminRole (wr_id, wr_name, wr_desc) VALUES
  (1, 'Admin', 'Full access'),
  (2, 'Manager', 'Manages devices, sensors and rules'),
  (3, 'Viewer', 'Views monitoring data');
INSERT INTO WebAdminType (wt_id, wt_name) VALUES (1, 'All'), (2, 'Own');

-- The system account. wa_password is filled in with the encrypted initial password.
INSERT INTO WebAdmin (wa_id, wa_account, wa_password, wa_name, wr_id, wt_id)
VALUES (1, 'admin', 'NeLAXmKLKB4=', 'Administrator', 1, 1);

-- Root of the device tree (folder, no parent).
INSERT INTO DeviceMap (d_id, parent_id, display_name, item_type, child_id, next_sib, prev_sib)
VALUES (1, -1, 'Root', 2, -1, -1, -1);

-- Alert templates (= Sosp.AlertTemplate).
INSERT INTO AlertTmplate (at_id, at_name, at_desc, at_script) VALUES
  (1, 'Email', 'E-mail alert', ''),
  (2, 'SMS', 'SMS alert', ''),
  (3, 'WinPopup', 'Windows pop-up alert', '');

-- Global settings read by the console (new sensors and devices take the sched_* / device_* values).
INSERT INTO GlobalConfig (gc_name, gc_value) VALUES
  ('sched_interval', '300'),
  ('sched_daytype', '1'),
  ('sched_dayofweek', '127'),
  ('sched_timetype', '1'),
  ('sched_time', '16777215'),
  ('device_timeout', '5000'),
  ('device_retrial', '1'),
  ('device_auth', '6'),
  ('device_imper', '3'),
  ('arch_interval', '30'),
  ('email_ip', ''),
  ('email_account', ''),
  ('email_passwd', ''),
  ('email_sendername', ''),
  ('email_senderaccount', ''),
  ('email_charset', 'utf-8'),
  ('email_subject', ''),
  ('sms_account', ''),
  ('sms_name', ''),
  ('sms_phone1', ''),
  ('sms_phone2', ''),
  ('sms_phone3', '');
