/*
 * Gives each test a signed-in user on in-memory data read from the seed files, plus a browser
 * session for driving an applet. Start, Set and Do each return the output written since the
 * previous call. Shown reads the current screen without consuming anything. The menu, form and
 * direct-insert helpers are built on these calls.
 */
using Welririx.Core;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// A user signed in on fresh in-memory data from the seed files, with a browser session.
	/// </summary>
	public abstract class TestSession
	{
		protected const string SETUP = "Welririx.Billing.AdvancedApprovalRoleSetupApplet";
		protected const string LOOKUP = "Welririx.Billing.AdvancedApprovalRoleLookupApplet";
		protected const string TREE = "trApprovalSetupTree";

		protected readonly WebSession Session = new WebSession();

		/// <summary>
		/// xUnit creates a new instance for each test, so every test starts on its own fresh copy
		/// of the seed data.
		/// </summary>
		protected TestSession()
		{
			ServerApplication.CurrentUser = new User(new DataProvider(DataProvider.ReadSeeds(), null));
		}

		protected string Start(string applet, string key = null)
		{
			Session.Start(applet, key);
			return Output();
		}

		protected string Set(string control, string value)
		{
			Session.Set(control, value);
			return Output();
		}

		protected string Do(string rule, string parameter = null)
		{
			Session.Do(rule, parameter);
			return Output();
		}

		protected string Shown()
		{
			return string.Join("\n", Session.Show());
		}

		/// <summary>
		/// On the setup tab: acts on the node with the context menu item.
		/// </summary>
		protected string Menu(string nodeId, string item)
		{
			Set(TREE, nodeId);
			return Do("OnContextMenuClick", item);
		}

		protected string CreateCategory(string nodeId, string name)
		{
			Menu(nodeId, "Create Category");
			Set("ebCatName", name);
			return Do("OnSaveRecord");
		}

		protected string CreateRole(string nodeId, string name, string description)
		{
			Menu(nodeId, "Create Role");
			Set("ebRoleName", name);
			Set("ebDescription", description);
			return Do("OnSaveRecord");
		}

		protected static int AddCategory(string name, int parent)
		{
			IApprovalRoleCategory category = ServerApplication.NewComponent<IApprovalRoleCategory>();
			category.Clear();
			category.CategoryName = name;
			// The tests pass 1 as the parent to place an item at the top level.
			category.ParentCategory.CategoryKey = parent;
			// A failed Add stops the test here instead of surfacing later as a confusing
			// assertion.
			Assert.True(category.Add().IsSuccess);
			return category.CategoryKey;
		}

		protected static int AddRole(string name, string description, int category, params string[] employeeIds)
		{
			IApprovalRole role = ServerApplication.NewComponent<IApprovalRole>();
			role.Clear();
			role.ApprovalRoleName = name;
			role.Description = description;
			role.Category.CategoryKey = category;
			// Each ID becomes a role employee attached to the role before the role is added.
			foreach (string employeeId in employeeIds)
			{
				IApprovalRoleEmployee employee = ServerApplication.NewComponent<IApprovalRoleEmployee>();
				employee.Employee.EmployeeID = employeeId;
				role.ApprovalRoleEmployees.Add(employee);
			}
			// Set before Add; the employee tests expect these attached employees to be stored
			// together with the role.
			role.ProcessCollectionsRecursively = true;
			Assert.True(role.Add().IsSuccess);
			return role.ApprovalRoleKey;
		}

		private string Output()
		{
			string text = string.Join("\n", Session.Output);
			// Cleared after reading so that output from setup steps never reaches a later
			// assertion.
			Session.Output.Clear();
			return text;
		}
	}
}
