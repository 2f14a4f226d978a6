/*
 * Starts the approval-role lookup popup with or without a keyword and checks the tree commands it
 * writes as categories are expanded, searched and selected. It also checks what the popup returns
 * on select and on close. Every test works on the same small tree built in the constructor.
 */
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// The approval-role lookup popup, started as a caller starts it.
	/// </summary>
	public class LookupAppletTests : TestSession
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so this tree is rebuilt on each test's fresh
		/// data. Finance and Payables get keys 2 and 3, and the node IDs asserted below use those
		/// keys.
		/// </summary>
		public LookupAppletTests()
		{
			int finance = AddCategory("Finance", 1);
			AddCategory("Payables", finance);
			AddCategory("Legal", 1);
			AddRole("Approver", "Approves invoices", finance);
			AddRole("Payer", "Pays suppliers", 1);
		}

		[Fact]
		public void OpensWithTheKeywordAndTheTopLevelNodes()
		{
			string output = Start(LOOKUP, "Pay");

			Assert.Contains("OpenModalWindow AdvancedApprovalRoleLookup.aspx \"Approval Role Popup\"", output);
			Assert.Contains("CmdAddTreeNode trApprovalRoles Root 2 \"Finance\"", output);
			Assert.Contains("CmdAddTreeNode trApprovalRoles Root TYPE_Payer \"Payer - Pays suppliers\"", output);
			Assert.Contains("CmdNoMoreTreeNodes trApprovalRoles 4", output);
			Assert.Contains("ebSearchContent = \"Pay\"", Shown());
		}

		[Fact]
		public void OpensWithoutAKeyword()
		{
			Start(LOOKUP);

			Assert.Contains("ebSearchContent = \"\"", Shown());
		}

		[Fact]
		public void ExpandingACategoryListsItsCategoriesAndRoles()
		{
			Start(LOOKUP);
			Set("trApprovalRoles", "2");

			string output = Do("GetChildNodes");

			Assert.Contains("CmdAddTreeNode trApprovalRoles 2 3 \"Payables\"", output);
			Assert.Contains("CmdAddTreeNode trApprovalRoles 2 TYPE_Approver \"Approver - Approves invoices\"", output);
		}

		/// <summary>
		/// Each case gives the search field, a keyword, the node fragments that must appear
		/// (separated by '|') and one text that must not appear. Matches are listed under their
		/// parent categories: for example, "invoice" searched by description finds Approver under
		/// Finance and leaves Payables out.
		/// </summary>
		[Theory]
		[InlineData("Category", "pay", "Root 2 \"Finance\"|2 3 \"Payables\"", "TYPE_")]
		[InlineData("Description", "invoice", "Root 2 \"Finance\"|2 TYPE_Approver", "Payables")]
		[InlineData("All", "pay", "Root 2 \"Finance\"|2 3 \"Payables\"|Root TYPE_Payer", "Legal")]
		public void SearchShowsTheMatchesUnderTheirParentCategories(string searchBy, string keyword, string shown, string hidden)
		{
			Start(LOOKUP);
			Set("ebSearchContent", keyword);
			Set("ddbSearchBy", searchBy);

			string output = Do("OnSearch");

			foreach (string node in shown.Split('|'))
			{
				Assert.Contains("CmdAddTreeNode trApprovalRoles " + node, output);
			}
			Assert.DoesNotContain(hidden, output);
		}

		[Fact]
		public void SelectingARoleReturnsItsNameAndACategoryIsRefused()
		{
			AddRole("Payer_Backup", "Pays when the payer is away", 1);
			Start(LOOKUP);
			// Node 2 is the Finance category, so selecting it is refused because it is not a role.
			Set("trApprovalRoles", "2");
			Assert.Contains("CmdShowMessageBox Information \"The selection is not valid. Select an approval role from the tree.\"", Do("OnSelect"));

			Set("trApprovalRoles", "TYPE_Payer_Backup");
			Assert.Contains("Returned \"Payer_Backup\"", Do("OnSelect"));
			Assert.True(Session.Ended);
		}

		[Fact]
		public void ClosingReturnsNothing()
		{
			Start(LOOKUP);

			string output = Do("OnCloseChildWin");

			// Output lines are joined with "\n", so this checks that the close command is directly
			// followed by the empty return.
			Assert.Contains("CloseModalView AdvancedApprovalRoleLookup.aspx\nReturned nothing", output);
		}
	}
}
