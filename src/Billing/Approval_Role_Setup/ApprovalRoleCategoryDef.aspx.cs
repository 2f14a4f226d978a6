/*
 * Code-behind for a page with a navigation bar, three buttons, an edit box and a group box. During
 * initialization it sets the header title and attaches a Load handler that does nothing.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Approval Role Category Web Page Class
	/// </summary>
	public class ApprovalRoleCategoryDef : Page
	{
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.EditBox ebCatName;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.Button button3;

        private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// This runs before base.OnInit, so the title and the Load subscription are set before
			// the base class's own initialization runs.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			HeaderTitle = "Approval Role Category";
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
