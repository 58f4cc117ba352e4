using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Datas.Sqlites.Orm
{
    /// <summary>
    /// The tables of one SQLite database in Application.persistentDataPath, a row an object of the table's class:
    /// columns are the class's public fields by name, less the [Column(Ignore = true)] ones.
    /// A missing database is built from the shipped SQL text next to this assembly (the db name, ".sql");
    /// a table whose GenerateInfo version is newer than the database gets its Upgrade columns and new rows
    /// from that text, and keeps the player's own columns.
    /// A table is read once and its objects kept: SelectAll gives the same objects until CloseConnection.
    /// </summary>
    public abstract class SqliteOrmModel
    {
        private SqliteConnection connection;
        private Dictionary<Type, List<object>> tables = new Dictionary<Type, List<object>>();

        protected SqliteOrmModel()
        {
            string path = Path.Combine(Application.persistentDataPath, this.GetDbName());
            List<GenerateInfo> generateInfos = this.NewGenerator().GetGenerateInfos();
            // The highest table version is the target. Max throws on an empty list, so the
            // Generator must list at least one table.
            int version = generateInfos.Max(info => info.version);
            if (!File.Exists(path))
            {
                // Build stamps the target version, so a new file is not upgraded. With versions 1
                // and 3, a new file gets user_version 3.
                this.Build(path, version);
            }

            this.connection = new SqliteConnection("Data Source=" + path);
            this.connection.Open();
            int dbVersion = Convert.ToInt32(Execute(this.connection, "PRAGMA user_version"));
            if (dbVersion < version)
            {
                // user_version is 0 in a file never stamped. With dbVersion 2 and tables at 1, 3
                // and 3, only the two tables at 3 are upgraded.
                this.Upgrade(path, generateInfos.Where(info => info.version > dbVersion), version);
            }
        }

        protected abstract string GetDbName();

        protected abstract Generator NewGenerator();

        public virtual void CloseConnection()
        {
            lock (this.tables)
            {
                this.connection.Close();
                this.tables.Clear();
            }
        }

        public List<T> SelectAll<T>()
        {
            // The list is new on each call but holds the cached objects. A change to a row is seen
            // by every caller at once, but it reaches the file only through Update.
            return this.Rows(typeof(T)).Cast<T>().ToList();
        }

        public IList SelectAll(Type type)
        {
            return new List<object>(this.Rows(type));
        }

        public void Update<T>(T item)
        {
            Type type = item.GetType();
            FieldInfo[] fields = Fields(type);
            // The table is named after the object's runtime type. First throws when no field has
            // IsPrimaryKey. Every column, the key included, is set from the object, and @key
            // doubles as the WHERE value.
            string key = fields.First(field => Column(field).IsPrimaryKey).Name;
            lock (this.tables)
            {
                using (SqliteCommand command = this.connection.CreateCommand())
                {
                    command.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2} = @{2}", type.Name,
                        string.Join(", ", fields.Select(field => field.Name + " = @" + field.Name).ToArray()), key);
                    foreach (FieldInfo field in fields)
                    {
                        command.Parameters.Add(new SqliteParameter("@" + field.Name, field.GetValue(item)));
                    }
                    command.ExecuteNonQuery();
                }
            }
        }

        private List<object> Rows(Type type)
        {
            lock (this.tables)
            {
                List<object> rows;
                if (!this.tables.TryGetValue(type, out rows))
                {
                    rows = new List<object>();
                    FieldInfo[] fields = Fields(type);
                    using (SqliteCommand command = this.connection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM " + type.Name + " ORDER BY rowid";
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                object row = Activator.CreateInstance(type);
                                foreach (FieldInfo field in fields)
                                {
                                    object value = reader[field.Name];
                                    // A NULL leaves the field as the parameterless constructor set
                                    // it. Other values are converted to the field's type, such as
                                    // SQLite's 64-bit integer into an int field.
                                    if (value != DBNull.Value)
                                    {
                                        field.SetValue(row, Convert.ChangeType(value, field.FieldType));
                                    }
                                }
                                rows.Add(row);
                            }
                        }
                    }
                    this.tables[type] = rows;
                }
                return rows;
            }
        }

        private void Build(string path, int version)
        {
            // The SQL text lies beside this assembly's file and is named after the db with .sql,
            // so game.db reads game.sql.
            string shipped = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SqliteOrmModel).Assembly.CodeBase).LocalPath),
                Path.ChangeExtension(this.GetDbName(), ".sql"));
            string building = path + ".building";
            // The build happens under another name and is moved into place only when complete. An
            // interrupted build leaves no file at path, and the next start builds again;
            // File.Delete clears what such a run left.
            File.Delete(building);
            using (SqliteConnection built = new SqliteConnection("Data Source=" + building))
            {
                built.Open();
                Execute(built, "BEGIN;\n" + File.ReadAllText(shipped) + "\nCOMMIT;\nPRAGMA user_version = " + version + ";");
            }
            File.Move(building, path);
        }

        private void Upgrade(string path, IEnumerable<GenerateInfo> generateInfos, int version)
        {
            string shipped = path + ".shipped";
            File.Delete(shipped);
            this.Build(shipped, version);
            // The shipped data is built fresh and attached as schema shipped. Doubling the quote
            // marks keeps the path a valid SQL string.
            Execute(this.connection, "ATTACH DATABASE '" + shipped.Replace("'", "''") + "' AS shipped");
            foreach (GenerateInfo info in generateInfos)
            {
                string table = info.type.Name;
                FieldInfo[] fields = Fields(info.type);
                string key = fields.First(field => Column(field).IsPrimaryKey).Name;
                // Adds shipped rows that are missing. Where the key is declared unique or primary,
                // a row whose key is already present is skipped, and existing rows keep their
                // values.
                Execute(this.connection, string.Format("INSERT OR IGNORE INTO main.{0} ({1}) SELECT {1} FROM shipped.{0}",
                    table, string.Join(", ", fields.Select(field => field.Name).ToArray())));
                // Gives one assignment per Upgrade column, such as Damage = (SELECT s.Damage FROM
                // shipped.Weapon s WHERE s.Id = main.Weapon.Id). The player's own columns are left
                // alone.
                string[] sets = fields.Where(field => Column(field).Upgrade)
                    .Select(field => string.Format("{0} = (SELECT s.{0} FROM shipped.{1} s WHERE s.{2} = main.{1}.{2})", field.Name, table, key))
                    .ToArray();
                if (sets.Length > 0)
                {
                    // Only rows whose key also exists in the shipped table are updated.
                    Execute(this.connection, string.Format("UPDATE main.{0} SET {1} WHERE {2} IN (SELECT {2} FROM shipped.{0})",
                        table, string.Join(", ", sets), key));
                }
            }
            Execute(this.connection, "DETACH DATABASE shipped");
            File.Delete(shipped);
            // The version is stamped last, so if a step above throws, the old version stays and
            // the next start upgrades again.
            Execute(this.connection, "PRAGMA user_version = " + version);
        }

        private static object Execute(SqliteConnection connection, string sql)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            // Only public instance fields are columns, properties not, even with a
            // ColumnAttribute.
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(field => !Column(field).Ignore).ToArray();
        }

        private static ColumnAttribute Column(FieldInfo field)
        {
            // A field without the attribute gets a default one with every flag false, which makes
            // it a plain player column.
            return ClassHelper.GetAttribute<ColumnAttribute>(field) ?? new ColumnAttribute();
        }
    }
}
