/*
 * Shows approval role categories and approval roles as a tree in a modal popup, lets the user
 * narrow it by keyword and returns the chosen role's name to the opener. InitView saves a keyword
 * in state and opens the page. InitialLoad then copies that keyword into the search box and fills
 * the first level under the root. GetChildNodes fills the children of whichever node the tree
 * reports as acted on, while OnSearch resets the tree and rebuilds only the branches leading to
 * matches. Every tree change is queued as a page command, and role node ids carry a "TYPE_" prefix
 * that sets them apart from numeric category ids.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    /// Advanced Approval Role Search WebPage Class
    /// </summary>
    public class ApprovalRoleSearch : Page
    {
        protected GroupBox GroupBox1;
        protected GroupBox GroupBox2;
        /// <summary>
        /// The applet below reads and drives trApprovalRoles, ddbSearchBy and ebSearchContent
        /// through these same id strings, so renaming one of these fields means changing those
        /// strings too.
        /// </summary>
        protected Welririx.UI.Web.Controls.Tree trApprovalRoles;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Button button4;
        protected Welririx.UI.Web.Controls.DropDownBox ddbSearchBy;
        protected Welririx.UI.Web.Controls.EditBox ebSearchContent;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
        protected Welririx.UI.Web.Controls.EditBox snafu;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// OnInitialization
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit so the header title and the Load handler
            // are set before the base page initialises.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Event Subscriptions
        /// </summary>
        private void InitializeComponent()
        {
            HeaderTitle = "Approval Role Popup";
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }

    /// <summary>
    /// Advanced Approval Role Lookup Applet
    /// </summary>
    public class AdvancedApprovalRoleLookupApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// Icon paths are relative and are appended to Page.ImagePath when tree nodes are created.
        /// </summary>
        const string CATEGORY_IMAGE_FILE = "Billing/Approval Role Setup/ApprovalRoleCategory.gif";
        const string APPROVAL_ROLE_IMAGE_FILE = "Billing/Approval Role Setup/ApprovalRole.gif";
        /// <summary>
        /// Id of the tree control that every Cmd* tree command in this applet targets.
        /// </summary>
        const string APPROVAL_ROLE_TREE = "trApprovalRoles";
        /// <summary>
        /// ROOT_ID is the tree-side id of the top node and ROOT_NODE_KEY is the category key it
        /// stands for. PopulateChildNodes, PopulateSelectedChildNodes and ExpandTree translate
        /// between the two, and SearchParentNodes stops climbing once a key is not above
        /// ROOT_NODE_KEY.
        /// </summary>
        const string ROOT_ID = "Root";
        const int ROOT_NODE_KEY = 1;

        // Enumerator to specify how the search will be conducted
        private enum SearchBy
        {
            /// <summary>
            /// OnSearch builds this value with Enum.Parse on the dropdown value. Enum.Parse accepts
            /// either the member name ("Category") or its number ("2"), and throws on any other
            /// text.
            /// </summary>
            All = 1,
            Category = 2,
            Description = 3,
        }

        /// <summary>
        /// Approval Role Lookup Error Codes
        /// </summary>
        public struct ApprovalRoleLookupErrors
        {
            /// <summary>
            /// Negative codes placed in the Result objects this applet builds when a list or a
            /// component it needs is not available.
            /// </summary>
            public const long NoNewMatchList = -3044000;
            public const long NoNewParentList = -3044001;
            public const long NoSearchParentList = -3044002;
            public const long BadApprovalRoleCategoryCollection = -3044003;
            public const long BadApprovalRoleCollection = -3044004;
        }


        /// <summary>
        /// Gets the page URL for the applet
        /// </summary>
        protected override string PageUrl
        {
            get { return PagePath + "/AdvancedApprovalRoleLookup.aspx"; }
        }

        /// <summary>
        /// Overriden to perform further customizations
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Keyword is the only state value this applet adds, so it is removed here along with
            // the base settings.
            ClearStateValue("Keyword");
        }

        /// <summary>
        /// Override InitView Method
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            Result result = Result.Success;
            // An empty keyword is stored so InitialLoad always finds a value to read back.
            SaveStateValue("Keyword", "");
            result = OpenModalWindow(PageUrl, 600, 536, "Approval Role Popup");
            return result;
        }

        /// <summary>
        /// Override InitView Method
        /// </summary>
        /// <returns></returns>
        public override Result InitView(object key)
        {
            Result result = Result.Success;
            // Needs a non-null key. The text only prefills the search box and does not run a
            // search.
            SaveStateValue("Keyword", key.ToString());
            result = OpenModalWindow(PageUrl, 600, 536, "Approval Role Popup");
            return result;
        }

        /// <summary>
        /// Overriden to Perform Actions Such As Populating the Advanced Approval Role Lookup Tree
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            // Tree work is skipped if the base load fails.
            result = base.InitialLoad();
            if (result.IsSuccess)
            {
                // The keyword is read once and then cleared, so a later load of the page does not
                // see it again.
                string strKeyword = GetStateValue("Keyword").ToString();
                ClearStateValue("Keyword");
                SetControlValue("ebSearchContent", strKeyword);
                // A root with neither subcategories nor roles is marked as having no more nodes.
                // The first level is then populated in either case.
                bool hasNodes = this.HasChildNodes(ROOT_NODE_KEY);
                if (!hasNodes)
                {
                    Page.AddCommand(new CmdNoMoreTreeNodes(APPROVAL_ROLE_TREE, ROOT_ID));
                }
                result += PopulateChildNodes(ROOT_ID);
            }
            return result;
        }

        /// <summary>
        /// Performs the search
        /// </summary>
        /// <returns></returns>
        public Result OnSearch()
        {
            Result result = Result.Success;
            // The root is reset before the keyword is checked, so an empty keyword leaves only the
            // reset queued and no nodes are added back.
            result = Page.AddCommand(new CmdResetNode(APPROVAL_ROLE_TREE, ROOT_ID));
            string strKeyword = "";
            if (GetControlValue("ebSearchContent") != null)
            {
                strKeyword = GetControlValue("ebSearchContent") as string;
            }
            if (strKeyword != "")
            {
                ArrayList objMatchList = new ArrayList();
                if (objMatchList != null)
                {
                    ArrayList objParentListArray = new ArrayList();
                    if (objParentListArray != null)
                    {
                        // Get Search Option
                        string strSearchBy = "All";
                        // With no dropdown value the search stays at All, covering both categories
                        // and descriptions.
                        if (GetControlValue("ddbSearchBy") != null)
                        {
                            strSearchBy = GetControlValue("ddbSearchBy").ToString();
                        }
                        SearchBy eSearchBy = (SearchBy)System.Enum.Parse(typeof(SearchBy), strSearchBy);
                        
                        // For All, categories are searched first and descriptions only if that
                        // step succeeded. Both steps write into the same two lists, so one
                        // category can occur in several parent chains; ExpandTree skips the
                        // repeats.
                        if (eSearchBy == SearchBy.All)
                        {
                            result = SearchByCategory(strKeyword, objMatchList, objParentListArray);
                            if (result.IsSuccess)
                            {
                                result = SearchByDescription(strKeyword, objMatchList, objParentListArray);
                            }
                        }
                        else if (eSearchBy == SearchBy.Category)
                        {
                            result = SearchByCategory(strKeyword, objMatchList, objParentListArray);
                        }
                        else if (eSearchBy == SearchBy.Description)
                        {
                            result = SearchByDescription(strKeyword, objMatchList, objParentListArray);
                        }
                        if (result.IsSuccess)
                        {
                            // Tree building starts only after every search step has succeeded.
                            // Otherwise the gathered matches and chains are dropped and the failed
                            // result is returned.
                            result = ExpandTree(objParentListArray, objMatchList);
                        }
                    }
                    else
                    {
                        result = new Result(ApprovalRoleLookupErrors.NoNewParentList, ResultSeverity.Error, LoadLocalString("NewParentFailedOnSearch"));
                    }
                }
                else
                {
                    result = new Result(ApprovalRoleLookupErrors.NoNewMatchList, ResultSeverity.Error, LoadLocalString("NewListFailedOnSearch"));
                }
            }
            return result;
        }

        /// <summary>
        /// Get Child Nodes
        /// </summary>
        /// <returns></returns>
        public Result GetChildNodes()
        {
            Result result = Result.Success;
            // The tree's posted state names the node the user acted on. With no state, nothing is
            // populated and Success is returned.
            TreeSelectionState objTreeSelect = GetControlValue(APPROVAL_ROLE_TREE) as TreeSelectionState;
            if (objTreeSelect != null)
            {
                string strNode = objTreeSelect.ActionNodeId;
                result = PopulateChildNodes(strNode);
            }
            return result;
        }

        /// <summary>
        /// Handles the select event for the approval role
        /// </summary>
        /// <returns></returns>
        public Result OnSelect()
        {
            Result result = Result.Success;
            TreeSelectionState objTreeSelect = GetControlValue(APPROVAL_ROLE_TREE) as TreeSelectionState;
            if (objTreeSelect != null)
            {
                string strNode = objTreeSelect.ActionNodeId;
                string strAppRoleName = string.Empty;

                if (strNode != "")
                {
                    // Make sure the user has selected an approval role and not an approval role category
                    if (strNode.Length < "TYPE_".Length || strNode.Substring(0, "TYPE_".Length) != "TYPE_")
                    {
                        result = OpenMessageBox("The selection is not valid. Select an approval role from the tree.");
                    }
                    else
                    {
                        // ParseNode strips the prefix, and CloseModalView passes the bare role
                        // name back to the opener.
                        result += ParseNode(strNode, out strAppRoleName);
                        if (result.IsSuccess)
                        {
                            result += CloseModalView(true, strAppRoleName);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Closes Child Window
        /// </summary>
        /// <returns></returns>
        public Result OnCloseChildWin()
        {
            Result result = Result.Success;
            // Closes the popup without passing a role name back.
            result = CloseModalView(true);
            return result;
        }

        /// <summary>
        /// Search By Category to Get Match and Parent Lists
        /// </summary>
        /// <param name="strKeyword"></param>
        /// <param name="oMatchList"></param>
        /// <param name="oParentListArray"></param>
        /// <returns></returns>
        private Result SearchByCategory(string strKeyword, ArrayList oMatchList, ArrayList oParentListArray)
        {
            Result result = Result.Success;
            // A fresh category component is created on each call. If it comes back null, the
            // search adds nothing and still returns Success.
            IApprovalRoleCategory approvalRoleCategory = (IApprovalRoleCategory)NewComponent("Welririx.Billing.ApprovalRoleCategory", CurrentUser);
            if (approvalRoleCategory != null)
            {
                DataSet dsApprovalRoleCategory = null;
                result = approvalRoleCategory.SearchByName(strKeyword, ref dsApprovalRoleCategory);
                // A failed search or an empty DataSet simply contributes no matches.
                if (result.IsSuccess && dsApprovalRoleCategory != null && dsApprovalRoleCategory.Tables.Count > 0)
                {
                    foreach (DataRow dr in dsApprovalRoleCategory.Tables[0].Rows)
                    {
                        int nCategoryNodeID = CurrentUser.GetProvider().GetInt(dr["CategoryKey"]);
                        // The matched category key is stored as a boxed int so later Contains
                        // checks against integer keys succeed. Its own key is not put on the
                        // chain, so the category shows under its parent but is not itself
                        // expanded.
                        oMatchList.Add(nCategoryNodeID);
                        int nParentCategoryKey = CurrentUser.UsersDefaultProvider.GetInt(dr["ParentCategory"]);
                        // The chain starts at the parent category. Results are combined with +=,
                        // and the loop goes on to the remaining rows even after a failure.
                        result += SearchParentNodes(nParentCategoryKey, oMatchList, oParentListArray);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Search by Description to Get Match and Parent Lists
        /// </summary>
        /// <param name="strKeyword"></param>
        /// <param name="oMatchList"></param>
        /// <param name="oParentListArray"></param>
        /// <returns></returns>
        private Result SearchByDescription(string strKeyword, ArrayList oMatchList, ArrayList oParentListArray)
        {
            Result result = Result.Success;
            IApprovalRole approvalRole = (IApprovalRole)NewComponent("Welririx.Billing.ApprovalRole", CurrentUser);
            if (approvalRole != null)
            {
                DataSet dsApprovalRole = null;
                result = approvalRole.SearchByDescription(strKeyword, ref dsApprovalRole);
                if (result.IsSuccess && dsApprovalRole != null && dsApprovalRole.Tables.Count > 0)
                {
                    foreach (DataRow dr in dsApprovalRole.Tables[0].Rows)
                    {
                        // Roles are recorded in their tree id form, "TYPE_" plus the name, which
                        // is how PopulateSelectedChildNodes recognises them.
                        oMatchList.Add("TYPE_" + dr["APPROVALROLENAME"].ToString());
                        int nCategoryNodeID = CurrentUser.GetProvider().GetInt(dr["CATEGORY"]);
                        // Here the chain starts at the role's own category, so that category is
                        // expanded and the role is shown beneath it.
                        result += SearchParentNodes(nCategoryNodeID, oMatchList, oParentListArray);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Private function to search the parent nodes of an item
        /// </summary>
        /// <param name="nCategoryNodeID"></param>
        /// <param name="oMatchList"></param>
        /// <param name="oParentListArray"></param>
        /// <returns></returns>
        private Result SearchParentNodes(int nCategoryNodeID, ArrayList oMatchList, ArrayList oParentListArray)
        {
            Result result = Result.Success;
            // Keys are pushed from the starting category upward, so the topmost ancestor ends on
            // top and ExpandTree pops it first. Example: a role in category 7, whose parent is 4,
            // whose parent is 1, gives pushes 7, 4, 1 and pops 1, 4, 7.
            Stack objParentList = new Stack();
            if (objParentList != null)
            {
                objParentList.Push(nCategoryNodeID);
                // Every key on the chain also goes into the match list, without duplicates, so
                // PopulateSelectedChildNodes keeps the whole path to a match visible.
                if (!oMatchList.Contains(nCategoryNodeID))
                {
                    oMatchList.Add(nCategoryNodeID);
                }

                IApprovalRoleCategory approvalRoleCategory = (IApprovalRoleCategory)NewComponent("Welririx.Billing.ApprovalRoleCategory", CurrentUser);
                if (approvalRoleCategory != null)
                {
                    int nTempCategoryKey = nCategoryNodeID;
                    // Climbing stops once a key of ROOT_NODE_KEY or lower is reached. A start key
                    // of 1 or less pushes only itself.
                    while (nTempCategoryKey > ROOT_NODE_KEY)
                    {
                        // One component is reused for every level by setting its CategoryKey and
                        // reloading.
                        approvalRoleCategory.CategoryKey = nTempCategoryKey;
                        result = approvalRoleCategory.LoadByKey();
                        // A failed load or a missing category ends the climb. The partial stack is
                        // still stored, and the failed result is what the method returns.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            nTempCategoryKey = approvalRoleCategory.ParentCategory.CategoryKey;
                            objParentList.Push(nTempCategoryKey);
                            if (!oMatchList.Contains(nTempCategoryKey))
                            {
                                oMatchList.Add(nTempCategoryKey);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // One stack is appended per match, so the same ancestors can appear in many
                // stacks.
                oParentListArray.Add(objParentList);
            }
            else
            {
                result = new Result(ApprovalRoleLookupErrors.NoSearchParentList, ResultSeverity.Error, LoadLocalString("NewParentFailedSearchParentNodes"));
            }
            return result;
        }

        /// <summary>
        /// Private function to expand an entire tree based on parent lists collected after applying search criteria
        /// </summary>
        /// <param name="oParentListArray"> Array containing all the stacks of parental nodes</param>
        /// <param name="oMatchList">List of all nodes privy to achieve the expanded tree.  Only matched values pushed onto the stack.</param>
        /// <returns></returns>
        private Result ExpandTree(ArrayList oParentListArray, ArrayList oMatchList)
        {
            Result result = Result.Success;

            ArrayList oExpandedArray = new ArrayList();
            // The loop ends at the first failed node population, both through this condition and
            // through the break below.
            for (int i = 0; result.IsSuccess && i < oParentListArray.Count; i++)
            {
                Stack oParentList = (Stack)oParentListArray[i];
                object objValue = null;
                // Each chain is popped from the top down to its starting category. A parent is
                // therefore populated, creating its child nodes, before any of those children is
                // expanded.
                while (oParentList.Count > 0 && (objValue = oParentList.Pop()) != null)
                {
                    int nKey = Converter.CastToInt(objValue);
                    // oExpandedArray stops a category shared by several chains from being
                    // populated twice, which would add its matching children again.
                    if (!oExpandedArray.Contains(nKey))
                    {
                        string strNodeKey;
						// Key 1 maps back to the root's tree id "Root". Any other key uses its
						// number as the node id, matching how category nodes are named when added.
						if (nKey == ROOT_NODE_KEY)
						{
							strNodeKey = ROOT_ID;
						}
						else
						{
							strNodeKey = nKey.ToString();
						}
                        result = PopulateSelectedChildNodes(strNodeKey, oMatchList);
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                        oExpandedArray.Add(nKey);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reports whether a category has any subcategory or, failing that, any role. A failed or
        /// empty category load falls through to the role check, and any failure there counts as no
        /// children. Each call performs fresh loads, so it runs once for every category node added.
        /// </summary>
        private bool HasChildNodes(int nNodeKey)
        {
            bool hasChildNodes = false;

            IApprovalRoleCategoryCollection categoryColl = (IApprovalRoleCategoryCollection)NewComponent("Welririx.Billing.ApprovalRoleCategoryCollection", CurrentUser);

            if (categoryColl != null)
            {
                categoryColl.ParentCategory = nNodeKey;

                Result result = categoryColl.Load();
                if (result.IsSuccess && !result.IsNoDataFound)
                {
                    hasChildNodes = true;
                }
                else
                {
                    IApprovalRoleCollection roleColl = (IApprovalRoleCollection)NewComponent("Welririx.Billing.ApprovalRoleCollection", CurrentUser);
                    if (roleColl != null)
                    {
                        roleColl.Category = nNodeKey;
                        result = roleColl.Load();
                        // Count is checked as well as IsNoDataFound before the role list is
                        // treated as non-empty.
                        if (result.IsSuccess && !result.IsNoDataFound && roleColl.Count > 0)
                        {
                            hasChildNodes = true;
                        }
                    }
                }
            }

            return hasChildNodes;
        }

        /// <summary>
        /// Takes everything after the first underscore, so "TYPE_Senior_Mgr" yields "Senior_Mgr".
        /// An id with no underscore yields an empty name. The method always returns Success.
        /// </summary>
        private Result ParseNode(string node, out string approvalRoleName)
        {
            Result result = Result.Success;
            
            // initialize out parameters
            approvalRoleName = string.Empty;

            string[] nodeParts = node.Split(new char[] { '_' }, 2);
            if (nodeParts.Length == 2)
            {
                approvalRoleName = nodeParts[1];
            }

            return result;
        }


        /// <summary>
        /// The function to populate child nodes
        /// </summary>
        /// <param name="sNodeID"></param>
        /// <returns></returns>
        private Result PopulateChildNodes(string sNodeID)
        {
            Result result = Result.Success;
            int nNodeKey = 0;

            // "Root" maps to key 1. Any other id is converted to an int category key.
            if (sNodeID == ROOT_ID)
            {
                nNodeKey = ROOT_NODE_KEY;
            }
			else
            {
                nNodeKey = Converter.CastToInt(sNodeID);
            }

            // Clearing the node first means expanding it again replaces its children rather than
            // adding duplicates.
            Page.AddCommand(new CmdResetNode(APPROVAL_ROLE_TREE, sNodeID));

            IApprovalRoleCategoryCollection oChildList = (IApprovalRoleCategoryCollection)NewComponent("Welririx.Billing.ApprovalRoleCategoryCollection", CurrentUser);
            if (oChildList != null)
            {
                oChildList.ParentCategory = nNodeKey;
                // Child categories are selected by setting ParentCategory on the collection before
                // Load.
                result = oChildList.Load();
                if (result.IsSuccess)
                {
                    // Having no child categories is not an error, and the category's roles are
                    // still loaded below. A failed category load skips the roles and returns that
                    // failure.
                    if (!result.IsNoDataFound)
                    {
                        foreach (IApprovalRoleCategory oChild in oChildList)
                        {
                            int nKey = oChild.CategoryKey;
                            TreeNodeWeb nNewChild = new TreeNodeWeb(nKey.ToString(), oChild.CategoryName);
                            nNewChild.IconUrl = Page.ImagePath + CATEGORY_IMAGE_FILE;
                            nNewChild.IsSortedByText = true;
                            Page.AddCommand(new CmdAddTreeNode(APPROVAL_ROLE_TREE, sNodeID, nNewChild));

                            // Categories with no subcategories and no roles are marked as leaves
                            // at once, which costs extra loads for each child.
                            bool hasChildNodes = this.HasChildNodes(nKey);
                            if (!hasChildNodes)
                            {
                                Page.AddCommand(new CmdNoMoreTreeNodes(APPROVAL_ROLE_TREE, nKey.ToString()));
                            }
                        }
                    }

                    IApprovalRoleCollection oApprovalRoleList = (IApprovalRoleCollection)NewComponent("Welririx.Billing.ApprovalRoleCollection", CurrentUser);
                    if (oApprovalRoleList != null)
                    {
                        oApprovalRoleList.Category = nNodeKey;
                        // This result replaces the category load's result, so when both loads run
                        // the method reports the role load's outcome.
                        result = oApprovalRoleList.Load();
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            string strChildKey = String.Empty;
                            foreach (IApprovalRole oApprovalRole in oApprovalRoleList)
                            {
                                // Role ids get the "TYPE_" prefix that OnSelect and ParseNode rely
                                // on, and every role node is marked as a leaf. The display text is
                                // the name, a dash, then the description.
                                strChildKey = "TYPE_" + oApprovalRole.ApprovalRoleName;
                                TreeNodeWeb nNewChild = new TreeNodeWeb(strChildKey, oApprovalRole.ApprovalRoleName + " - " + oApprovalRole.Description);
                                nNewChild.IconUrl = Page.ImagePath + APPROVAL_ROLE_IMAGE_FILE;
                                nNewChild.IsSortedByText = true;
                                Page.AddCommand(new CmdAddTreeNode(APPROVAL_ROLE_TREE, sNodeID, nNewChild));
                                Page.AddCommand(new CmdNoMoreTreeNodes(APPROVAL_ROLE_TREE, strChildKey));
                            }
                        }
                    }
                    else
                    {
                        result = new Result(ApprovalRoleLookupErrors.BadApprovalRoleCollection, ResultSeverity.Error, LoadLocalString("NullApprovalRoleCollectionPopulateChildNodes"));
                    }
                }
            }
            else
            {
                result = new Result(ApprovalRoleLookupErrors.BadApprovalRoleCategoryCollection, ResultSeverity.Error, LoadLocalString("NullApprovalRoleCategoryCollectionPopulateChildNodes"));
            }
            return result;
        }

        /// <summary>
        /// The function to populate child nodes of a subset tree
        /// </summary>
        /// <param name="sNodeID"></param>
        /// <param name="oMatchList"></param>
        /// <returns></returns>
        private Result PopulateSelectedChildNodes(string sNodeID, ArrayList oMatchList)
        {
            Result result = Result.Success;

            try
            {
                int nNodeKey = 0;

                if (sNodeID == ROOT_ID)
                {
                    nNodeKey = ROOT_NODE_KEY;
                }
                else
                {
                    nNodeKey = Converter.CastToInt(sNodeID);
                }

                IApprovalRoleCategoryCollection oChildList = (IApprovalRoleCategoryCollection)NewComponent("Welririx.Billing.ApprovalRoleCategoryCollection", CurrentUser);
                if (oChildList != null)
                {
                    // Unlike PopulateChildNodes, children are chosen by a predicate on each
                    // category's ParentCategory.CategoryKey. No CmdResetNode is queued, because
                    // OnSearch already reset the root.
                    result = oChildList.Load<IApprovalRoleCategory>(li => li.ParentCategory.CategoryKey == nNodeKey);
                    if (result.IsSuccess)
                    {
                        if (!result.IsNoDataFound)
                        {
                            foreach (IApprovalRoleCategory oChild in oChildList)
                            {
                                int nKey = oChild.CategoryKey;
                                // Only categories that are matches themselves or lie on a match's
                                // parent chain are added.
                                if (oMatchList.Contains(nKey))
                                {
                                    string strTitle = oChild.CategoryName;
                                    TreeNodeWeb nNewChild = new TreeNodeWeb(nKey.ToString(), strTitle);
                                    nNewChild.IconUrl = Page.ImagePath + CATEGORY_IMAGE_FILE;
                                    nNewChild.IsSortedByText = true;
                                    Page.AddCommand(new CmdAddTreeNode(APPROVAL_ROLE_TREE, sNodeID, nNewChild));

                                    bool hasChildNodes = this.HasChildNodes(nKey);
                                    if (!hasChildNodes)
                                    {
                                        Page.AddCommand(new CmdNoMoreTreeNodes(APPROVAL_ROLE_TREE, nKey.ToString()));
                                    }
                                }
                            }
                        }

                        IApprovalRoleCollection oApprovalRoleList = (IApprovalRoleCollection)NewComponent("Welririx.Billing.ApprovalRoleCollection", CurrentUser);
                        if (oApprovalRoleList != null)
                        {
                            oApprovalRoleList.Category = nNodeKey;
                            result = oApprovalRoleList.Load();
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                string strChildKey = string.Empty;
                                foreach (IApprovalRole oApprovalRole in oApprovalRoleList)
                                {
                                    strChildKey = "TYPE_" + oApprovalRole.ApprovalRoleName;
                                    // Role ids are compared ignoring case, so a match recorded as
                                    // "TYPE_abc" still selects a role named "ABC".
                                    if (InsensitiveContains(oMatchList, strChildKey))
                                    {
                                        TreeNodeWeb nNewChild = new TreeNodeWeb(strChildKey, oApprovalRole.ApprovalRoleName + " - " + oApprovalRole.Description);
                                        nNewChild.IconUrl = Page.ImagePath + APPROVAL_ROLE_IMAGE_FILE;
                                        nNewChild.IsSortedByText = true;
                                        Page.AddCommand(new CmdAddTreeNode(APPROVAL_ROLE_TREE, sNodeID, nNewChild));
                                        Page.AddCommand(new CmdNoMoreTreeNodes(APPROVAL_ROLE_TREE, strChildKey));
                                    }
                                }
                            }
                        }
                        else
                        {
                            result = new Result(ApprovalRoleLookupErrors.BadApprovalRoleCollection, ResultSeverity.Error, LoadLocalString("NullApprovalRoleCollectionPopulateSelectedChildNodes"));
                        }
                    }
                }
                else
                {
                    result = new Result(ApprovalRoleLookupErrors.BadApprovalRoleCategoryCollection, ResultSeverity.Error, LoadLocalString("NullApprovalRoleCategoryCollectionPopulateSelectedChildNodes"));
                }
            }
            catch (Exception ex)
            {
                // The exception is shown in an error box, and the method returns the result as it
                // stood before the throw. ExpandTree then decides whether to continue based on
                // that value.
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Insensitive version of .NET ArrayList.Contains()
        /// </summary>
        /// <param name="objList">ArrayList object</param>
        /// <param name="objVal">Value Sought</param>
        /// <returns>true if item is in ArrayList; otherwise false</returns>
        private bool InsensitiveContains(ArrayList objList, object objVal)
        {
            // Both sides are upper-cased through ToString, so int and string items can be compared
            // alike. A null value or a null list item would throw here.
            string strVal = objVal.ToString().ToUpper();
            foreach (object item in objList)
            {
                if (strVal == item.ToString().ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles session expiration
        /// </summary>
        /// <returns>Result of session expiration handling</returns>
        private Result HandleSessionExpiration()
        {
            // Shows the expiry message and closes the view only if the message box opened
            // successfully.
            Result result = Result.Success;
            result = OpenMessageBox("Your session has expired.");
            if (result.IsSuccess)
            {
                result = CloseView();
            }
            return result;
        }
    }
}
