/*
 * Saves options through the option pages as admin and checks the GlobalConfig, CheckUp and
 * UnitChange rows as well as what the pages show afterwards. Config and SetConfig read and write
 * one GlobalConfig value by name, while Fields and ClickRowImage come from AdminTests. Each test
 * first records what it touches: the option values to restore, or the highest id, so that every
 * row created during the test is deleted in finally.
 */
extern alias web;
using System;
using System.Text.RegularExpressions;
using Xunit;
using static Welteno.Tests.AdminTests;

namespace Welteno.Tests
{
    /// <summary>E-mail, SMS and archive options, maintenance windows and unit conversions, through the options pages.</summary>
    public class OptionsTests
    {
        static string Config(string name)
        {
            return (string)Site.Sql("SELECT gc_value FROM GlobalConfig WHERE gc_name = @p0", name);
        }

        static void SetConfig(string name, string value)
        {
            Site.Sql("UPDATE GlobalConfig SET gc_value = @p1 WHERE gc_name = @p0", name, value);
        }

        [Fact]
        public void MailSmsAndArchiveOptionsAreSavedAndShownAgain()
        {
            string[] keys = { "email_ip", "email_subject", "email_charset", "email_passwd", "sms_account", "sms_phone1", "arch_interval" };
            // Array.ConvertAll keeps the old values in key order, so the finally loop pairs each
            // key with its value by index.
            string[] old = Array.ConvertAll(keys, Config);
            try
            {
                Browser b = new Browser("admin");
                b.Get("Option/Options.aspx");
                // The charset list posts a numeric option value, so the one for gb2312 is found by
                // its data-v.
                string gb = Regex.Match(b.Html, "<option value=\"(\\d+)\" data-v=\"gb2312\"").Groups[1].Value;
                b.Post(Fields("PoEmail1$MailServer", "smtp.example.com", "PoEmail1$Subject", "Alert!", "PoEmail1$EncodingList", gb,
                    "PoEmail1$MailPassword", "mailpw", "PoEmail1$Apply", "Apply"));
                b.Post(Fields("PoSms1$SmsAccount", "smsacct", "PoSms1$SenderPhone1", "010", "PoSms1$Apply", "Apply"));
                b.Post(Fields("PoArchive1$ArchiveFor", "45", "PoArchive1$Apply", "Apply"));
                Assert.Equal("smtp.example.com", Config("email_ip"));
                Assert.Equal("gb2312", Config("email_charset"));
                // The password is stored encrypted and compared after decryption with the web
                // assembly's CryptPassword.
                Assert.Equal("mailpw", web::TORVINIA.WELTENO.Crypt.CryptPassword.Decrypt(Config("email_passwd")));
                Assert.Equal("smsacct", Config("sms_account"));
                // Saved again without retyping the password, which the form never shows, the stored one stays.
                b.Post(Fields("PoEmail1$MailServer", "smtp2.example.com", "PoEmail1$EncodingList", gb, "PoEmail1$MailPassword", "", "PoEmail1$Apply", "Apply"));
                Assert.Equal("smtp2.example.com", Config("email_ip"));
                Assert.Equal("mailpw", web::TORVINIA.WELTENO.Crypt.CryptPassword.Decrypt(Config("email_passwd")));

                // OptionsEn shows the mail and archive values, and Options shows the SMS values.
                b.Get("Option/OptionsEn.aspx");
                Assert.Contains("value=\"smtp2.example.com\"", b.Html);
                Assert.Contains("value=\"Alert!\"", b.Html);
                Assert.Matches("data-v=\"gb2312\" selected=\"selected\"", b.Html);
                Assert.Contains("value=\"45\"", b.Html);
                b.Get("Option/Options.aspx");
                Assert.Contains("value=\"smsacct\"", b.Html);
                Assert.Contains("value=\"010\"", b.Html);
            }
            finally
            {
                for (int i = 0; i < keys.Length; i++)
                    SetConfig(keys[i], old[i]);
            }
        }

        [Fact]
        public void MaintenanceWindowIsCreatedEditedAndDeleted()
        {
            // The highest checkup_id before the test marks where new rows start. The single row
            // above it is the created window, and finally deletes everything above it.
            int last = Convert.ToInt32(Site.Sql("SELECT COALESCE(MAX(checkup_id), 0) FROM CheckUp"));
            try
            {
                Browser b = new Browser("admin");
                b.Get("Admin/Option/PoSchForm.aspx?new=true");
                // Begin day 2 comes back as a Tuesday start at 22:30.
                b.Post(Fields("BeginComboBox", "2", "BeginTimePicker", "22:30", "EndComboBox", "3", "EndTimePicker", "04:15", "ApplyButton", "OK"));
                int id = Convert.ToInt32(Site.Sql("SELECT checkup_id FROM CheckUp WHERE checkup_id > @p0", last));
                DateTime start = (DateTime)Site.Sql("SELECT checkup_start FROM CheckUp WHERE checkup_id = @p0", id);
                Assert.Equal(DayOfWeek.Tuesday, start.DayOfWeek);
                Assert.Equal(new TimeSpan(22, 30, 0), start.TimeOfDay);

                b.Get("Option/Options.aspx");
                Assert.Contains("Tuesday 22:30:00", b.Html);

                b.Get("Admin/Option/PoSchForm.aspx?id=" + id);
                Assert.Matches("data-v=\"2\" selected=\"selected\">Tuesday", b.Html);
                // A postback of TypeComboBox alone switches the day list to days of the month, up
                // to Day 31.
                b.Post(Fields("TypeComboBox", "1"), "TypeComboBox");
                Assert.Contains(">Day 31<", b.Html);
                // Only the days are posted, so the begin time stays 22:30. Type value 1 is stored
                // as checkup_type 2, and begin value 4 shows as Day 05.
                b.Post(Fields("BeginComboBox", "4", "EndComboBox", "5", "ApplyButton", "OK"));
                Assert.Equal(2, Convert.ToInt32(Site.Sql("SELECT checkup_type FROM CheckUp WHERE checkup_id = @p0", id)));

                b.Get("Option/Options.aspx");
                Assert.Contains("Day 05 22:30:00", b.Html);
                // The row is found by its shown text, and the CheckUp row must be gone afterwards.
                ClickRowImage(b, "Day 05 22:30:00");
                Assert.Null(Site.Sql("SELECT checkup_id FROM CheckUp WHERE checkup_id = @p0", id));
            }
            finally
            {
                Site.Sql("DELETE FROM CheckUp WHERE checkup_id > @p0", last);
            }
        }

        [Fact]
        public void UnitConversionIsCreatedEditedAndDeleted()
        {
            int last = Convert.ToInt32(Site.Sql("SELECT COALESCE(MAX(uc_id), 0) FROM UnitChange"));
            try
            {
                Browser b = new Browser("admin");
                b.Get("Admin/Option/PoUnitForm.aspx?new=true");
                // Units, like charsets, are posted as numeric option values looked up by data-v.
                string kb = Regex.Match(b.Html, "<option value=\"(\\d+)\" data-v=\"KB\"").Groups[1].Value;
                string mb = Regex.Match(b.Html, "<option value=\"(\\d+)\" data-v=\"MB\"").Groups[1].Value;
                b.Post(Fields("UnitComboBox", kb, "ChangeUnitComboBox", mb, "CalcComboBox", "3", "ValueTextBox", "1024", "ApplyButton", "OK"));
                int id = Convert.ToInt32(Site.Sql("SELECT uc_id FROM UnitChange WHERE uc_id > @p0", last));
                // CalcComboBox value 3 is stored as unit_calc 4.
                Assert.Equal(4, Convert.ToInt32(Site.Sql("SELECT unit_calc FROM UnitChange WHERE uc_id = @p0", id)));

                b.Get("Admin/Option/PoUnitForm.aspx?id=" + id);
                Assert.Matches("data-v=\"MB\" selected=\"selected\"", b.Html);
                Assert.Contains("value=\"1024\"", b.Html);
                // Only the operation and the value are posted. unit_value becomes 1000, and the
                // options page then shows it as "* 1000".
                b.Post(Fields("CalcComboBox", "2", "ValueTextBox", "1000", "ApplyButton", "OK"));
                Assert.Equal(1000.0, Convert.ToDouble(Site.Sql("SELECT unit_value FROM UnitChange WHERE uc_id = @p0", id)));

                b.Get("Option/OptionsEn.aspx");
                Assert.Contains("* 1000", b.Html);
                ClickRowImage(b, "* 1000");
                Assert.Null(Site.Sql("SELECT uc_id FROM UnitChange WHERE uc_id = @p0", id));
            }
            finally
            {
                Site.Sql("DELETE FROM UnitChange WHERE uc_id > @p0", last);
            }
        }
    }
}
