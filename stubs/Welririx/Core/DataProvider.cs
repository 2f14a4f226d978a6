// Stand-in for the Welririx framework: the signed-in user and the data provider, one DataSet kept in an XML file.
using System;
using System.Data;
using System.IO;

namespace Welririx.Core
{
	/// <summary>
	/// The user the applets and components work for.
	/// </summary>
	public class User
	{
		public User(DataProvider provider)
		{
			UsersDefaultProvider = provider;
		}

		public DataProvider UsersDefaultProvider { get; private set; }

		public DataProvider GetProvider()
		{
			return UsersDefaultProvider;
		}
	}

	/// <summary>
	/// Holds the tables in one DataSet, read from an XML file with its schema and
	/// written back after each committed change (no file: kept in memory).
	/// </summary>
	public class DataProvider
	{
		private readonly string _file;
		private int _transactions;

		public DataProvider(DataSet data, string file)
		{
			Data = data;
			_file = file;
		}

		public DataSet Data { get; private set; }

		/// <summary>
		/// Opens the data file, creating it from the seed files shipped in Data/ when missing.
		/// </summary>
		public static DataProvider Open(string file)
		{
			DataSet data = new DataSet();
			if (File.Exists(file))
			{
				data.ReadXml(file, XmlReadMode.ReadSchema);
				return new DataProvider(data, file);
			}
			DataProvider provider = new DataProvider(ReadSeeds(), file);
			provider.Save();
			return provider;
		}

		/// <summary>
		/// Merges every seed file shipped in the Data folder beside the assemblies.
		/// </summary>
		public static DataSet ReadSeeds()
		{
			DataSet data = new DataSet("Welririx");
			foreach (string seed in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), "*.xml"))
			{
				DataSet part = new DataSet();
				part.ReadXml(seed, XmlReadMode.ReadSchema);
				data.Merge(part, false, MissingSchemaAction.AddWithKey);
			}
			data.AcceptChanges();
			return data;
		}

		public DataTable GetTable(string name)
		{
			return Data.Tables[name];
		}

		public int GetInt(object value)
		{
			return Converter.CastToInt(value);
		}

		public Result BeginTransaction()
		{
			_transactions++;
			return Result.Success;
		}

		public Result CommitTransaction()
		{
			_transactions = Math.Max(0, _transactions - 1);
			return Save();
		}

		public Result RollBackTransaction()
		{
			_transactions = 0;
			Data.RejectChanges();
			return Result.Success;
		}

		/// <summary>
		/// Accepts and writes the changes, unless a transaction holds them.
		/// </summary>
		public Result Save()
		{
			if (_transactions == 0)
			{
				Data.AcceptChanges();
				if (_file != null)
				{
					Data.WriteXml(_file, XmlWriteMode.WriteSchema);
				}
			}
			return Result.Success;
		}
	}
}
