/*
 * Gives every test one AttributesManager, plus helpers that seed rows with plain SQL on the
 * RoadPay set, read one value back, and turn the manager's packed byte arrays into object arrays.
 */
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using Obvotra.DataAccess;
using Obvotra.RoadPay.Service.AttributesService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AttributesService.Tests
{
    // Shared by the tests: the service, the connection sets, rows made with plain SQL, unpacking.
    public class TestBase
    {
        protected const string Set = "RoadPay";
        protected const string Sys = "RoadPaySys";
        protected readonly AttributesManager manager = new AttributesManager();

        /// <summary>
        /// All statements run in order on one connection, so later inserts can rely on earlier
        /// ones.
        /// </summary>
        protected static void Exec(params string[] sqls)
        {
            using (DbAccess db = new DbAccess(Set))
                foreach (string sql in sqls)
                    db.ExecNonQuery(sql);
        }

        protected static string Scalar(string sql)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            using (DbAccess db = new DbAccess(Set))
                db.ExecQuery(sql, dt);
            // Null when the query returns no rows; otherwise the first column of the first row as
            // text.
            return dt.Rows.Count == 0 ? null : dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// Reverses the packing: gunzips the bytes, then binary-deserializes the result as an
        /// object array.
        /// </summary>
        protected static object[] Unpack(byte[] data)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                return (object[])new BinaryFormatter().Deserialize(zip);
        }
    }
}
