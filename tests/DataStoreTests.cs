extern alias web;
using System;
using Xunit;
using web::TORVINIA.WELTENO.DataStore;
using web::TORVINIA.WELTENO.Crypt;
using SqlConnection = web::System.Data.SqlClient.SqlConnection;

namespace Welteno.Tests
{
    /// <summary>The rules sign-in rests on, through Sosp against the real procedures.</summary>
    public class DataStoreTests
    {
        static SqlConnection Open()
        {
            SqlConnection conn = new SqlConnection(Site.ConnString);
            conn.Open();
            return conn;
        }

        [Fact]
        public void CheckLoginTellsRightWrongAndUnknown()
        {
            using (SqlConnection conn = Open())
            {
                int ret;
                Sosp.WebAdminCheckLogin(conn, "admin", CryptPassword.Encrypt("admin"), out ret);
                Assert.Equal(1, ret);
                Sosp.WebAdminCheckLogin(conn, "admin", CryptPassword.Encrypt("wrong"), out ret);
                Assert.Equal(2, ret);
                Sosp.WebAdminCheckLogin(conn, "nobody", CryptPassword.Encrypt("admin"), out ret);
                Assert.NotEqual(1, ret);
                Assert.NotEqual(2, ret);
            }
        }

        [Fact]
        public void InsertGivesItsIdBackAndCountIsAnInt()
        {
            using (SqlConnection conn = Open())
            {
                int before = Sosp.WebAdminSelectAllCount(conn);
                int waId;
                Sosp.WebAdminInsert(conn, "idtest", CryptPassword.Encrypt("pw"), "Id Test", 3, 1, out waId);
                try
                {
                    Assert.True(waId > 0);
                    Assert.Equal("idtest", (string)Sosp.WebAdminSelectById(conn, waId).Tables[0].Rows[0]["wa_account"]);
                    Assert.Equal(before + 1, Sosp.WebAdminSelectAllCount(conn));
                }
                finally
                {
                    Sosp.WebAdminDelete(conn, waId);
                }
            }
        }

        [Fact]
        public void GlobalConfigReadsBackWhatWasStored()
        {
            string value = "v" + DateTime.Now.Ticks;
            new Sosp.GlobalConfigData(new SqlConnection(Site.ConnString))["test_key"] = value;
            Assert.Equal(value, new Sosp.GlobalConfigData(new SqlConnection(Site.ConnString))["test_key"]);
            Assert.Equal("", new Sosp.GlobalConfigData(new SqlConnection(Site.ConnString))["no_such_key"]);
        }
    }
}
