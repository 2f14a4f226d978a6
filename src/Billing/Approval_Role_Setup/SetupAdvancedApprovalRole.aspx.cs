using System;

namespace Welririx.Billing
{	
	/// <summary>
	/// Summary description for SetupAdvancedApprovalRole.
	/// </summary>
	public class SetupAdvancedApprovalRole : Welririx.UI.Web.Controls.Page
	{
        protected Welririx.UI.Web.Controls.NavigationBar nbAdvancedApprovalRoleSetupManager;
        protected Welririx.UI.Web.Controls.Tree trApprovalSetupTree;
        protected Welririx.UI.Web.Controls.UserControlContainer uccTypes;
        protected Welririx.UI.Web.Controls.GroupBox gbtreelContainer;
        protected Welririx.UI.Web.Controls.GroupBox gbControlContainer;
        protected Welririx.UI.Web.Controls.Splitter Splitter1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
