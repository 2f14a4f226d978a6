using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	/// <summary>
	/// A category of approval roles; categories nest under their parent category, the root being key 1.
	/// </summary>
	public interface IApprovalRoleCategory : IBusinessComponent
	{
		int CategoryKey { get; set; }
		string CategoryName { get; set; }
		IApprovalRoleCategory ParentCategory { get; }
		Welririx.Core.Result SearchByName(string keyword, ref DataSet found);
		bool IsCategoryNameUnique();
	}

	/// <summary>
	/// The categories under one parent category.
	/// </summary>
	public interface IApprovalRoleCategoryCollection : IBusinessCollection
	{
		int ParentCategory { get; set; }
	}

	/// <summary>
	/// Approval role category, a row of the ApprovalRoleCategory table.
	/// </summary>
	public class ApprovalRoleCategory : BusinessComponent, IApprovalRoleCategory
	{
		private IApprovalRoleCategory _parentCategory;

		public ApprovalRoleCategory() : base("ApprovalRoleCategory")
		{
		}

		public int CategoryKey { get; set; }
		public string CategoryName { get; set; }

		public IApprovalRoleCategory ParentCategory
		{
			get { return _parentCategory ?? (_parentCategory = new ApprovalRoleCategory { User = User }); }
		}

		/// <summary>
		/// Finds the categories whose name contains the keyword.
		/// </summary>
		public Welririx.Core.Result SearchByName(string keyword, ref DataSet found)
		{
			return Search("CategoryName", keyword, ref found);
		}

		/// <summary>
		/// True when no other category has this category's name.
		/// </summary>
		public bool IsCategoryNameUnique()
		{
			string name = CategoryName;
			int key = CategoryKey;
			IApprovalRoleCategoryCollection categories = ServerApplication.NewComponent<IApprovalRoleCategoryCollection>(User);
			categories.Load<IApprovalRoleCategory>(c => c.CategoryName == name && c.CategoryKey != key);
			return categories.Count == 0;
		}
	}

	/// <summary>
	/// Approval role categories, filtered by ParentCategory.
	/// </summary>
	public class ApprovalRoleCategoryCollection : BusinessCollection<ApprovalRoleCategory>, IApprovalRoleCategoryCollection
	{
		public int ParentCategory { get; set; }
	}
}
