// Stand-in for the Welririx framework (Welririx.Core.Business): business components stored as rows of the
// user's data provider, their collections and the applet's component list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Welririx.Core.Business
{
	/// <summary>
	/// What the applet's component list holds.
	/// </summary>
	public interface IComponent
	{
		object PrimaryKey { get; set; }
		Result LoadByKey();
	}

	/// <summary>
	/// One stored record.
	/// </summary>
	public interface IBusinessComponent : IComponent
	{
		bool ProcessCollectionsRecursively { get; set; }
		Result Load();
		Result Load<T>(Expression<Func<T, bool>> filter);
		Result Clear();
		Result Add();
		Result Update();
		Result Delete();
		Result BeginTransaction();
		Result CommitTransaction();
		Result RollBackTransaction();
	}

	/// <summary>
	/// A list of stored records.
	/// </summary>
	public interface IBusinessCollection : IComponent, IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Load<T>(Expression<Func<T, bool>> filter);
		Result Clear();
		void Add(IComponent item);
	}

	/// <summary>
	/// A component working on the data of a user (by default the application's signed-in user).
	/// </summary>
	public abstract class UserComponent
	{
		private User _user;

		public User User
		{
			get { return _user ?? ServerApplication.CurrentUser; }
			set { _user = value; }
		}

		protected DataProvider Provider
		{
			get { return User.GetProvider(); }
		}
	}

	/// <summary>
	/// A record of one table: each column is the property of its name (a property that is a component holds
	/// the referenced key); a collection property holds the child records that refer to this one.
	/// </summary>
	public abstract class BusinessComponent : UserComponent, IBusinessComponent
	{
		private readonly string _tableName;

		protected BusinessComponent(string tableName)
		{
			_tableName = tableName;
		}

		public bool ProcessCollectionsRecursively { get; set; }

		internal DataTable Table
		{
			get { return Provider.GetTable(_tableName); }
		}

		public object PrimaryKey
		{
			get { return GetColumn(Table.PrimaryKey[0].ColumnName); }
			set { SetColumn(Table.PrimaryKey[0].ColumnName, value); }
		}

		public Result Load()
		{
			return LoadByKey();
		}

		public Result LoadByKey()
		{
			DataRow row = Table.Rows.Find(PrimaryKey);
			if (row == null)
			{
				return Result.NoDataFound;
			}
			ReadRow(row);
			return Loaded();
		}

		/// <summary>
		/// Loads the first record that matches the filter.
		/// </summary>
		public Result Load<T>(Expression<Func<T, bool>> filter)
		{
			Func<T, bool> matches = filter.Compile();
			foreach (DataRow row in Table.Select())
			{
				ReadRow(row);
				if (matches((T)(object)this))
				{
					return Loaded();
				}
			}
			Clear();
			return Result.NoDataFound;
		}

		/// <summary>
		/// Back to the schema's column defaults.
		/// </summary>
		public Result Clear()
		{
			foreach (DataColumn column in Table.Columns)
			{
				SetColumn(column.ColumnName, column.AutoIncrement ? null : column.DefaultValue);
			}
			foreach (IBusinessCollection collection in Collections())
			{
				collection.Clear();
			}
			return Result.Success;
		}

		/// <summary>
		/// Stores a new record; a generated key is the next above the keys stored and the column's seed.
		/// </summary>
		public Result Add()
		{
			DataRow row = Table.NewRow();
			WriteRow(row);
			DataColumn key = Table.PrimaryKey[0];
			if (key.AutoIncrement)
			{
				long next = Table.Select().Select(r => Convert.ToInt64(r[key]) + 1).Concat(new[] { key.AutoIncrementSeed }).Max();
				row[key] = Convert.ChangeType(next, key.DataType);
			}
			Table.Rows.Add(row);
			ReadRow(row);
			return StoreCollections() + Provider.Save();
		}

		public Result Update()
		{
			return ChangeStoredRow(row =>
			{
				WriteRow(row);
				return StoreCollections();
			});
		}

		public Result Delete()
		{
			return ChangeStoredRow(row =>
			{
				row.Delete();
				return Result.Success;
			});
		}

		private Result ChangeStoredRow(Func<DataRow, Result> change)
		{
			DataRow row = Table.Rows.Find(PrimaryKey);
			if (row == null)
			{
				return new Result(this, 2018, ResultSeverity.Error, "The record was changed or removed.");
			}
			return change(row) + Provider.Save();
		}

		public Result BeginTransaction()
		{
			return Provider.BeginTransaction();
		}

		public Result CommitTransaction()
		{
			return Provider.CommitTransaction();
		}

		public Result RollBackTransaction()
		{
			return Provider.RollBackTransaction();
		}

		/// <summary>
		/// Rows whose text column contains the keyword, in a DataSet with the table's columns.
		/// </summary>
		protected Result Search(string column, string keyword, ref DataSet found)
		{
			DataTable matches = Table.Clone();
			foreach (DataRow row in Table.Select())
			{
				if (Converter.CastToString(row[column]).IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					matches.ImportRow(row);
				}
			}
			found = new DataSet();
			found.Tables.Add(matches);
			return matches.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		/// <summary>
		/// Runs OnLoaded after a record was read: the record was found, whatever its children.
		/// </summary>
		internal Result Loaded()
		{
			Result rslt = OnLoaded();
			return rslt.IsSuccess ? Result.Success : rslt;
		}

		/// <summary>
		/// Called after a record was read: loads the child collections.
		/// </summary>
		protected virtual Result OnLoaded()
		{
			Result rslt = Result.Success;
			foreach (IBusinessCollection collection in Collections())
			{
				rslt += ((IOwnedCollection)collection).LoadFor(this);
			}
			return rslt;
		}

		private object GetColumn(string column)
		{
			PropertyInfo property = GetType().GetProperty(column);
			object value = property == null ? null : property.GetValue(this);
			IComponent reference = value as IComponent;
			return reference != null ? reference.PrimaryKey : value;
		}

		protected virtual void SetColumn(string column, object value)
		{
			PropertyInfo property = GetType().GetProperty(column);
			if (property == null)
			{
				return;
			}
			IComponent reference = property.GetValue(this) as IComponent;
			if (reference != null)
			{
				reference.PrimaryKey = value;
			}
			else
			{
				property.SetValue(this, Converter.ToType(value, property.PropertyType));
			}
		}

		internal void ReadRow(DataRow row)
		{
			foreach (DataColumn column in Table.Columns)
			{
				SetColumn(column.ColumnName, row[column]);
			}
		}

		private void WriteRow(DataRow row)
		{
			foreach (DataColumn column in Table.Columns)
			{
				if (!column.AutoIncrement)
				{
					row[column] = GetColumn(column.ColumnName) ?? DBNull.Value;
				}
			}
		}

		private IEnumerable<IBusinessCollection> Collections()
		{
			return GetType().GetProperties()
				.Where(p => typeof(IBusinessCollection).IsAssignableFrom(p.PropertyType))
				.Select(p => (IBusinessCollection)p.GetValue(this));
		}

		/// <summary>
		/// With ProcessCollectionsRecursively, stores the child collections' new records under this record's key.
		/// </summary>
		private Result StoreCollections()
		{
			Result rslt = Result.Success;
			if (ProcessCollectionsRecursively)
			{
				foreach (IBusinessCollection collection in Collections())
				{
					foreach (BusinessComponent item in collection)
					{
						if (item.Table.Rows.Find(item.PrimaryKey) == null)
						{
							item.User = User;
							item.SetColumn(item.OwnerColumn(this), PrimaryKey);
							rslt += item.Add();
						}
					}
				}
			}
			return rslt;
		}

		/// <summary>
		/// The column that refers to the owner's record.
		/// </summary>
		internal string OwnerColumn(BusinessComponent owner)
		{
			return GetType().GetProperties().First(p => p.PropertyType.IsInstanceOfType(owner)).Name;
		}
	}

	internal interface IOwnedCollection
	{
		Result LoadFor(BusinessComponent owner);
	}

	/// <summary>
	/// The records of one component class: Load() keeps those whose columns equal the collection's own
	/// (filter) properties.
	/// </summary>
	public abstract class BusinessCollection<TItem> : UserComponent, IBusinessCollection, IOwnedCollection
		where TItem : BusinessComponent, new()
	{
		private readonly List<TItem> _items = new List<TItem>();

		public int Count
		{
			get { return _items.Count; }
		}

		object IComponent.PrimaryKey
		{
			get { throw new NotSupportedException("A collection has no primary key."); }
			set { throw new NotSupportedException("A collection has no primary key."); }
		}

		Result IComponent.LoadByKey()
		{
			throw new NotSupportedException("A collection has no primary key.");
		}

		public Result Load()
		{
			PropertyInfo[] filters = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			return LoadWhere((row, item) => filters.All(f => Equals(row[f.Name], f.GetValue(this))));
		}

		public Result Load<T>(Expression<Func<T, bool>> filter)
		{
			Func<T, bool> matches = filter.Compile();
			return LoadWhere((row, item) => matches((T)(object)item));
		}

		Result IOwnedCollection.LoadFor(BusinessComponent owner)
		{
			string column = new TItem().OwnerColumn(owner);
			return LoadWhere((row, item) => Equals(row[column], owner.PrimaryKey));
		}

		public Result Clear()
		{
			_items.Clear();
			return Result.Success;
		}

		public void Add(IComponent item)
		{
			_items.Add((TItem)item);
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		private Result LoadWhere(Func<DataRow, TItem, bool> matches)
		{
			Result rslt = Result.Success;
			_items.Clear();
			TItem item = new TItem { User = User };
			foreach (DataRow row in item.Table.Select())
			{
				item.ReadRow(row);
				if (matches(row, item))
				{
					rslt += item.Loaded();
					_items.Add(item);
					item = new TItem { User = User };
				}
			}
			return _items.Count == 0 ? Result.NoDataFound : rslt;
		}
	}

	/// <summary>
	/// The components of an applet under their aliases.
	/// </summary>
	public class CompList
	{
		private readonly Dictionary<string, IComponent> _components = new Dictionary<string, IComponent>();

		public void Add(IComponent component, string alias)
		{
			_components[alias] = component;
		}

		public IComponent GetByID(string alias)
		{
			IComponent component;
			return _components.TryGetValue(alias, out component) ? component : null;
		}
	}
}
