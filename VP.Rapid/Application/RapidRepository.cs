/*
 * Turns LINQ predicates on an entity into SQL text, runs it through DataAccess, and uses Read to
 * map each returned row to an entity. Sql walks the expression tree recursively. And/or nodes
 * become parenthesized groups, comparisons become column, operator and value, and properties of
 * the parameter become columns from Columns. Any other node is evaluated in memory and written as
 * a literal by Literal. Retrieve appends the WHERE to Select, and for paging also an ORDER BY with
 * OFFSET and LIMIT; Count reuses Select's FROM part.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using VerticalPlatform.Core.Data;

namespace VP.Rapid.Application
{
    /// <summary>
    /// The Rapid services' queries on one table: a predicate on the entity (property comparisons joined by and / or, the
    /// compared values taken from the expression) becomes the SQL WHERE of the table's columns, an order by property its ORDER BY.
    /// </summary>
    public abstract class RapidRepository<T>
    {
        /// <summary>
        /// The table, with the columns to select.
        /// </summary>
        protected abstract string Select { get; }

        /// <summary>
        /// The column of each property that predicates may name.
        /// </summary>
        protected abstract IDictionary<string, string> Columns { get; }

        /// <summary>
        /// Maps one row of the query built from Select to an entity; DataAccess.Query calls it once
        /// per row.
        /// </summary>
        protected abstract T Read(IDataRecord record);

        public IEnumerable<T> Retrieve(Expression<Func<T, bool>> predicate)
        {
            return this.Query(this.Select + " WHERE " + this.Sql(predicate.Body));
        }

        public IEnumerable<T> Retrieve(Expression<Func<T, bool>> predicate, int startRowIndex, int maximumRows, Expression<Func<T, object>> orderByPredicate, bool isAscending)
        {
            // For startRowIndex 20 and maximumRows 10 the text ends with "OFFSET 20 LIMIT 10",
            // which gives the 21st to 30th rows in the order given.
            return this.Query(string.Format(
                CultureInfo.InvariantCulture,
                "{0} WHERE {1} ORDER BY {2} {3} OFFSET {4} LIMIT {5}",
                this.Select,
                this.Sql(predicate.Body),
                this.Sql(orderByPredicate.Body),
                isAscending ? "ASC" : "DESC",
                startRowIndex,
                maximumRows));
        }

        public int Count(Expression<Func<T, bool>> predicate)
        {
            // Select must contain " FROM " (matched case-sensitively); the columns before it are
            // replaced by count(*), so the count reads the same table as Retrieve.
            string from = this.Select.Substring(this.Select.IndexOf(" FROM ", StringComparison.Ordinal));
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*)" + from + " WHERE " + this.Sql(predicate.Body), null), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Both Retrieve overloads go through this method; Count does not.
        /// </summary>
        protected virtual IEnumerable<T> Query(string sql)
        {
            return DataAccess.Query(sql, null, this.Read);
        }

        private string Sql(Expression expression)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.AndAlso:
                case ExpressionType.OrElse:
                    BinaryExpression logical = (BinaryExpression)expression;
                    // Every group is parenthesized, so a || b && c keeps C#'s precedence in SQL.
                    return "(" + this.Sql(logical.Left) + (expression.NodeType == ExpressionType.AndAlso ? " AND " : " OR ") + this.Sql(logical.Right) + ")";
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                    BinaryExpression comparison = (BinaryExpression)expression;
                    string left = this.Sql(comparison.Left);
                    string right = this.Sql(comparison.Right);
                    if (right == "NULL" || left == "NULL")
                    {
                        // A comparison with a null value becomes IS NULL for == and IS NOT NULL
                        // for !=, since SQL's = NULL matches no row.
                        return (right == "NULL" ? left : right) + (expression.NodeType == ExpressionType.Equal ? " IS NULL" : " IS NOT NULL");
                    }

                    return left + Operators[expression.NodeType] + right;
                case ExpressionType.Convert:
                    // Unwraps casts, such as the boxing to object in an order-by lambda or the
                    // lift to a nullable type in a comparison.
                    return this.Sql(((UnaryExpression)expression).Operand);
                case ExpressionType.MemberAccess:
                    MemberExpression member = (MemberExpression)expression;
                    // Only properties read directly off the lambda's parameter are columns; a
                    // property without an entry in Columns fails the lookup.
                    if (member.Expression != null && member.Expression.NodeType == ExpressionType.Parameter)
                    {
                        return this.Columns[member.Member.Name];
                    }

                    break;
            }

            // Other nodes, such as constants and captured variables, are compiled and invoked for
            // their value; with a captured id of 5, x.TaskId == id gives the TaskId column, " = ",
            // then 5.
            return Literal(Expression.Lambda(expression).Compile().DynamicInvoke());
        }

        private static readonly Dictionary<ExpressionType, string> Operators = new Dictionary<ExpressionType, string>
        {
            { ExpressionType.Equal, " = " },
            { ExpressionType.NotEqual, " <> " },
            { ExpressionType.GreaterThan, " > " },
            { ExpressionType.GreaterThanOrEqual, " >= " },
            { ExpressionType.LessThan, " < " },
            { ExpressionType.LessThanOrEqual, " <= " }
        };

        private static string Literal(object value)
        {
            if (value == null)
            {
                return "NULL";
            }

            if (value is bool)
            {
                return (bool)value ? "TRUE" : "FALSE";
            }

            if (value is string)
            {
                // Doubles single quotes, so it's becomes 'it''s'.
                return "'" + ((string)value).Replace("'", "''") + "'";
            }

            if (value is DateTime)
            {
                return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            }

            // Enums are written as their int values; other values use the invariant culture, so
            // 1.5m stays 1.5.
            return Convert.ToString(value is Enum ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : value, CultureInfo.InvariantCulture);
        }
    }
}
