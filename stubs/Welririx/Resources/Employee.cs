// Stand-in for the product's Employee module (Welririx.Resources): an employee read from the Employee table.
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IEmployee : IBusinessComponent
	{
		string EmployeeID { get; set; }
		Contact Contact { get; }
		IEmployee Supervisor { get; }
		Department Department { get; }
		Result LoadByID();
	}

	public class Contact
	{
		public Identity Identity { get; } = new Identity();
	}

	public class Identity
	{
		public string LastName { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
	}

	public class Department
	{
		public string Description { get; set; }
	}

	/// <summary>
	/// Columns EmployeeID, LastName, FirstName, MiddleName, Supervisor (an employee id) and Department (its description).
	/// </summary>
	public class Employee : BusinessComponent, IEmployee
	{
		private IEmployee _supervisor;

		public Employee()
			: base("Employee")
		{
		}

		public string EmployeeID { get; set; }
		public Contact Contact { get; } = new Contact();
		public Department Department { get; } = new Department();

		public IEmployee Supervisor
		{
			get { return _supervisor ?? (_supervisor = new Employee { User = User }); }
		}

		public Result LoadByID()
		{
			return LoadByKey();
		}

		protected override void SetColumn(string column, object value)
		{
			string text = Converter.CastToString(value);
			switch (column)
			{
				case "LastName": Contact.Identity.LastName = text; break;
				case "FirstName": Contact.Identity.FirstName = text; break;
				case "MiddleName": Contact.Identity.MiddleName = text; break;
				case "Department": Department.Description = text; break;
				default: base.SetColumn(column, value); break;
			}
		}
	}
}
