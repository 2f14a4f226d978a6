/*
 * Drives the Approval Setup tab through a browser session and checks the tree and pane commands it
 * writes. Tests seed categories and roles with AddCategory and AddRole, then create, rename and
 * open items through context-menu items and OnSaveRecord. Where it matters, they also check the
 * stored records. The last test keeps its data in a file so that a second user opened on that file
 * sees what the first one saved.
 */
using System.IO;
using Welririx.Core;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// The Approval Setup tab, driven as the host drives it.
	/// </summary>
	public class SetupAppletTests : TestSession
	{
		[Fact]
		public void OpeningTheTabExpandsTheRootWhenRolesExist()
		{
			int finance = AddCategory("Finance", 1);
			AddRole("Approver", "Approves", finance);

			// With a category under the root, opening the tab expands the root node and lists the
			// category with its menu items.
			string output = Start(SETUP);

			Assert.Contains("ViewTabTitle \"Approval Setup\"", output);
			Assert.Contains("CmdTreeExpandNode trApprovalSetupTree Setup_0_0_0", output);
			Assert.Contains("CmdAddTreeNode trApprovalSetupTree Setup_0_0_0 Category_0_2_Setup:0 \"Finance\" + [Create Category, Rename Category, Create Role]", output);
		}

		[Fact]
		public void OpeningTheTabLeavesTheRootClosedWhenEmpty()
		{
			string output = Start(SETUP);

			Assert.DoesNotContain("CmdTreeExpandNode", output);
		}

		[Fact]
		public void ExpandingACategoryListsItsCategoriesAndRoles()
		{
			int finance = AddCategory("Finance", 1);
			AddCategory("Payables", finance);
			AddRole("Approver", "Approves", finance);
			Start(SETUP);

			// Set selects the category node, and OnExpandNode then writes nodes for its child
			// category and its role.
			Set(TREE, "Category_0_2_Setup:0");
			string output = Do("OnExpandNode");

			Assert.Contains("CmdAddTreeNode trApprovalSetupTree Category_0_2_Setup:0 Category_2_3_Setup:0|Category:0 \"Payables\"", output);
			Assert.Contains("CmdAddTreeNode trApprovalSetupTree Category_0_2_Setup:0 Role_2_1_Setup:0|Category:0 \"Approver\" [Open Role]", output);
		}

		[Fact]
		public void SelectingARoleShowsItsFieldsAndReadOnlyEmployeesAndACategoryTheBlankPane()
		{
			int finance = AddCategory("Finance", 1);
			AddRole("Approver", "Approves invoices", finance, "E200");
			Start(SETUP);

			// Selecting a role swaps in the role pane with the description disabled and the
			// employee grid read-only. Selecting a category swaps back to the blank pane, which
			// leaves no pane fields shown.
			Set(TREE, "Role_2_1_Setup:0|Category:0");
			Assert.Contains("SwapView uccTypes ManageApprovalRoleSwap.ascx", Do("OnSelectNode"));
			string shown = Shown();
			Assert.Contains("uccTypes_ebDescription = \"Approves invoices\" (disabled)", shown);
			Assert.Contains("uccTypes_gEmployees (read-only)", shown);
			Assert.Contains(": E200 | Okafor | Daniel |  | E100 | Finance | NONE", shown);

			Set(TREE, "Category_0_2_Setup:0");
			Assert.Contains("SwapView uccTypes SetupAdvancedApprovalRole_Blank.ascx", Do("OnSelectNode"));
			Assert.DoesNotContain("uccTypes_", Shown());
		}

		[Fact]
		public void CreatingCategoriesAtTheRootAndInsideACategory()
		{
			Start(SETUP);

			Menu("Setup_0_0_0", "Create Category");
			// Saving with an empty name only sets a validation message, and the same open form
			// saves once the name is filled.
			Assert.Contains("CmdSetValidationMsg ebCatName \"A value is required.\"", Do("OnSaveRecord"));
			Set("ebCatName", "Finance");
			Assert.Contains("CmdAddTreeNode trApprovalSetupTree Setup_0_0_0 Category_0_2_Setup:0 \"Finance\"", Do("OnSaveRecord"));

			// The name Finance is refused even inside another category. After the message, the
			// form stays open, saves with a new name, and adds the new category under its parent
			// and selects it.
			Menu("Category_0_2_Setup:0", "Create Category");
			Set("ebCatName", "Finance");
			Assert.Contains("CmdSetValidationMsg ebCatName \"A category with this name already exists.\"", Do("OnSaveRecord"));
			Set("ebCatName", "Payables");
			string output = Do("OnSaveRecord");

			Assert.Contains("CmdAddTreeNode trApprovalSetupTree Category_0_2_Setup:0 Category_2_3_Setup:0|Category:0 \"Payables\"", output);
			Assert.Contains("CmdTreeSelectNode trApprovalSetupTree Category_2_3_Setup:0|Category:0", output);
		}

		[Fact]
		public void RenamedCategoryShowsItsNewNameAfterTheRefresh()
		{
			AddCategory("Finance", 1);
			Start(SETUP);

			Menu("Category_0_2_Setup:0", "Rename Category");
			Assert.Contains("ebCatName = \"Finance\"", Shown());
			Set("ebCatName", "Accounting");
			// Saving the rename refreshes the tree by expanding the root again, which lists the
			// category under its new name.
			string output = Do("OnSaveRecord");

			Assert.Contains("CmdTreeExpandNode trApprovalSetupTree Setup_0_0_0", output);
			Assert.Contains("CmdAddTreeNode trApprovalSetupTree Setup_0_0_0 Category_0_2_Setup:0 \"Accounting\"", output);
		}

		[Fact]
		public void CreatingRolesAtTheRootAndInACategory()
		{
			AddCategory("Finance", 1);
			Start(SETUP);

			Assert.Contains("Role_0_1_Setup:0 \"Approver\" [Open Role]", CreateRole("Setup_0_0_0", "Approver", "Approves"));
			// The same role name is refused in another category as well. The form stays open with
			// its description, so only the name is changed before saving again.
			Assert.Contains("CmdSetValidationMsg ebRoleName \"An approval role with this name already exists.\"",
				CreateRole("Category_0_2_Setup:0", "Approver", "Approves"));
			Set("ebRoleName", "Payer");

			Assert.Contains("Role_2_2_Setup:0|Category:0 \"Payer\" [Open Role]", Do("OnSaveRecord"));
		}

		[Fact]
		public void OpenedRoleSavesAChangedDescription()
		{
			AddRole("Approver", "Approves", 1);
			Start(SETUP);

			Menu("Role_0_1_Setup:0", "Open Role");
			Assert.Contains("ebRoleName = \"Approver\" (disabled)", Shown());
			Set("ebDescription", "Approves all invoices");
			Assert.Contains("CloseModalView ManageApprovalRole.aspx", Do("OnSaveRecord"));

			// Relies on the only role added here having key 1, so the new description is read back
			// from the stored record.
			IApprovalRole role = ServerApplication.NewComponent<IApprovalRole>();
			role.ApprovalRoleKey = 1;
			role.Load();
			Assert.Equal("Approves all invoices", role.Description);
		}

		[Fact]
		public void TheTabStartedAgainOnItsDataFileShowsTheSameTree()
		{
			string file = Path.GetTempFileName();
			// GetTempFileName creates an empty file, and deleting it gives DataProvider.Open a
			// path with no file yet.
			File.Delete(file);
			try
			{
				ServerApplication.CurrentUser = new User(DataProvider.Open(file));
				Start(SETUP);
				CreateRole("Setup_0_0_0", "Approver", "Approves");

				// A second user opened on the same file must see the role the first user saved.
				ServerApplication.CurrentUser = new User(DataProvider.Open(file));
				Assert.Contains("CmdAddTreeNode trApprovalSetupTree Setup_0_0_0 Role_0_1_Setup:0 \"Approver\"", Start(SETUP));
			}
			finally
			{
				// Removes the file even when an assertion fails.
				File.Delete(file);
			}
		}
	}
}
