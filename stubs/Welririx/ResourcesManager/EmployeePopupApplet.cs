// Stand-in for the product's Employee module (Welririx.ResourcesManager): the child applet whose popup lists
// the employees and returns the grid state of the chosen rows to its caller.
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.ResourcesManager.Scheduling
{
	public class EmployeePopupApplet : ChildVisualApplet
	{
		private const string EMPLOYEE_GRID = "gEmployeeList";

		protected override string PageUrl
		{
			get { return PagePath + "/EmployeePopup.aspx"; }
		}

		public override Result InitView()
		{
			return OpenModalWindow(PageUrl, 600, 400, "Employees");
		}

		protected override Result InitialLoad()
		{
			return ((Grid)FindControl(EMPLOYEE_GRID)).AddData(CurrentUser.GetProvider().GetTable("Employee").Copy());
		}

		/// <summary>
		/// Returns the state of the selected rows.
		/// </summary>
		public Result OnSelect()
		{
			return CloseModalView(true, GetControlValue(EMPLOYEE_GRID));
		}

		/// <summary>
		/// Closes and returns nothing.
		/// </summary>
		public Result OnClose()
		{
			return CloseModalView(true);
		}
	}
}
