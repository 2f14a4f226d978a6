// Stand-in for the Welririx framework (Welririx.Core.Data): schemas by common id and counting statements.
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator
	{
		EQUAL_TO
	}

	/// <summary>
	/// The tables a statement may use.
	/// </summary>
	public class CDBSchema
	{
		internal readonly List<DataTable> Tables = new List<DataTable>();
	}

	/// <summary>
	/// Puts the tables of a family, named by their common id, into a schema.
	/// </summary>
	public class SchemaLoader
	{
		private readonly DataProvider _provider;

		public SchemaLoader(DataProvider provider)
		{
			_provider = provider;
		}

		public Result GenerateSchemaByCommonID(string family, string table, ref CDBSchema schema)
		{
			schema = new CDBSchema();
			return AddToSchemaByCommonID(family, table, ref schema);
		}

		public Result AddToSchemaByCommonID(string family, string table, ref CDBSchema schema)
		{
			DataTable dataTable = _provider.GetTable(table);
			if (dataTable == null)
			{
				return new Result(this, 1, ResultSeverity.Error, "No table " + family + "." + table);
			}
			if (!schema.Tables.Contains(dataTable))
			{
				schema.Tables.Add(dataTable);
			}
			return Result.Success;
		}
	}

	/// <summary>
	/// A column of a table, and for a where clause the value it is compared with.
	/// </summary>
	public class IDOperativeByCommonID
	{
		public IDOperativeByCommonID(string family, string tableColumn)
			: this(family, tableColumn, ComparisonOperator.EQUAL_TO, null)
		{
		}

		public IDOperativeByCommonID(string family, string tableColumn, ComparisonOperator comparison, object value)
		{
			string[] parts = tableColumn.Split('.');
			Table = parts[0];
			Column = parts[1];
			Value = value;
		}

		public string Table { get; private set; }
		public string Column { get; private set; }
		public object Value { get; private set; }

		internal bool Matches(DataRow row)
		{
			return Converter.CastToString(row[Column]) == Converter.CastToString(Value);
		}
	}

	public class DBOperativeCollection : List<IDOperativeByCommonID>
	{
	}

	/// <summary>
	/// Runs statements against the tables of a schema.
	/// </summary>
	public class DataSource
	{
		private CDBSchema _schema;

		public Result Init(CDBSchema schema, DataProvider provider)
		{
			_schema = schema;
			return Result.Success;
		}

		/// <summary>
		/// Counts the rows of the selected table that meet every where-operative.
		/// </summary>
		public Result SelectCount(DBOperativeCollection select, DBOperativeCollection where, ref int count)
		{
			DataTable table = _schema.Tables.FirstOrDefault(t => t.TableName == select[0].Table);
			if (table == null)
			{
				return new Result(this, 1, ResultSeverity.Error, "No table " + select[0].Table + " in the schema");
			}
			count = table.Select().Count(row => where.All(operative => operative.Matches(row)));
			return Result.Success;
		}
	}
}
