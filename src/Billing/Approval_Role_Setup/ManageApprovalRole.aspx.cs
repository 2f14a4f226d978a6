/*
 * Code-behind for a page that declares an edit box, two group areas and a navigation bar as
 * protected fields. Its only logic is attaching an empty Page_Load to the Load event during
 * initialization.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    /// Page  Class
    /// </summary>
    public class ManageApprovalRole : Page
    {
        /// <summary>
        /// ASP.NET binds these protected fields to the markup controls that have matching IDs.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebRoleKey;
        protected Welririx.UI.Web.Controls.GroupArea graApprovalRole;
        protected Welririx.UI.Web.Controls.NavigationBar nbApprovalRole;
        protected Welririx.UI.Web.Controls.GroupArea GroupArea1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// OnInitialization
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {

            // Subscribing here, before the Load phase, is what lets Page_Load be called at all.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
