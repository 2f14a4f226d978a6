using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.Billing
{
	/// <summary>
	/// An employee of an approval role.
	/// </summary>
	public interface IApprovalRoleEmployee : IBusinessComponent
	{
		int ApprovalRoleEmployeeKey { get; set; }
		IEmployee Employee { get; }
		IApprovalRole ApprovalRole { get; }
	}

	public interface IApprovalRoleEmployeeCollection : IBusinessCollection
	{
	}

	/// <summary>
	/// Approval role employee, a row of the ApprovalRoleEmployee table; the employee is loaded with it.
	/// </summary>
	public class ApprovalRoleEmployee : BusinessComponent, IApprovalRoleEmployee
	{
		private IEmployee _employee;
		private IApprovalRole _approvalRole;

		public ApprovalRoleEmployee() : base("ApprovalRoleEmployee")
		{
		}

		public int ApprovalRoleEmployeeKey { get; set; }

		public IEmployee Employee
		{
			get { return _employee ?? (_employee = new Employee { User = User }); }
		}

		public IApprovalRole ApprovalRole
		{
			get { return _approvalRole ?? (_approvalRole = new ApprovalRole { User = User }); }
		}

		protected override Welririx.Core.Result OnLoaded()
		{
			return base.OnLoaded() + Employee.LoadByID();
		}
	}

	/// <summary>
	/// Approval role employees.
	/// </summary>
	public class ApprovalRoleEmployeeCollection : BusinessCollection<ApprovalRoleEmployee>, IApprovalRoleEmployeeCollection
	{
	}
}
