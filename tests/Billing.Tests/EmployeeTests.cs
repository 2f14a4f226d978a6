/*
 * Drives the setup tab's role form through a browser session to add employees from a popup and
 * remove them from the role's employee grid. It then checks the grid text and what a fresh load
 * from the data returns. Where a saved role is needed, AddRole stores it directly first.
 */
using System.Linq;
using Welririx.Core;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// The employees of an approval role, added through the employee popup and removed from the role's grid.
	/// </summary>
	public class EmployeeTests : TestSession
	{
		[Fact]
		public void EmployeesChosenInThePopupAreAddedToTheRoleAndSaved()
		{
			Start(SETUP);
			Menu("Setup_0_0_0", "Create Role");
			Set("ebRoleName", "Approver");
			Set("ebDescription", "Approves");

			Assert.Contains("OpenModalWindow EmployeePopup.aspx", Do("AddEmployee"));
			Set("gEmployeeList", "select E200 E300");
			Assert.Contains("CloseModalView EmployeePopup.aspx", Do("OnSelect"));
			// Rows picked in the popup appear with row keys 1000 and 1001 and are marked ADD until
			// the role is saved.
			string shown = Shown();
			Assert.Contains("1000: E200 | Okafor | Daniel |  | E100 | Finance | ADD", shown);
			Assert.Contains("1001: E300 | Lindqvist | Maja | K | E100 | Billing | ADD", shown);
			Do("OnSaveRecord");

			// Opening the saved role again reloads its employees, which are now marked NONE.
			Menu("Role_0_1_Setup:0", "Open Role");
			shown = Shown();
			Assert.Contains("E200 | Okafor | Daniel |  | E100 | Finance | NONE", shown);
			Assert.Contains("E300 | Lindqvist | Maja | K | E100 | Billing | NONE", shown);
		}

		[Fact]
		public void RemovedEmployeeIsDeletedWhenTheRoleIsSaved()
		{
			AddRole("Approver", "Approves", 1, "E200", "E300");
			Start(SETUP);
			Menu("Role_0_1_Setup:0", "Open Role");

			// Row 1000 holds E200, the first employee given to AddRole.
			Set("gEmployees", "delete 1000");
			Do("DeleteEmployee");
			Assert.DoesNotContain("E200", Shown());
			Do("OnSaveRecord");

			// Loads every stored role employee, so finding only E300 shows the removal reached the
			// data and not just the grid.
			IApprovalRoleEmployeeCollection employees = ServerApplication.NewComponent<IApprovalRoleEmployeeCollection>();
			employees.Load();
			Assert.Equal(new[] { "E300" }, employees.Cast<IApprovalRoleEmployee>().Select(e => e.Employee.EmployeeID));
		}

		[Fact]
		public void EmployeeJustAddedIsRemovedAndOneWithNoSavedRoleIsRefused()
		{
			AddRole("Approver", "Approves", 1, "E200");
			Start(SETUP);
			Menu("Role_0_1_Setup:0", "Open Role");
			Do("AddEmployee");
			Set("gEmployeeList", "select E400");
			Do("OnSelect");

			// Row 1001 is E400, chosen in the popup but not yet saved, so it is dropped without
			// any message.
			Set("gEmployees", "delete 1001");
			Assert.DoesNotContain("CmdShowMessageBox", Do("DeleteEmployee"));
			Assert.DoesNotContain("E400", Shown());

			// Deletes the stored record behind row 1000 so that removing that row from the grid is
			// refused with an error and the row stays.
			IApprovalRoleEmployee saved = ServerApplication.NewComponent<IApprovalRoleEmployee>();
			saved.Load<IApprovalRoleEmployee>(e => e.Employee.EmployeeID == "E200");
			saved.Delete();
			Set("gEmployees", "delete 1000");

			Assert.Contains("CmdShowMessageBox Error \"The employee can't be removed: the employee has no saved approval role.\"", Do("DeleteEmployee"));
			Assert.Contains("E200", Shown());
		}
	}
}
