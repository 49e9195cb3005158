extern alias web;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Xunit;
using License = web::License;
using SensorXmlConfig = web::SensorXmlConfig;
using SnmpIOInProc = web::SnmpIOInProc;

namespace Welteno.Tests
{
    /// <summary>The rules the shared classes hold: licence keys, sensor configs and SNMP.</summary>
    public class SharedClassesTests
    {
        [Fact]
        public void LicenseRefusesKeysThatAreNotValid()
        {
            License license = new License();
            // Each of these four keys is reported not valid.
            Assert.False(license.GetLicenseInfo("RLV7I3N").Valid);
            Assert.False(license.GetLicenseInfo("RLV7I3NFK4D0BH1QAX6GZE").Valid);
            Assert.False(license.GetLicenseInfo("RLV7I3NFK4D0BH1QAX6GZ").Valid);
            Assert.False(license.GetLicenseInfo("AAAAAAAAAAAAAAAAAAAAA").Valid);
        }

        [Fact]
        public void LicenseSummaryCountsPermits()
        {
            License.LicenseSummary sum = new License.LicenseSummary();
            sum.AddPermitCount("Trial", 1);
            Assert.True(sum.IsTrial);
            // A Trial count on its own sets IsTrial, and Windows then reads 50.
            Assert.Equal(50, sum["Windows"]);

            sum.AddPermitCount("Windows", 5);
            sum.AddPermitCount("Linux", 2);
            sum.AddPermitCount("Windows", 3);
            sum.AddPermitCount("User", 4);
            // Windows reads 8, the sum of 5 and 3 rather than 58, so the 50 read under the trial
            // is not added to named counts. InetPro reads 10 although it was never added by name,
            // and Device, never added, reads 0.
            Assert.Equal(8, sum["Windows"]);
            Assert.Equal(10, sum["InetPro"]);
            Assert.Equal(4, sum["User"]);
            Assert.Equal(0, sum["Device"]);
        }

        [Fact]
        public void SensorXmlConfigFindsGroupsAndAttributes()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(System.IO.Path.Combine(Site.WebRoot, "SensorCfg/Windows/Windows.xml"));
            SensorXmlConfig config = new SensorXmlConfig(doc);
            XmlNode group = config.FindFirstChildNode("group", "name", "Logical Disk");
            Assert.Equal("DeviceID", config.GetAttrValue(group, "key"));
            // A missing attribute gives an empty string, and a missing group gives null.
            Assert.Equal("", config.GetAttrValue(group, "nothing"));
            Assert.Equal("folder.gif", config.GetAttrValue(config.FindFirstChildNode("group", "name", "Memory"), "webimg", "folder.gif"));
            Assert.Null(config.FindFirstChildNode("group", "name", "No Such Group"));
            Assert.Equal("item", config.FindFirstChildNode(group, "item").Name);
        }

        [Fact]
        public void SnmpWalkAnswersFromTheAgent()
        {
            SnmpIOInProc io = new SnmpIOInProc();
            io.Address = "127.0.0.1";
            io.ReadCommunity = "public";
            io.Retry = 0;
            io.Timeout = 2000;
            io.Version = 2;
            io.Port = 161;
            var objs = io.GetWalk("1.3.6.1.2.1.1");
            // 1.3.6.1.2.1.1 is the MIB-II system group and .6.0 is its sysLocation, which the
            // agent must hold as test rack.
            Assert.Contains(objs, o => o.OID == "1.3.6.1.2.1.1.6.0" && o.Value == "test rack");

            io.ReadCommunity = "wrong";
            // A wrong community makes the walk throw COMException.
            Assert.Throws<COMException>(() => io.GetWalk("1.3.6.1.2.1.1"));
        }
    }
}
