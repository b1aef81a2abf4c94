/*
 * Converts GUIDs into uppercase hex text, either bare or wrapped as a SQLite X'..' blob literal.
 */
using System;

namespace QualaNor.Core.Migrations.Sqlite
{
    class SqliteUtils
    {

        public static string GuidToHex(Guid guid)
        {
            // ToByteArray stores the first three GUID fields little-endian, so the hex differs
            // from the GUID's usual text.
            byte[] b = guid.ToByteArray();
            string t = BitConverter.ToString(b).Replace("-", string.Empty);
            return t;
        }

        public static string GuidToSqliteBlob(string guid)
        {
            byte[] b = Guid.Parse(guid).ToByteArray();
            return "X'" + BitConverter.ToString(b).Replace("-", "") + "'";
        }
    }
}
