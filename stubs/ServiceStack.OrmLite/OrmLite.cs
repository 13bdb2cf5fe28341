// Stand-in for ServiceStack.OrmLite (not served here): a table per class, a column per public property,
// and the few reads and writes the storage part calls, handed to SQLite through Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Data.Sqlite;
using ServiceStack.DataAnnotations;

namespace ServiceStack.OrmLite
{
    public interface IOrmLiteDialectProvider
    {
    }

    public class SqliteDialect : IOrmLiteDialectProvider
    {
        public static IOrmLiteDialectProvider Provider { get; } = new SqliteDialect();
    }

    public class OrmLiteConnectionFactory
    {
        private readonly string connectionString;

        public OrmLiteConnectionFactory(string path, IOrmLiteDialectProvider dialectProvider)
        {
            connectionString = new SqliteConnectionStringBuilder { DataSource = path, ForeignKeys = true }.ToString();
        }

        public IDbConnection Open()
        {
            var connection = new SqliteConnection(connectionString);
            connection.Open();
            return connection;
        }
    }

    public static class OrmLiteExtensions
    {
        private static readonly ConditionalWeakTable<IDbConnection, IDbTransaction> Transactions =
            new ConditionalWeakTable<IDbConnection, IDbTransaction>();

        public static IDbTransaction OpenTransaction(this IDbConnection db, IsolationLevel isolationLevel)
        {
            var transaction = db.BeginTransaction(isolationLevel);
            Transactions.Remove(db);
            Transactions.Add(db, transaction);
            return transaction;
        }

        public static void CreateTableIfNotExists<T>(this IDbConnection db)
        {
            var columns = Properties<T>().Select(property =>
            {
                var column = $"\"{property.Name}\" {SqlType(property.PropertyType)}";
                if (property.GetCustomAttribute<PrimaryKeyAttribute>() != null)
                    column += property.GetCustomAttribute<AutoIncrementAttribute>() != null ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY";
                var foreignKey = property.GetCustomAttribute<ForeignKeyAttribute>();
                if (foreignKey != null)
                {
                    var key = foreignKey.Type.GetProperties().First(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);
                    column += $" REFERENCES \"{foreignKey.Type.Name}\"(\"{key.Name}\")";
                    if (foreignKey.OnDelete != null) column += " ON DELETE " + foreignKey.OnDelete;
                    if (foreignKey.OnUpdate != null) column += " ON UPDATE " + foreignKey.OnUpdate;
                }

                return column;
            });
            Execute(db, $"CREATE TABLE IF NOT EXISTS \"{typeof(T).Name}\" ({string.Join(", ", columns)})", new List<object>());
        }

        public static List<T> Select<T>(this IDbConnection db) where T : new()
        {
            return Query<T>(db, "", new List<object>());
        }

        public static List<T> Select<T>(this IDbConnection db, Expression<Func<T, bool>> predicate) where T : new()
        {
            var values = new List<object>();
            return Query<T>(db, Where(predicate.Body, values), values);
        }

        /// <summary>
        /// Null when no row matches.
        /// </summary>
        public static T Single<T>(this IDbConnection db, Expression<Func<T, bool>> predicate) where T : new()
        {
            var values = new List<object>();
            return Query<T>(db, Where(predicate.Body, values) + " LIMIT 1", values).FirstOrDefault();
        }

        public static int Delete<T>(this IDbConnection db, Expression<Func<T, bool>> predicate)
        {
            var values = new List<object>();
            return Execute(db, $"DELETE FROM \"{typeof(T).Name}\"{Where(predicate.Body, values)}", values);
        }

        /// <summary>
        /// Returns the new key; the auto-increment column is left to the database.
        /// </summary>
        public static long Insert<T>(this IDbConnection db, T row, bool selectIdentity = false)
        {
            var columns = Properties<T>().Where(p => p.GetCustomAttribute<AutoIncrementAttribute>() == null).ToList();
            var names = string.Join(", ", columns.Select(p => $"\"{p.Name}\""));
            var parameters = string.Join(", ", columns.Select((p, i) => "@p" + i));
            Execute(db, $"INSERT INTO \"{typeof(T).Name}\" ({names}) VALUES ({parameters})", columns.Select(p => p.GetValue(row)).ToList());
            if (!selectIdentity) return 0;

            using (var command = Command(db, "SELECT last_insert_rowid()", new List<object>()))
            {
                return (long)command.ExecuteScalar();
            }
        }

        public static void InsertAll<T>(this IDbConnection db, IEnumerable<T> rows)
        {
            foreach (var row in rows)
            {
                db.Insert(row);
            }
        }

        private static List<T> Query<T>(IDbConnection db, string where, List<object> values) where T : new()
        {
            var properties = Properties<T>();
            var result = new List<T>();
            using (var command = Command(db, $"SELECT * FROM \"{typeof(T).Name}\"{where}", values))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new T();
                    foreach (var property in properties)
                    {
                        var index = reader.GetOrdinal(property.Name);
                        if (reader.IsDBNull(index)) continue;
                        var type = property.PropertyType;
                        property.SetValue(row, type == typeof(DateTime)
                            ? new DateTime(reader.GetInt64(index))
                            : Convert.ChangeType(reader.GetValue(index), type));
                    }

                    result.Add(row);
                }
            }

            return result;
        }

        /// <summary>
        /// Turns `column == value` comparisons joined by `&&` into a WHERE clause, each value an SQL parameter.
        /// </summary>
        private static string Where(Expression body, List<object> values)
        {
            return " WHERE " + Condition(body, values);
        }

        private static string Condition(Expression expression, List<object> values)
        {
            var binary = (BinaryExpression)expression;
            if (binary.NodeType == ExpressionType.AndAlso)
                return Condition(binary.Left, values) + " AND " + Condition(binary.Right, values);
            if (binary.NodeType != ExpressionType.Equal)
                throw new NotSupportedException(expression.ToString());

            var column = ((MemberExpression)binary.Left).Member.Name;
            values.Add(Expression.Lambda<Func<object>>(Expression.Convert(binary.Right, typeof(object))).Compile()());
            return $"\"{column}\" = @p{values.Count - 1}";
        }

        private static int Execute(IDbConnection db, string sql, List<object> values)
        {
            using (var command = Command(db, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static IDbCommand Command(IDbConnection db, string sql, List<object> values)
        {
            var command = db.CreateCommand();
            command.CommandText = sql;
            if (Transactions.TryGetValue(db, out var transaction) && transaction.Connection != null)
                command.Transaction = transaction;
            for (var i = 0; i < values.Count; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i] is DateTime date ? date.Ticks : values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }

            return command;
        }

        private static PropertyInfo[] Properties<T>()
        {
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        private static string SqlType(Type type)
        {
            if (type == typeof(string)) return "TEXT";
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal)) return "REAL";
            return "INTEGER";
        }
    }
}
