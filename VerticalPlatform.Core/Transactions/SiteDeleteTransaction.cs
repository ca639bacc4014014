using System.Collections.Generic;
using System.Transactions;
using VerticalPlatform.Core.Data;

namespace VerticalPlatform.Core.Transactions
{
    /// <summary>
    /// Deletes a site completely, in one transaction: the site row and every row that refers to it, directly or through other
    /// rows, found by the foreign keys of the database.
    /// </summary>
    public class SiteDeleteTransaction
    {
        public int SiteId { get; set; }

        public void Execute()
        {
            using (TransactionScope scope = new TransactionScope())
            {
                Delete("site", "site_id = " + this.SiteId.ToString(System.Globalization.CultureInfo.InvariantCulture), new HashSet<string>());
                scope.Complete();
            }
        }

        /// <summary>
        /// Deletes the table's rows that the condition selects, after the rows of other tables that refer to them.
        /// </summary>
        private static void Delete(string table, string condition, HashSet<string> path)
        {
            path.Add(table);
            List<string[]> references = DataAccess.Query(
                "SELECT c.relname AS child, a.attname AS child_column, pa.attname AS parent_column FROM pg_constraint k " +
                "JOIN pg_class c ON c.oid = k.conrelid JOIN pg_attribute a ON a.attrelid = k.conrelid AND a.attnum = k.conkey[1] " +
                "JOIN pg_attribute pa ON pa.attrelid = k.confrelid AND pa.attnum = k.confkey[1] " +
                "WHERE k.contype = 'f' AND k.confrelid = @table::regclass ORDER BY c.relname",
                new { table },
                r => new[] { r.Get<string>("child"), r.Get<string>("child_column"), r.Get<string>("parent_column") });
            foreach (string[] reference in references)
            {
                if (!path.Contains(reference[0]))
                {
                    Delete(reference[0], reference[1] + " IN (SELECT " + reference[2] + " FROM " + table + " WHERE " + condition + ")", path);
                }
            }

            DataAccess.Execute("DELETE FROM " + table + " WHERE " + condition, null);
            path.Remove(table);
        }
    }
}
