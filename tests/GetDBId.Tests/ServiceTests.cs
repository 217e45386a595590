/*
 * Integration tests that check Service1's Connect, DisConnect and GETDBID against the stub cabinet
 * server and the Rest_userCredential table. xUnit builds a new instance for each test, so the
 * constructor starts a fresh listener and empties the table before every test, and Dispose stops
 * the listener afterward.
 */
using CabinetStub;
using GetDBId;
using MySqlConnector;
using System;
using System.Configuration;
using Xunit;

namespace GetDBId.Tests
{
    // Runs against the MariaDB that .ci/run starts, with the cabinet server stand-in at cabinetConnectURL.
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// The stub accepts only these three values, so a test passes "wrong" wherever it wants a
        /// refusal.
        /// </summary>
        private readonly CabinetServer cabinet =
            new CabinetServer(ConfigurationManager.AppSettings["cabinetConnectURL"], "testcab", "testuser", "secret");
        private readonly Service1 service = new Service1();

        public ServiceTests()
        {
            cabinet.Start();
            // Emptying the table lets StoredUserDBId treat the first row as the only one.
            Sql("DELETE FROM Rest_userCredential");
        }

        public void Dispose()
        {
            cabinet.Stop();
        }

        private static object Sql(string sql, params object[] values)
        {
            using (var con = new MySqlConnection(ConfigurationManager.ConnectionStrings["DBConnection"].ConnectionString))
            using (var cmd = new MySqlCommand(sql, con))
            {
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                con.Open();
                return cmd.ExecuteScalar();
            }
        }

        private static void StoreRow(string password, string userDBId)
        {
            // No column list, so the four values must follow the table's column order: cabinet,
            // user, password, session id.
            Sql("INSERT INTO Rest_userCredential VALUES (@p0, @p1, @p2, @p3)", "testcab", "testuser", password, userDBId);
        }

        private static string StoredUserDBId()
        {
            return (string)Sql("SELECT userDBId FROM Rest_userCredential");
        }

        [Fact]
        public void GetDBIdReplacesTheStoredSessionWithANewOne()
        {
            string oldId = service.Connect("testcab", "testuser", "secret");
            // Stores an open session so that GETDBID has a session to replace.
            StoreRow("secret", oldId);

            string newId = service.GETDBID();

            Assert.NotEqual(oldId, newId);
            Assert.True(cabinet.IsOpen(newId));
            Assert.False(cabinet.IsOpen(oldId));
            Assert.Equal(newId, StoredUserDBId());
        }

        [Fact]
        public void ConnectOpensASessionOnlyForTheRightCredentials()
        {
            Assert.True(cabinet.IsOpen(service.Connect("testcab", "testuser", "secret")));
            // The stub answers a bad password with status 1 and no output, and Connect is expected
            // to turn that into "".
            Assert.Equal("", service.Connect("testcab", "testuser", "wrong"));
        }

        [Fact]
        public void DisConnectClosesTheSession()
        {
            string id = service.Connect("testcab", "testuser", "secret");
            service.DisConnect(id, "testcab");
            Assert.False(cabinet.IsOpen(id));
        }

        [Fact]
        public void GetDBIdReturnsEmptyAndKeepsTheSessionWhenRefusedOrWithoutARow()
        {
            // The table is still empty at this point, so GETDBID has no row to read.
            Assert.Equal("", service.GETDBID());

            string oldId = service.Connect("testcab", "testuser", "secret");
            // With a stored password of "wrong", the reconnect is refused, so both the row and the
            // old session must stay unchanged.
            StoreRow("wrong", oldId);
            Assert.Equal("", service.GETDBID());
            Assert.Equal(oldId, StoredUserDBId());
            Assert.True(cabinet.IsOpen(oldId));
        }

        [Fact]
        public void ConnectReturnsEmptyWhenNoCabinetServerAnswers()
        {
            // Closes the listener so that nothing answers at the configured URL.
            cabinet.Stop();
            Assert.Equal("", service.Connect("testcab", "testuser", "secret"));
        }
    }
}
