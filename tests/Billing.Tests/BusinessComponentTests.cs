/*
 * Tests call the approval-role components through ServerApplication.NewComponent, as the applets
 * call them. Most tests first add categories and roles with helpers of their TestSession base.
 * They then check key loads, collection filters, name uniqueness, text searches, stored employees,
 * a rolled-back add and the applet's counts.
 */
using System.Data;
using System.Linq;
using Welririx.Core;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// The approval-role components, called as the applets call them.
	/// </summary>
	public class BusinessComponentTests : TestSession
	{
		[Fact]
		public void AddedCategoryAndRoleLoadByKeyAndThroughTheirCollectionFilters()
		{
			// Payables sits under Finance, which sits under category key 1. The role goes under
			// Payables, so Finance holds no role of its own.
			int finance = AddCategory("Finance", 1);
			int payables = AddCategory("Payables", finance);
			int role = AddRole("Approver", "Approves invoices", payables);

			IApprovalRoleCategory category = ServerApplication.NewComponent<IApprovalRoleCategory>();
			category.CategoryKey = payables;
			Assert.False(category.LoadByKey().IsNoDataFound);
			Assert.Equal("Payables", category.CategoryName);
			Assert.Equal(finance, category.ParentCategory.CategoryKey);

			IApprovalRole approvalRole = ServerApplication.NewComponent<IApprovalRole>();
			// One past the added role's key: the test expects Load to report no data found before
			// it loads the real key.
			approvalRole.ApprovalRoleKey = role + 1;
			Assert.True(approvalRole.Load().IsNoDataFound);
			approvalRole.ApprovalRoleKey = role;
			Assert.False(approvalRole.Load().IsNoDataFound);
			Assert.Equal("Approves invoices", approvalRole.Description);

			IApprovalRoleCategoryCollection children = ServerApplication.NewComponent<IApprovalRoleCategoryCollection>();
			// The collection filters by parent key, so only Payables comes back for Finance.
			children.ParentCategory = finance;
			Assert.False(children.Load().IsNoDataFound);
			Assert.Equal(new[] { "Payables" }, children.Cast<IApprovalRoleCategory>().Select(c => c.CategoryName));

			IApprovalRoleCollection roles = ServerApplication.NewComponent<IApprovalRoleCollection>();
			roles.Category = finance;
			// Finance holds a category but no role directly, so this filter is expected to find
			// nothing.
			Assert.True(roles.Load().IsNoDataFound);
			roles.Category = payables;
			roles.Load();
			Assert.Equal(new[] { "Approver" }, roles.Cast<IApprovalRole>().Select(r => r.ApprovalRoleName));
		}

		[Fact]
		public void ClearedRoleIsAddedToTheRootCategory()
		{
			IApprovalRole role = ServerApplication.NewComponent<IApprovalRole>();
			// Clear is expected to put the category back to the root key 1, so the 5 set here must
			// not reach the stored row.
			role.Category.CategoryKey = 5;
			role.Clear();
			role.ApprovalRoleName = "Approver";
			role.Add();

			role.Load();
			Assert.Equal(1, role.Category.CategoryKey);
		}

		[Fact]
		public void CategoryNameIsUniqueForItsOwnNameOnly()
		{
			int finance = AddCategory("Finance", 1);
			AddCategory("Payables", 1);

			IApprovalRoleCategory category = ServerApplication.NewComponent<IApprovalRoleCategory>();
			category.CategoryKey = finance;
			category.LoadByKey();
			// The category's own stored name must not count against it; only another category's
			// name makes it not unique.
			Assert.True(category.IsCategoryNameUnique());
			category.CategoryName = "Payables";
			Assert.False(category.IsCategoryNameUnique());
		}

		[Fact]
		public void SearchesFindPartOfTheTextInTheColumnsTheLookupReads()
		{
			int finance = AddCategory("Finance", 1);
			AddCategory("Legal", 1);
			AddRole("Approver", "Approves supplier invoices", finance);
			AddRole("Payer", "Pays", finance);

			DataSet found = null;
			// "NAN" appears in "Finance" only in another case, so the single expected row shows
			// the search ignores case; "Legal" doesn't contain it.
			ServerApplication.NewComponent<IApprovalRoleCategory>().SearchByName("NAN", ref found);
			DataRow category = found.Tables[0].Rows.Cast<DataRow>().Single();
			Assert.Equal(finance, category["CategoryKey"]);
			Assert.Equal(1, category["ParentCategory"]);

			ServerApplication.NewComponent<IApprovalRole>().SearchByDescription("supplier", ref found);
			DataRow role = found.Tables[0].Rows.Cast<DataRow>().Single();
			// The role search returns its columns in upper case, unlike the category search above.
			Assert.Equal("Approver", role["APPROVALROLENAME"]);
			Assert.Equal(finance, role["CATEGORY"]);
		}

		[Fact]
		public void RoleAddedWithItsCollectionStoresItsEmployeesUnderItsNewKey()
		{
			// Another role with its own employee is added first, so the second role's employees
			// must be stored under that role's own new key.
			AddRole("Payer", "Pays", 1, "E100");
			int role = AddRole("Approver", "Approves", 1, "E200", "E300");

			IApprovalRole approvalRole = ServerApplication.NewComponent<IApprovalRole>();
			approvalRole.ApprovalRoleKey = role;
			approvalRole.Load();
			Assert.Equal(new[] { "Okafor", "Lindqvist" },
				approvalRole.ApprovalRoleEmployees.Cast<IApprovalRoleEmployee>().Select(e => e.Employee.Contact.Identity.LastName));
			// Every stored employee is expected to have a key above 1.
			Assert.All(approvalRole.ApprovalRoleEmployees.Cast<IApprovalRoleEmployee>(), e => Assert.True(e.ApprovalRoleEmployeeKey > 1));
		}

		[Fact]
		public void RolledBackTransactionLeavesNoRow()
		{
			IApprovalRole role = ServerApplication.NewComponent<IApprovalRole>();
			role.Clear();
			role.ApprovalRoleName = "Approver";
			role.BeginTransaction();
			role.Add();
			role.RollBackTransaction();

			IApprovalRoleCollection roles = ServerApplication.NewComponent<IApprovalRoleCollection>();
			// After the rollback, no role of that name may load.
			Assert.True(roles.Load<IApprovalRole>(r => r.ApprovalRoleName == "Approver").IsNoDataFound);
		}

		[Fact]
		public void GetCountNumberCountsChildCategoriesAndRoles()
		{
			int finance = AddCategory("Finance", 1);
			AddCategory("Payables", finance);
			AddCategory("Receivables", finance);
			AddRole("Approver", "Approves", finance);

			// The applet is made directly, with no session, and GetCountNumber takes
			// "Component.Property" and a value.
			AdvancedApprovalRoleSetupApplet applet = new AdvancedApprovalRoleSetupApplet();
			int categories, roles, all;
			Assert.True(applet.GetCountNumber("ApprovalRoleCategory.ParentCategory", finance.ToString(), out categories).IsSuccess);
			applet.GetCountNumber("ApprovalRole.Category", finance.ToString(), out roles);
			applet.GetCountNumber("ApprovalRole.ApprovalRoleKey", string.Empty, out all);
			// Two child categories and one role under Finance, and one row for the role key with
			// an empty value.
			Assert.Equal(new[] { 2, 1, 1 }, new[] { categories, roles, all });
		}
	}
}
