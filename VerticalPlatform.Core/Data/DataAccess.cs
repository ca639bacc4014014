using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using Npgsql;

namespace VerticalPlatform.Core.Data
{
    /// <summary>
    /// Runs SQL on the platform's PostgreSQL database (connection string "VerticalPlatform"; it names the database "Initial Catalog",
    /// as Site Configuration reads it, which Npgsql calls "Database").
    /// The properties of <c>args</c> (an anonymous object), or its entries when it is a dictionary, are the @parameters of the
    /// SQL; a null value is sent as NULL.
    /// Database failures are thrown as <see cref="DataException"/>, a refused foreign or unique key as <see cref="ConstraintException"/>.
    /// </summary>
    public static class DataAccess
    {
        private const string ConnectionStringName = "VerticalPlatform";

        public static List<T> Query<T>(string sql, object args, Func<IDataRecord, T> read)
        {
            return Run(sql, args, command =>
            {
                List<T> items = new List<T>();
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        items.Add(read(reader));
                    }
                }

                return items;
            });
        }

        /// <summary>
        /// The first row read, or the default of T (null) when the query returns none.
        /// </summary>
        public static T QuerySingle<T>(string sql, object args, Func<IDataRecord, T> read)
        {
            List<T> items = Query(sql, args, read);
            return items.Count > 0 ? items[0] : default(T);
        }

        /// <summary>
        /// Runs a query of one page of a list, which selects count(*) OVER () AS total_count beside its columns: the rows read,
        /// and in totalCount the count of all the rows that the query matches (0 when the page is empty).
        /// </summary>
        public static List<T> QueryPage<T>(string sql, object args, Func<IDataRecord, T> read, out int totalCount)
        {
            int total = 0;
            List<T> items = Query(sql, args, r =>
            {
                total = (int)r.Get<long>("total_count");
                return read(r);
            });
            totalCount = total;
            return items;
        }

        public static int Execute(string sql, object args)
        {
            return Run(sql, args, command => command.ExecuteNonQuery());
        }

        public static object ExecuteScalar(string sql, object args)
        {
            return Run(sql, args, command => command.ExecuteScalar());
        }

        /// <summary>
        /// The column's value, or null (the default of T) for a database NULL.
        /// </summary>
        public static T Get<T>(this IDataRecord record, string column)
        {
            object value = record[column];
            if (value == DBNull.Value)
            {
                return default(T);
            }

            if (value is DateTime)
            {
                value = DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc);
            }

            return (T)value;
        }

        private static T Run<T>(string sql, object args, Func<NpgsqlCommand, T> work)
        {
            try
            {
                using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings[ConnectionStringName].ConnectionString.Replace("Initial Catalog=", "Database=")))
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                {
                    if (args is IDictionary<string, object>)
                    {
                        foreach (KeyValuePair<string, object> parameter in (IDictionary<string, object>)args)
                        {
                            command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                        }
                    }
                    else if (args != null)
                    {
                        foreach (PropertyInfo property in args.GetType().GetProperties())
                        {
                            command.Parameters.AddWithValue(property.Name, property.GetValue(args, null) ?? DBNull.Value);
                        }
                    }

                    connection.Open();
                    return work(command);
                }
            }
            catch (PostgresException ex) when (ex.SqlState == PostgresErrorCodes.ForeignKeyViolation || ex.SqlState == PostgresErrorCodes.UniqueViolation)
            {
                throw new ConstraintException(ex.Message, ex);
            }
            catch (NpgsqlException ex)
            {
                throw new DataException(ex.Message, ex);
            }
        }
    }
}
