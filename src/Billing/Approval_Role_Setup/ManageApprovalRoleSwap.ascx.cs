/*
 * Code-behind for a user control that declares no controls and has no logic. Initialization only
 * attaches the empty Page_Load to the Load event, which fires later in the control lifecycle.
 */
using System;

namespace Welririx.Billing
{
	/// <summary>
	///		Summary description for AdvancedApprovalRoleSetupManageApprovalRoleSwap.
	/// </summary>
    public class ManageApprovalRoleSwap : System.Web.UI.UserControl
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// OnInitialization
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {

            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
