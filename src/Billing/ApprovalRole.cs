using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	/// <summary>
	/// An approval role: a name, a description, a category and its employees.
	/// </summary>
	public interface IApprovalRole : IBusinessComponent
	{
		int ApprovalRoleKey { get; set; }
		string ApprovalRoleName { get; set; }
		string Description { get; set; }
		IApprovalRoleCategory Category { get; }
		IApprovalRoleEmployeeCollection ApprovalRoleEmployees { get; }
		Welririx.Core.Result SearchByDescription(string keyword, ref DataSet found);
	}

	/// <summary>
	/// The approval roles of one category.
	/// </summary>
	public interface IApprovalRoleCollection : IBusinessCollection
	{
		int Category { get; set; }
	}

	/// <summary>
	/// Approval role, a row of the ApprovalRole table; its employees are loaded with it by BusinessComponent.OnLoaded.
	/// </summary>
	public class ApprovalRole : BusinessComponent, IApprovalRole
	{
		private IApprovalRoleCategory _category;

		public ApprovalRole() : base("ApprovalRole")
		{
		}

		public int ApprovalRoleKey { get; set; }
		public string ApprovalRoleName { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Created with the object and never replaced, so every caller works on the same employee
		/// list of this role.
		/// </summary>
		public IApprovalRoleEmployeeCollection ApprovalRoleEmployees { get; } = new ApprovalRoleEmployeeCollection();

		public IApprovalRoleCategory Category
		{
			// Created on first read with the User set at that moment; a User assigned later does
			// not reach a category already created.
			get { return _category ?? (_category = new ApprovalRoleCategory { User = User }); }
		}

		/// <summary>
		/// Finds the roles whose description contains the keyword.
		/// </summary>
		public Welririx.Core.Result SearchByDescription(string keyword, ref DataSet found)
		{
			// The column is named by text, so renaming the Description column or property must
			// keep this string in step.
			return Search("Description", keyword, ref found);
		}
	}

	/// <summary>
	/// Approval roles, filtered by Category.
	/// </summary>
	public class ApprovalRoleCollection : BusinessCollection<ApprovalRole>, IApprovalRoleCollection
	{
		public int Category { get; set; }
	}
}
