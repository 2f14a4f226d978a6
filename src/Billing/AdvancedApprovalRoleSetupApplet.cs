using System; using System.Collections; using System.Data; using System.Linq; using System.Linq.Expressions; using Welririx.Core; using Welririx.Core.Business; using Welririx.Core.Data; using Welririx.Resources; using Welririx.UI.Web.Controls; using Welririx.UI.Web.Events; 
namespace Welririx.Billing {
/// <summary>
/// This class is the code behind class for the form AdvancedApprovalRoleSetupApplet
/// The AdvancedApprovalRoleSetupApplet view flow is outlined below.
///
/// The key elements defined in this applet for purposes of CBT are the following:
/// - trApprovalSetupTree
///
/// - OnContextMenuClick: Handles tree right click actions
/// </summary>
 public class AdvancedApprovalRoleSetupApplet : Welririx.UI.Web.VisualApplet {
#region result code
	public struct ResultCodesApplet
	{
		public const Int64 FAILOperation = 1;
		public const Int64 NORefresh = 2;
		public const Int64 NOParentId = 3;
		public const Int64 NOGridState = 4;
		public const Int64 NOComponent = 5;
		public const Int64 DUPLICATEApprovalRole = 6;
		public const Int64 DUPLICATECategory = 7;
	}
	#endregion
#region private constants
	private const string FAMILY_NAME = "Billing";
	private const string ADVANCED_APPROVAL_SETUP = "AdvancedApprovalRoleSetup";
	private const string APPROVAL_ROLE = "ApprovalRole";
	private const string APPROVAL_ROLES = "ApprovalRoleCollection";
	private const string APPROVAL_ROLE_EMPLOYEE = "ApprovalRoleEmployee";
	private const string APPROVAL_ROLE_EMPLOYEES = "ApprovalRoleEmployeeCollection";
	private const string APPROVAL_ROLE_CATEGORY = "ApprovalRoleCategory";
	private const string APPROVAL_ROLE_MONIKER = "Welririx.Billing.ApprovalRole";
	private const string APPROVAL_ROLES_MONIKER = "Welririx.Billing.ApprovalRoleCollection";
	private const string CATEGORY_IMAGE_FILE = "Billing/Approval Role Setup/ApprovalRoleCategory.gif";
	private const string APPROVAL_ROLE_IMAGE_FILE = "Billing/Approval Role Setup/ApprovalRole.gif";
	private const string APPROVAL_TREE_ID = "trApprovalSetupTree";
	/// <summary>
	/// Root tree id. ParseNode reads it as type Setup with ParentKey 0 and NodeKey 0.
	/// </summary>
	private const string ADVANCED_APPROVAL_SETUP_NODE_ID = "Setup_0_0_0";
	private const string CREATE_ROLE_CONTEXT_MENU = "Create Role";
	private const string OPEN_ROLE_CONTEXT_MENU = "Open Role";
	private const string CREATE_CATEGORY_CONTEXT_MENU = "Create Category";
	private const string RENAME_CATEGORY_CONTEXT_MENU = "Rename Category";
	/// <summary>
	/// Category key that means top level. Categories and roles with this parent hang directly under
	/// the Setup node.
	/// </summary>
	private const Int32 ROOT_NODE_KEY = 1;
	/// <summary>
	/// ADD_* codes share one value and OPEN_* codes share another, so one right covers both roles
	/// and categories.
	/// </summary>
	private const Int32 OPEN_APPROVALROLE_ACCESS_CODE = 47283;
	private const Int32 ADD_ROLE_ACCESS_CODE = 47282;
	private const Int32 OPEN_ROLE_ACCESS_CODE = 47283;
	private const Int32 ADD_CATEGORY_ACCESS_CODE = 47282;
	private const Int32 OPEN_CATEGORY_ACCESS_CODE = 47283;
	private const string ADVANCED_APPROVAL_PAGE = "SetupAdvancedApprovalRole.aspx";
	private const string BLANK_PAGE = "SetupAdvancedApprovalRole_Blank.ascx";
	private const string MANAGE_APPROVAL_ROLE_SWAP_PAGE = "ManageApprovalRoleSwap.ascx";
	private const string MANAGE_APPROVAL_ROLE_PAGE = "ManageApprovalRole.aspx";
	private const string CATEGORY_DEF_PAGE = "ApprovalRoleCategoryDef.aspx";
	private const int CATEGORY_WIDTH = 450;
	private const int CATEGORY_HEIGHT = 350;
	private const string STATE_SELECTED_NODE_INFO = "SelectedNodeInfo";
	private const string STATE_PENDING_NODE_SEL_ID = "PendingNodeSelection";
#endregion
#region property
	protected string SessionPopupSource
	{
		get{return ((Welririx.Core.Context)VContext).InstanceId+"_SOURCE";}
	}
	protected override string PageUrl
	{
		get{return base.PagePath+"/"+ADVANCED_APPROVAL_PAGE;}
	}
#endregion
#region global var


	/// <summary>
	/// Overwritten by each ParseNode call that targets it. An unparsable id leaves the previous
	/// values in place.
	/// </summary>
	public APPROVAL_NODE _SelectedNode;
	#endregion
#region other structs

	/// <summary>
	/// Member names are the first segment of node ids and are read back with Enum.Parse. Renaming a
	/// member breaks id parsing.
	/// </summary>
	public enum APPROVAL_NODE_TYPE
	{
		Setup = 0,
		Role = 1,
		Category = 2
	}

/// This structure defines an APPROVAL_NODE, which composes a node in the tree
/// on this applet.
///
/// Nodes are in the following formats:
///
/// Format1: [NodeType]_[ParentKey]_[NodeKey]_[ParentID1:ParentKey1|ParentID2:ParentKey2|...|ParentIDm:ParentKeym]
///
/// Format2: [NodeType]_[ParentKey]_[NodeKey]_Setup:0
/// eg: Role_0_2_Setup:0
///
/// The above shows how the nodes of the tree are composed. When the node type is setup
/// the parent key defaults to 0.
 public struct APPROVAL_NODE
	{
		//Tree Control Node Parameters
		public APPROVAL_NODE_TYPE NodeType;
		/// <summary>
		/// ParentKey holds the parent's NodeKey, not its node id.
		/// </summary>
		public string ParentKey;
		public string NodeKey;
		public string NodeId;

		/// <summary>
		/// Rebuilt by ParseNode from the chain in the id.
		/// </summary>
		public string ParentNodeId;

		public string NodeText;
	}
	#endregion
#region public constants
	/// <summary>
	/// These names are stored as text in gcStatus.
	/// </summary>
	public enum ApprovalRoleEmployeeMode
	{		
		NONE = 0,
		DELETE = 1,
		ADD = 2
	}
	private enum CURRENT_PAGE
	{
		ApprovalSetup,
		ApprovalRole,
		ApprovalCategory
	}
#endregion

#region public methods

	protected override Welririx.Core.Result SetDefaultValues()
	{
	   // Declare result.
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		// Get all components
		rslt = base.SetDefaultValues();

		// add components names to the complist
		if (rslt.IsSuccess)
		{
			// Other methods look these up by alias. AddToComplist skips nulls, so GetByID can
			// return null, and callers check for that.
			IApprovalRole  oApprovalRole  = ServerApplication.NewComponent<IApprovalRole>(base.CurrentUser) ;
			IApprovalRoleCollection  oApprovalRoles  = ServerApplication.NewComponent<IApprovalRoleCollection>(base.CurrentUser) ;
			IApprovalRoleEmployee  oApprovalRoleEmployee  = ServerApplication.NewComponent<IApprovalRoleEmployee>(base.CurrentUser) ;
			IApprovalRoleEmployeeCollection  oApprovalRoleEmployeeCollection  = ServerApplication.NewComponent<IApprovalRoleEmployeeCollection>(base.CurrentUser) ;
			IApprovalRoleCategory  oApprovalRoleCategory  = ServerApplication.NewComponent<IApprovalRoleCategory>(base.CurrentUser) ;
		  
			AddToComplist(oApprovalRole, APPROVAL_ROLE);
			AddToComplist(oApprovalRoles, APPROVAL_ROLES);	  
			AddToComplist(oApprovalRoleEmployee, APPROVAL_ROLE_EMPLOYEE);
			AddToComplist(oApprovalRoleEmployeeCollection, APPROVAL_ROLE_EMPLOYEES);
			AddToComplist(oApprovalRoleCategory, APPROVAL_ROLE_CATEGORY);
			
		}

		// return result
		return rslt;
	}

	protected override void CleanUpStateSettings()
	{
		base.CleanUpStateSettings();

		ClearStateValue("CurrentPage");
		ClearStateValue("Action");
		ClearStateValue("SelectedNodeId");
		ClearStateValue(STATE_SELECTED_NODE_INFO);
		ClearStateValue("ParentId");
		ClearStateValue("GridParentNodeID");
		ClearStateValue("SelectedNodeName");
		ClearStateValue("ChildId");
		ClearStateValue("SelectedNodeType");
		ClearStateValue("ApprovalRoleEmployees");
		ClearStateValue(STATE_PENDING_NODE_SEL_ID);
	}

	public override Welririx.Core.Result InitView()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		//Set the Current Page to Approval Setup
		SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalSetup);

		// Set the view page.
		if(rslt.IsSuccess)
		{
			rslt += base.SetViewPage(PageUrl);
		}

		return rslt;
	}
	protected override Welririx.Core.Result InitialLoad()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		// Get all controls.
		rslt = base.InitialLoad();

		// Get Applet  Title
		if(rslt.IsSuccess) 
		{
			rslt += base.SetViewTabTitle ("Approval Setup");
		}

		#region Tree Initialize
		if(rslt.IsSuccess)
		{
			Tree trApprovalSetupTree = (Tree) FindControl(APPROVAL_TREE_ID);
			if (trApprovalSetupTree != null)
			{
				// make roles tree expandle if have child, if no children disable ability to expand node
				if (CheckforChildren("NODEAPPROVALROLESETUP").IsSuccess)
				{
					trApprovalSetupTree.RootNode.Children[0].MightHaveChildren = true;	// Shows Node as expanded
					rslt += Page.AddCommand(new CmdTreeExpandNode(APPROVAL_TREE_ID, trApprovalSetupTree.RootNode.Children[0].NodeId));
				}
			}
		#endregion

		#region Swap Pages When initial load is complete
			// Matches when the stored CURRENT_PAGE value converts to the text "ApprovalRole".
			object currentPage = GetStateValue("CurrentPage");

			if (currentPage != null)
			{
				string strcurrentPage = Converter.CastToString(currentPage);

				if(strcurrentPage.Equals(APPROVAL_ROLE))
				{
					rslt += RenderApprovalRolePage();
				}
			}
		}
		#endregion

		return rslt;
	}

	protected override Welririx.Core.Result InitialLoad( string controlName)
	{    
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		if (controlName != null)
		{
			string selectedNode = Converter.CastToString(GetStateValue("SelectedNodeName"));
			rslt += ParseNode(selectedNode, ref _SelectedNode);
			
			if(rslt.IsSuccess)
			{
				
				switch(this._SelectedNode.NodeType)
				{
					case APPROVAL_NODE_TYPE.Role : 
					{
						// Role nodes show their employee grid read-only.
						rslt += DisableGrid("gEmployees", false); // disable Add or Remove if Selected node is Role
						break;
					}
				}
			}	
		}
		return rslt;
	}

	/// <summary>
	///  If a new node is being added the x,y coordinates the node is added will determine the parent node position.
	///  If an existing node is selected parent node can be determine by NodeType and NodeId.
	/// </summary>
	public Welririx.Core.Result OnContextMenuClick(params object[] menuText)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 
		string menuOption = NullDefault.StringDefault;

		if (menuText.Length > 0)
		{
			menuOption = Converter.CastToString(menuText[0]).Trim();
		}		
		
		TreeSelectionState tSelect = (TreeSelectionState)GetControlValue(APPROVAL_TREE_ID);

		if (tSelect != null)
        {
            rslt += ParseNode(tSelect.ActionNodeId, ref _SelectedNode);
			// Saved before dispatch, because OnUpdateCategory and OnCloseWindow read the node info
			// from state.
			SaveStateValue(STATE_SELECTED_NODE_INFO, _SelectedNode);
			//Save Selected Node Name
			SaveStateValue("SelectedNodeName", tSelect.ActionNodeId);   

			if (rslt.IsSuccess)
			{
				// Create Role and Open Role both lead here. The node type then decides between
				// adding and editing. menuOption is the ServerRuleParameter that AddContextMenu
				// sets to the menu text, so it matches these constants.
				if(menuOption.Equals(CREATE_ROLE_CONTEXT_MENU) || menuOption.Equals(OPEN_ROLE_CONTEXT_MENU))
				{				
					rslt += OnLoadApprovalRolePopup();
				}
				else if(menuOption.Equals(CREATE_CATEGORY_CONTEXT_MENU))
				{
					rslt += OnAddCategory();
				}
				else if(menuOption.Equals(RENAME_CATEGORY_CONTEXT_MENU))
				{            
					rslt += OnUpdateCategory();
				}
			}        
		}
		return rslt;
	}	

	/// <summary>
	/// This method closes the current view, after the user finishes working after a popup window.
	/// </summary>   
	public Welririx.Core.Result OnCloseWindow()
	{
		//Parameter is the source where the SwapView will be done.
		// It will usually be the container of the new view being opened.
		// The source parameter can not be an *.aspx page since containers
		// of this type can not withstand serialization through the Viewstate
		// since they are .Net executables.

		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 
		
		// Clear any state when closing
		SaveStateValue("SelectedNodeName", string.Empty);

		//Always default back to Blank page after closing window
		rslt += SwapView("uccTypes", PagePath+"/"+BLANK_PAGE); 
		
		if (rslt.IsSuccess)
		{
			// Get node info from status var
			object selectedNode = this.GetStateValue(STATE_SELECTED_NODE_INFO);
			// With no saved node info, the tree falls back to the root node.
			if(selectedNode != null)
			{
				// Need to explicitly Cast to node info object or else all members will be Empty
				APPROVAL_NODE selectedNodeInfo = (APPROVAL_NODE)selectedNode;

				// get the action
				object currentAction = GetStateValue("Action");
				if (currentAction != null)
				{
					// OpenApprovalPopup stores mixed-case actions such as "AddApprovalRole".
					// Upper-casing makes them match the literals below.
					string strCurrentAction= Converter.CastToString(currentAction).Trim().ToUpper();
               
                    if (strCurrentAction.Equals("UPDATEAPPROVALROLE") || strCurrentAction.Equals("ADDAPPROVALROLE"))
                    {
                        IApprovalRole approvalRole = (IApprovalRole)this.CompList.GetByID(APPROVAL_ROLE);
                        if (approvalRole != null)
                        {                      
			                // Reload Update Object 
			                rslt += approvalRole.Load();
			                if (rslt.IsSuccess)
			                {
                                if (strCurrentAction.Equals("ADDAPPROVALROLE"))
                                {
                                    APPROVAL_NODE newNode = new APPROVAL_NODE();
                                    // A role whose category is ROOT_NODE_KEY hangs directly under
                                    // the root. Any other role goes under the node that was
                                    // right-clicked, which was saved in STATE_SELECTED_NODE_INFO
                                    // when the popup opened.
                                    if (approvalRole.Category.CategoryKey == ROOT_NODE_KEY)
                                    {
                                        // add root node
                                        rslt += AddApprovalRoleNode(approvalRole, out newNode);
                                    }
                                    else
                                    {
                                        // add child node
                                        rslt += AddApprovalRoleChildNode(approvalRole, selectedNodeInfo.NodeId, out newNode);
                                    }
                                    if (rslt.IsSuccess)
                                    {
                                        rslt += RefreshTreeAndMaintainSelection(newNode);                                        

                                    }
                                }
                                else
                                {
                                    // do not add because the users do not need the extra roles refresh only instead of add
                                    rslt += RefreshTreeAndMaintainSelection(selectedNodeInfo);
					            }
					        }
				        }
				        else
				        {
					        rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnCloseWindowUnabletoLoadObj"));
				        }
				    }
                    else if (strCurrentAction.Equals("UPDATEAPPROVALROLECATEGORY") || strCurrentAction.Equals("ADDAPPROVALROLECATEGORY"))
                    {
                        IApprovalRoleCategory approvalRoleCategory = (IApprovalRoleCategory)this.CompList.GetByID(APPROVAL_ROLE_CATEGORY);
                        if (approvalRoleCategory != null)
                        {                        
                            // Load Category
                            rslt += approvalRoleCategory.Load();
                            if (rslt.IsSuccess)
                            {
                                if (strCurrentAction.Equals("ADDAPPROVALROLECATEGORY"))
                                {
                                    // add new node to the tree
                                    APPROVAL_NODE newNode = new APPROVAL_NODE();
                                    // Same placement rule for categories, using the parent
                                    // category's key.
                                    if (approvalRoleCategory.ParentCategory.CategoryKey == ROOT_NODE_KEY)
                                    {
                                        // add root node
                                        rslt += AddCategoryNode(approvalRoleCategory, out newNode);
                                    }
                                    else
                                    {
                                        // add child node
                                        rslt += AddCategoryChildNode(approvalRoleCategory, selectedNodeInfo.NodeId, out newNode);
                                    }
                                    //Parent node information
                                    if (rslt.IsSuccess)
                                    {
                                        rslt += RefreshTreeAndMaintainSelection(newNode);
                                    }                                   
                                }
                                else
                                {
                                    rslt += RefreshTreeAndMaintainSelection(selectedNodeInfo);
					            }
					        }
				        }
				        else
				        {
					        rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnCloseWindowUnabletoLoadObj"));
				        }
				    }
                    else
                    {
                        // An action that is neither a role nor a category change means nothing was
                        // saved.
                        rslt += RefreshTree(selectedNodeInfo); // Gets Called when nothing was edited : just close popup window
                    }
                }
			}
			else
			{
				//Reset Tree to Advanced Approval Setup Node
				rslt += Page.AddCommand(new CmdResetNode(APPROVAL_TREE_ID, ADVANCED_APPROVAL_SETUP_NODE_ID));
			}
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.NORefresh, ResultSeverity.Error, LoadLocalString("OnCloseWindowUnabletoSwapView"));
		}

		return rslt;
	}

	private Welririx.Core.Result LoadSetupView(string complistId, Int32 key, string swapPage)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
		// complistId must be registered in SetDefaultValues, or comp is null.
		Welririx.Core.Business.IComponent comp = base.CompList.GetByID(complistId);
		comp.PrimaryKey = key;
		
		rslt += comp.LoadByKey();
		if (rslt.IsSuccess) 
		{
			// Swap View
            rslt += SwapView("uccTypes", PagePath + "/" + swapPage);
		}

		return rslt;
	}

	public Welririx.Core.Result OnSelectNode()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 
		string selectedNode = NullDefault.StringDefault; 

		TreeSelectionState tSelect = (TreeSelectionState)GetControlValueContaining(APPROVAL_TREE_ID);

		if (tSelect != null)                  
        {            
			selectedNode = tSelect.ActionNodeId;  
        }
        else
        { 
			rslt += new Welririx.Core.Result(this, 21, ResultSeverity.Error, LoadLocalString("OnClickNodeUnabletoGetTreeState")); 
        }

		if (rslt.IsSuccess)
		{
			//Save all necessary information when node is selected
			SaveStateValue("SelectedNodeName", selectedNode); 
			rslt += ParseNode(selectedNode, ref _SelectedNode);
			
			if (rslt.IsSuccess)
			{		
				SaveStateValue("GridParentNodeID", _SelectedNode.ParentKey);
				SaveStateValue("SelectedNodeType", _SelectedNode.NodeType.ToString());

				Int32 selectedNodekey = Converter.CastToInt(_SelectedNode.NodeKey);

				switch(this._SelectedNode.NodeType)
				{
					case APPROVAL_NODE_TYPE.Role : 
					{
						// The grid is filled only after the role has loaded.
						rslt += LoadSetupView(APPROVAL_ROLE, selectedNodekey, MANAGE_APPROVAL_ROLE_SWAP_PAGE);

						//Load Grid
						if (rslt.IsSuccess)
						{
							rslt += LoadApprovalRoleEmployeeGrid();
						}					
						break;
					}		
					default:
					{
						//Otherwise, by default, it is the select Advance Approval Role for Setup Page
                        rslt += SwapView("uccTypes", PagePath + "/" + BLANK_PAGE);
						break;
					}
				}		      
			}
		}

		return rslt;
	}

	/// <summary>
	/// This method expands the selected node in the tree so that the custom
	/// rules logic can be executed and any child nodes retrieved and added.
	/// </summary>
	public Welririx.Core.Result OnExpandNode()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		TreeSelectionState state = (TreeSelectionState)this.GetControlValue(APPROVAL_TREE_ID); // Get the tree state.
		if (state != null) // found the state object.
        {
            rslt += this.ParseNode(state.ActionNodeId, ref _SelectedNode); // Set the current node.
            if (rslt.IsSuccess)
            {
                rslt += this.LoadChildrenRule(); // Load the children for the node.
                if (rslt.IsSuccess)
                {
                    // Only RefreshTreeAndMaintainSelection sets this value. It is applied after
                    // the children are loaded, because the node to select is one of them.
                    string treeNodeId = Converter.CastToString(this.GetStateValue(STATE_PENDING_NODE_SEL_ID));
                    if (!string.IsNullOrWhiteSpace(treeNodeId))
                    {
                        //  Reselect the Node (since its child actions will affect context menues
                        rslt += this.Page.AddCommand(new CmdTreeSelectNode(APPROVAL_TREE_ID, treeNodeId));
                    }
                }
			}
		}
		// Cleared on every path, failures included, so a pending selection is used at most once
		// and never carries over to a later, unrelated expand.
		this.ClearStateValue(STATE_PENDING_NODE_SEL_ID);
		return rslt;
	}

	/// <summary>
	/// This method refreshes the entire tree starting from the root node.
	/// </summary>
	public Welririx.Core.Result RefreshTree()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 
		APPROVAL_NODE nodeInfo = new APPROVAL_NODE();

		// This string has no '_', so ParseNode leaves nodeInfo at its defaults: NodeType Setup,
		// with NodeId and ParentNodeId unset.
		rslt += ParseNode("NODEAPPROVALROLESETUP", ref nodeInfo);

		rslt += RefreshTree(nodeInfo);
		
		return rslt;
	}

	/// <summary>
	/// This method refreshes the tree, it tries to expand the parent node 
	/// created in the tree.
	/// </summary>
	public Welririx.Core.Result RefreshTree(APPROVAL_NODE selectedNodeInfo)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

        object currentAction = GetStateValue("Action");
        if (currentAction != null)
        {
            // An update resets the parent so the renamed child is redrawn. Otherwise the node
            // itself is reset, and a node without children is marked as having none.
            if (Converter.CastToString(currentAction).ToUpper().Contains("UPDATE"))
            {
                rslt = Page.AddCommand(new CmdResetNode(APPROVAL_TREE_ID, selectedNodeInfo.ParentNodeId));
            }
            else
            {
                rslt = Page.AddCommand(new CmdResetNode(APPROVAL_TREE_ID, selectedNodeInfo.NodeId));
                // Stops the Tree from showing a "+" next to the current Node if there are no children
                if (!CheckforChildren(selectedNodeInfo.NodeId).IsSuccess)
                {
                    rslt += Page.AddCommand(new CmdNoMoreTreeNodes(APPROVAL_TREE_ID, selectedNodeInfo.NodeId));
                }
            }
        }
        else
            {
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("RefreshTreeUnabletoGetSessionValue"));
        }

		return rslt;
	}
	/// <summary>
	/// This method refreshes the tree, it tries to expand the parent node 
	/// created in the tree.
	/// </summary>
	public Welririx.Core.Result RefreshTreeAndMaintainSelection(APPROVAL_NODE nodeInfo)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

        //Expand parent node in the tree 
		rslt = Page.AddCommand(new CmdResetNode(APPROVAL_TREE_ID, nodeInfo.ParentNodeId));
		// The parent is reset and expanded again so its children are reloaded. The new node's id
		// waits in STATE_PENDING_NODE_SEL_ID, and OnExpandNode selects it after LoadChildrenRule
		// has added the children back.
		if (rslt.IsSuccess)
		{
			rslt += Page.AddCommand(new CmdTreeExpandNode(APPROVAL_TREE_ID, nodeInfo.ParentNodeId));
		}
		//Gets Selected Node ID after the RefreshTree event is fired (so the load doesn't set it to the parent node)
		SaveStateValue(STATE_PENDING_NODE_SEL_ID, nodeInfo.NodeId);


		return rslt;
	}	
	
	/// <summary>
	/// This method gets the child count number and sends the number to the user.
	/// The parameters passed into this method require to be given in the format
   /// of [Table].[Column] in the tableColumn parameter. Example given
	/// (Cat.CatKey, 1).
	/// tableColumn = Cat.CatKey ; whereParameter = 1 
	/// </summary>
	public Welririx.Core.Result GetCountNumber(string tableColumn, string whereParameter, out Int32 childCount)
   {
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 
		// tableColumn must be "Table.Column", and the part before '.' names the table for the
		// schema. Example: ("ApprovalRole.Category", "3") counts roles in category 3.
		string[] splitStringArray  = tableColumn.Split('.');
		childCount = 0;

         DBOperativeCollection selectClause = new DBOperativeCollection();
         if (selectClause != null)
         {
            selectClause.Add(new IDOperativeByCommonID(FAMILY_NAME, tableColumn));
         }

         DBOperativeCollection whereClause = new DBOperativeCollection();
         // A null or default parameter adds no filter, so every row is counted.
         if (whereParameter != null && whereParameter != NullDefault.StringDefault)
         {
            whereClause.Add(new IDOperativeByCommonID(FAMILY_NAME, tableColumn,
                ComparisonOperator.EQUAL_TO, whereParameter));
         }
         
         CDBSchema schema = new CDBSchema();
         DataSource source = new DataSource();

			SchemaLoader schemaLoader = new SchemaLoader(this.CurrentUser.GetProvider());
	         
			rslt += schemaLoader.GenerateSchemaByCommonID(FAMILY_NAME, splitStringArray[0], ref schema);
         
         if (rslt.IsSuccess)
         {
			 rslt += schemaLoader.AddToSchemaByCommonID(FAMILY_NAME, splitStringArray[0], ref schema);
            if (rslt.IsSuccess)
            {
               rslt += source.Init(schema, this.CurrentUser.GetProvider());
               if (rslt.IsSuccess)
               {
                    rslt += source.SelectCount(selectClause, whereClause, ref childCount);
               }
               else { rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("GetCountNumberUnabletoRunStatement")); }
            }
            else { rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("GetCountNumberUnabletoLoadSchema")); }
         }
   
      return rslt;
   }

	/// <summary>
	/// This method adds the node in the tree.
	/// </summary>
	private Welririx.Core.Result AddCodeNode(APPROVAL_NODE nodeInfo, string menuFirstOption, Int32 menuFirstAccessId, string menuSecondOption, Int32 menuSecondAccessId, string menuThirdOption, Int32 thirdAccessId)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		TreeNodeWeb tnw = new TreeNodeWeb(nodeInfo.NodeId, nodeInfo.NodeText);

		switch (nodeInfo.NodeType)
		{
			case APPROVAL_NODE_TYPE.Category : 
			{
				tnw.IconUrl = "folder";
				break;
			}
			default:
			{
				tnw.IconUrl = "none";
				break;
			}
		}

		// Decides whether the expander is shown. Each call runs up to two count queries.
		if (CheckforChildren(nodeInfo.NodeId).IsSuccess)
		{
			tnw.MightHaveChildren = true;
		}
		else
		{
			tnw.MightHaveChildren = false;
		}	

		tnw.IsSortedByText = true;

		rslt += Page.AddCommand(new CmdAddTreeNode(APPROVAL_TREE_ID, nodeInfo.ParentNodeId, tnw));

		if (rslt.IsSuccess)
		{
			// An empty menu text skips its slot. Role nodes get only Open Role, while category
			// nodes get all three menus.
			if (!string.IsNullOrWhiteSpace(menuFirstOption))
			{
				AddContextMenu(menuFirstOption, tnw, menuFirstAccessId);
			}
			if (!string.IsNullOrWhiteSpace(menuSecondOption))
			{
				AddContextMenu(menuSecondOption, tnw, menuSecondAccessId);
			}
			if (!string.IsNullOrWhiteSpace(menuThirdOption))
			{
				AddContextMenu(menuThirdOption, tnw, thirdAccessId);
			}
		}

		return rslt;
	}

	private Welririx.Core.Result AddApprovalRoleChildNode(IApprovalRole approvalRole, string parentNodeID, out APPROVAL_NODE nodeInfo)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		// Initialize nodeInfo
		nodeInfo = new APPROVAL_NODE();

		//Setup the node type
		nodeInfo.NodeType = APPROVAL_NODE_TYPE.Role;

		//Setup the parent node id
		nodeInfo.ParentNodeId = parentNodeID;

		//Setup the node text		
		nodeInfo.NodeText = approvalRole.ApprovalRoleName;

		//Setup the node key
		string [] splitParent = parentNodeID.Split('_');
		if(splitParent.Length > 0)
		{
			// The parent's NodeKey becomes this node's ParentKey, and the parent's Type:ParentKey
			// is appended to the parent's chain. This lets ParseNode rebuild the parent id by
			// dropping the last entry. Example: parent "Category_1_3_Setup:0" with role key 12
			// gives "Role_3_12_Setup:0|Category:1". Indexes 2 and 3 are read, so parentNodeID
			// needs at least four segments.
			nodeInfo.NodeId = 
				APPROVAL_NODE_TYPE.Role + 
				"_" + 
				splitParent[2] + 
				"_" + 
				approvalRole.ApprovalRoleKey + 
				"_" + 
				splitParent[3] + 
				"|" +
				splitParent[0] +
				":" +
				splitParent[1];
			rslt += AddCodeNode(nodeInfo, OPEN_ROLE_CONTEXT_MENU, OPEN_ROLE_ACCESS_CODE, string.Empty, 0, string.Empty, 0);
		}

		return rslt;
	}

	private Welririx.Core.Result AddApprovalRoleNode(IApprovalRole approvalRole, out APPROVAL_NODE nodeInfo)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		// Initialize nodeInfo
		nodeInfo = new APPROVAL_NODE();

		//Setup the node type
		nodeInfo.NodeType = APPROVAL_NODE_TYPE.Role;

		//Setup the node key
		nodeInfo.NodeId = APPROVAL_NODE_TYPE.Role + 
			"_" + 
			NullDefault.IntDefault + 
			"_" + 
			approvalRole.ApprovalRoleKey + 
			"_Setup:0";

		//Setup the node text		
		nodeInfo.NodeText = approvalRole.ApprovalRoleName;

		//Setup the parent node id
		nodeInfo.ParentNodeId = ADVANCED_APPROVAL_SETUP_NODE_ID; 
			
		//If all is well add the node to the tree
		rslt += AddCodeNode(nodeInfo, OPEN_ROLE_CONTEXT_MENU, OPEN_ROLE_ACCESS_CODE, string.Empty, 0, string.Empty, 0);	

		return rslt;
	}
	
	private Welririx.Core.Result AddCategoryNode(IApprovalRoleCategory approvalRoleCategory, out APPROVAL_NODE nodeInfo)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		// Initialize nodeInfo
		nodeInfo = new APPROVAL_NODE();

		//Setup the node type
		nodeInfo.NodeType = APPROVAL_NODE_TYPE.Category;

		//Setup the node key
		nodeInfo.NodeId = APPROVAL_NODE_TYPE.Category + 
			"_" + 
			NullDefault.IntDefault + 
			"_" + 
			approvalRoleCategory.CategoryKey.ToString() + 
			"_Setup:0";

		//Setup the node text		
		nodeInfo.NodeText = approvalRoleCategory.CategoryName;

		//Setup the parent node id
		nodeInfo.ParentNodeId = ADVANCED_APPROVAL_SETUP_NODE_ID; 
		
		//If all is well add the node to the tree
		rslt += AddCodeNode(nodeInfo, CREATE_CATEGORY_CONTEXT_MENU, ADD_CATEGORY_ACCESS_CODE, RENAME_CATEGORY_CONTEXT_MENU, OPEN_CATEGORY_ACCESS_CODE, CREATE_ROLE_CONTEXT_MENU, ADD_ROLE_ACCESS_CODE);			

		return rslt;
	}

	private Welririx.Core.Result AddCategoryChildNode(IApprovalRoleCategory approvalRoleCategory, string parentNodeID, out APPROVAL_NODE nodeInfo)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		// Initialize nodeInfo
		nodeInfo = new APPROVAL_NODE();

        if (string.IsNullOrWhiteSpace(parentNodeID) && string.IsNullOrWhiteSpace(this._SelectedNode.NodeId))
		{
			//Handle this scenario: If the user right-clicks on a child node of Setup_0_0_0, then selects "Add
			//New Level" from the context menu, the parent node ID is not getting passed into the method.

			//Get the tree state to know which node was right-clicked by the user.
			TreeSelectionState tSelect = (TreeSelectionState) GetControlValue(APPROVAL_TREE_ID);
			if (tSelect != null)
			{
                rslt += ParseNode(tSelect.ActionNodeId, ref _SelectedNode);
				parentNodeID = _SelectedNode.NodeId;
			}
		}

		// When no parent id can be found, nothing is added and success is returned with nodeInfo
		// left at its default.
		if(rslt.IsSuccess && !string.IsNullOrWhiteSpace(parentNodeID))
		{
            //Separate information for X:Y coordinates from the root node.
            string[] splitParent = parentNodeID.Split('_');
            // Uses the same id scheme as AddApprovalRoleChildNode, so ParseNode on the new id
            // returns parentNodeID as its ParentNodeId.
            if (splitParent.Length > 0)
            {
                //Setup the node type
                nodeInfo.NodeType = APPROVAL_NODE_TYPE.Category;

                //Setup the node key
                nodeInfo.NodeId =
                    APPROVAL_NODE_TYPE.Category +
                    "_" +
                    splitParent[2] +
                    "_" +
                    approvalRoleCategory.CategoryKey.ToString() +
                    "_" +
                    splitParent[3] +
                    "|" +
                    splitParent[0] +
                    ":" +
                    splitParent[1];

                //Setup the node text
                nodeInfo.NodeText = approvalRoleCategory.CategoryName;

                //Setup the parent node id
                nodeInfo.ParentNodeId = parentNodeID;

                //If all is well add the node to the tree
                rslt += AddCodeNode(nodeInfo, CREATE_CATEGORY_CONTEXT_MENU, ADD_CATEGORY_ACCESS_CODE, RENAME_CATEGORY_CONTEXT_MENU, OPEN_CATEGORY_ACCESS_CODE, CREATE_ROLE_CONTEXT_MENU, ADD_ROLE_ACCESS_CODE);
            }
        }

		return rslt;
	}

	/// <summary>
	/// Adds a single custom right click context menu item to a tree node
	/// </summary>
	private void AddContextMenu(string menuText, TreeNodeWeb node, Int32 accessID)
	{
		MenuCommand menu = new MenuCommand(menuText, "OnContextMenuClick");
		if (menu != null)
		{
			menu.ServerRuleParameter = menuText;
			menu.ViewAccessId = accessID;
			node.ContextMenu.Add(menu);
		}
	}

	/// <summary>
	///  Adds components to the complist.
	/// </summary>
	private void AddToComplist(Welririx.Core.Business.IComponent component, string alias)
	{
		if(component != null)
		{
			CompList.Add(component, alias);
		}
	}

	/// <summary>
	/// This method checks for exceptions that might have happen and 
	/// sends a message to the results.
	/// </summary>  
	private Welririx.Core.Result CheckFailure(Int64 code, string description)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		switch (code)
		{
			// DUPLICATE codes come from OnSaveApprovalRoleRecord and SaveCategory. The message is
			// shown at the name box.
			case (ResultCodesApplet.DUPLICATEApprovalRole) :
			{
				rslt += base.Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName("ebRoleName"), 
																		LoadLocalString("DUPLICATERoleName")));
				break;
			}

			case (ResultCodesApplet.DUPLICATECategory) :
			{
				rslt += base.Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName("ebCatName"), 
																		LoadLocalString("DUPLICATECategoryName")));
				break;
			}

			case (2018) : //RECORD changed thrown by Syscode core.
			{
				rslt += base.OpenMessageBox(LoadLocalString("RECORDChanged"));
				break;
			}

			case (6011) : //PRIMARY Key violation
			{
				rslt += base.OpenMessageBox(LoadLocalString("PRIMARYKeyViolation"));
				break;
			}

			default :
			{
				// Display error message.
				rslt += new Welririx.Core.Result(this, code, ResultSeverity.Error, description);
				break;
			}
		}

		// return result
		return rslt;
	}

	/// <summary>
	/// This method opens a popup window.
	/// </summary>  
	private Welririx.Core.Result OpenApprovalPopup(string page, int width, 
		int height, string windowTitle, 
		string pageNode, string parentId)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 
	   
		// OnSaveRecord reads ParentId, ChildId and Action, and OnCloseWindow reads Action. page is
		// appended directly to PagePath, so it must start with "/".
		SaveStateValue("ParentId", parentId);
		SaveStateValue("ChildId", this._SelectedNode.NodeKey);
		SaveStateValue("SelectedNodeId", this._SelectedNode.NodeId);
		SaveStateValue("Action",pageNode); 

		//After closing window, will fire swapview and signal grid to bind, passing in the data it will then get from state.
      //Also when the child applet is closed, the grid gets data from the database
		rslt += base.OpenModalWindow(PagePath+page, width, height, windowTitle); 

		return rslt;
	}

	/// <summary>
	/// Splits a tree node id into its four parts. Only an id with exactly four '_'-separated
	/// segments is parsed. Any other id leaves nodeInfo untouched and still returns success, so a
	/// ref target keeps the values from its last successful parse. An unknown type segment makes
	/// Enum.Parse throw. Because '_' is the separator, no type name or key may contain it.
	/// </summary>
	private Welririx.Core.Result ParseNode(string node, ref APPROVAL_NODE nodeInfo)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		string [] nodeArray = node.Split('_');

		//Valid Node Id only has four components
		if(nodeArray.Length == 4)
		{
			//Alway assume Format1 for any node in the tree
            APPROVAL_NODE_TYPE nodeType = (APPROVAL_NODE_TYPE)Enum.Parse(typeof(APPROVAL_NODE_TYPE), nodeArray[0]);
			nodeInfo.NodeType = nodeType;			
			//Second node is the ParentKey
			nodeInfo.ParentKey = nodeArray[1];
			//Third node is the Node Key
			nodeInfo.NodeKey = nodeArray[2];
			//nodeArray[3] = Format1
			nodeInfo.NodeId = node;
			// nodeInfo.NodeText should be set at calling function.

			// Note that the ParentId is shifted in the ParentKey component 
			// of the node. We calculate the ParentId below.
			string parentNodeId = NullDefault.StringDefault;

			//nodeArray[3] = Format1
			string [] splitFormat1 = nodeArray[3].Split('|');

			// The chain in the fourth segment lists ancestors as Type:ParentKey entries joined by
			// '|'. The last entry plus the rest of the chain rebuild the parent id. Example:
			// "Category_3_9_Setup:0|Category:1" has last entry "Category:1" and prefix "Setup:0",
			// which gives ParentNodeId "Category_1_3_Setup:0".
			if (splitFormat1.Length > 0)
			{
				//Identify the ParentID:ParentKey that resides in the last 
				//element of the Format1
				string [] splitLast = 
                    splitFormat1[splitFormat1.Length - 1].Split(':');
				
				// A '|' past position 0 means the chain has more than one entry. Everything before
				// the last '|' becomes the parent's own chain.
				if (nodeArray[3].LastIndexOf('|') > 0)
				{
						parentNodeId = splitLast[0]
						+ "_"
						+ splitLast[1]
						+ "_"
						+ nodeArray[1]
						+ "_"
						+ nodeArray[3].Substring(0, nodeArray[3].LastIndexOf('|'));
				}
			    else if (splitLast.Length > 1)
				{
				 	// A single-entry chain means the parent is the root. "Role_0_2_Setup:0" gives
				 	// "Setup_0_0_0", which equals ADVANCED_APPROVAL_SETUP_NODE_ID only when the
				 	// ParentKey segment is "0".
				 	parentNodeId = splitLast[0]
					 + "_"
					 + splitLast[1]
					 + "_"
					 + nodeArray[1]
					 + "_0";
				 }
			}
			
			nodeInfo.ParentNodeId = parentNodeId;

		}

		return rslt;
	}

	/// <summary>
	/// This method sets the disable property on a grid.
	/// </summary>   
	private Welririx.Core.Result DisableGrid(string controlName, bool allowEdit)
	{
		//AllowEdit attribute specifies whether the columns values are editable,
		//it overrides individual GridColumn settings.

		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		Grid grid = (Grid)FindControl(controlName);

		if (grid != null)
		{
			grid.CanEdit = allowEdit;
			grid.CanAdd = allowEdit;
			grid.CanDelete = allowEdit;
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Information, LoadLocalString("DisableGridUnabletoFindGridControl"));
		}

		return rslt;
	}


	private Welririx.Core.Result RenderApprovalRolePage()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		#region Enable Role name if new approval role
		object currentAction = GetStateValue("Action");
		if (currentAction != null)
		{
			string strAction = Converter.CastToString(currentAction).Trim().ToUpper();

			// The role name can be edited only when adding.
			if (strAction.Equals("ADDAPPROVALROLE"))
			{
				// if adding let edit role name
				rslt += base.EnableControl("ebRoleName", true);
			}
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("RenderApprovalRolePageUnabletoGetSessionValue"));
		}
		#endregion

		#region Load Grids
		if (rslt.IsSuccess)
		{
			rslt += LoadApprovalRoleEmployeeGrid();
		}
		#endregion 

		#region Hide Navigation Button 
		if(rslt.IsSuccess)
		{
			// Override Navigation Button
			rslt += EnableNavigationButton("nbApprovalRole", "btnApprovalRoleTypeSave", false);
		}
		#endregion     


		return rslt;
	}

	private string GetControlContainerId(string id)
	{
		string newId = GetDecoratedName(id);
		if (!string.IsNullOrEmpty(newId))
			return newId;
		else
			return id;
	}

	/// <summary>
	/// This method checks for children in the nodeID .
	/// </summary>
	private Welririx.Core.Result CheckforChildren(string nodeId)
	{
		// Success means at least one child category or role exists. No children gives a
		// non-success result with code 2, and a failed count query also gives non-success. Callers
		// therefore read IsSuccess as "has children" and treat an error like an empty node. An id
		// ParseNode cannot split leaves nodeInfo at its default, whose NodeType is Setup, so it is
		// counted as the root.
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
		Int32 childCount = NullDefault.IntDefault;
		APPROVAL_NODE nodeInfo = new APPROVAL_NODE();
		rslt += ParseNode(nodeId, ref nodeInfo);
		if (rslt.IsSuccess)
		{
			switch( nodeInfo.NodeType)
			{
				case APPROVAL_NODE_TYPE.Setup : 
				{
					Int32 childCountCategory = 0;

					// Top-level categories and roles are those whose parent category key is
					// ROOT_NODE_KEY. The root's total is the sum of both counts.
					rslt += GetCountNumber("ApprovalRoleCategory.ParentCategory", Converter.CastToString(ROOT_NODE_KEY), out childCountCategory);
					rslt += GetCountNumber("ApprovalRole.Category", Converter.CastToString(ROOT_NODE_KEY), out childCount);

					childCount += childCountCategory;
					break;
				}
				case APPROVAL_NODE_TYPE.Category : 
				{
					Int32 childCountRole = 0;
					Int32 childCountCategory = 0;
					
					rslt += GetCountNumber("ApprovalRoleCategory.ParentCategory", nodeInfo.NodeKey, out childCountCategory);					
					rslt += GetCountNumber("ApprovalRole.Category", nodeInfo.NodeKey, out childCountRole);					
					
					childCount = childCountCategory + childCountRole;
					
					break;
				}
				default :
				{
					// Role nodes never have children.
					childCount= 0;
					break;
				}
			}
		}

		if (rslt.IsSuccess)
		{
			if ( childCount <= 0)
			{
				// The code 2 here only marks "no children"; callers check IsSuccess, not the code.
				rslt += new Welririx.Core.Result (this, 2, ResultSeverity.Information, LoadLocalString("CheckforChildrenNoChildrenNode")); // No children
			}
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Information, LoadLocalString("CheckforChildrenErrorCheckingChildrenNode")); // Error
		}

		return rslt;
	}
	
	/// <summary>
	/// This method loads all children for the selected node.
	/// </summary>
	private Welririx.Core.Result LoadChildrenRule()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		// Only Setup and Category nodes have children. Expanding a Role loads nothing.
		if (this._SelectedNode.NodeType == APPROVAL_NODE_TYPE.Setup)
		{
			// populate children under root
			rslt += PopulateChildNodes(ADVANCED_APPROVAL_SETUP_NODE_ID);
		}
	   else if (this._SelectedNode.NodeType == APPROVAL_NODE_TYPE.Category)
	   {
			rslt += PopulateChildNodes(this._SelectedNode.NodeId);
	   }

		return rslt;
	}

	/// <summary>
	/// This method loads the approval role pop up window.
	/// </summary>
	public Welririx.Core.Result OnLoadApprovalRolePopup()
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		if (rslt.IsSuccess)
		{
			TreeSelectionState tSelect = (TreeSelectionState)GetControlValue(APPROVAL_TREE_ID);

			if (tSelect != null)
            {
                rslt += ParseNode(tSelect.ActionNodeId, ref _SelectedNode);
				SaveStateValue(STATE_SELECTED_NODE_INFO, _SelectedNode);
				//Save Selected Node Name
				SaveStateValue("SelectedNodeName", tSelect.ActionNodeId);
            }

			// get approval role from complist
			IApprovalRole approvalRole = (IApprovalRole)this.CompList.GetByID(APPROVAL_ROLE);
			if (approvalRole != null)
			{
				// Clear component before add
				rslt += approvalRole.Clear();
				if (rslt.IsSuccess)
				{
					#region Load Users in the selected group if any
					// Setup and Category nodes open the popup in add mode, with the node's key as
					// the parent category. Role nodes load the existing role for editing.
					switch(this._SelectedNode.NodeType)
					{
						case APPROVAL_NODE_TYPE.Setup : 
						{
							this.SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalRole);		
						
							string parentId = NullDefault.StringDefault;
							parentId = this._SelectedNode.NodeKey; // in this instance node key refers to the uniue key of the parent node
														
							rslt += OpenApprovalPopup("/" + MANAGE_APPROVAL_ROLE_PAGE, 800, 400, LoadLocalString(APPROVAL_ROLE), "AddApprovalRole", parentId);							
							
														
							break;
						}
						
						case APPROVAL_NODE_TYPE.Category : 
						{
							this.SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalRole);		
						
							string parentId = NullDefault.StringDefault;
							parentId = this._SelectedNode.NodeKey; // in this instance node key refers to the uniue key of the parent node

							rslt += OpenApprovalPopup("/" + MANAGE_APPROVAL_ROLE_PAGE, 800, 400, LoadLocalString(APPROVAL_ROLE), "AddApprovalRole", parentId);															
							
							break;
						}

						default : // Node Type is APPROVAL_NODE_TYPE.Role 
						{
							approvalRole.ApprovalRoleKey = Converter.CastToInt(this._SelectedNode.NodeKey); // Retrieve data based on role key
							rslt = approvalRole.Load(); 
							if (rslt.IsSuccess)
							{
                                // A role missing from the database shows a message, and no popup
                                // opens.
                                if (rslt.IsNoDataFound)
                                {
                                    string noDataFoundMsg = this.LoadLocalString("NoDataFound");
                                    rslt += this.OpenMessageBox(noDataFoundMsg);
                                }
                                else
                                {
                                    this.SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalRole);							
								    rslt += OpenApprovalPopup("/" + MANAGE_APPROVAL_ROLE_PAGE, 800, 400, LoadLocalString(APPROVAL_ROLE), "UpdateApprovalRole", this._SelectedNode.ParentKey);
                                }
                            }
							else
							{
								rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnLoadApprovalRolePopupUnabletoLoadObj") );
							}

							break;
						}

					}
					#endregion
				}
			}
			else
			{
				rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnLoadApprovalRolePopupUnabletoLoadObj") );
			}

		}

		return rslt;
	}

	/// <summary>
	/// This method saves the category.
	/// </summary> 
	public Welririx.Core.Result SaveCategory(string currentAction, string parentId, string nodeId)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
		// ADD puts the new category under the selected node's key. UPDATE takes the selected
		// node's ParentKey, but the parent key is written only on ADD. Convert.ToInt32 throws on a
		// non-numeric key.
		int parentKey = ROOT_NODE_KEY;
		string stateNodeId= NullDefault.StringDefault;
		if (String.IsNullOrWhiteSpace(parentId) || parentId == ADVANCED_APPROVAL_SETUP_NODE_ID)
		{
			// parent node is the root node
			parentKey = ROOT_NODE_KEY;
		}
		else
		{
			stateNodeId = Converter.CastToString(this.GetStateValue("SelectedNodeName"));
			rslt += ParseNode(stateNodeId, ref _SelectedNode);

			if (currentAction.Equals("ADDAPPROVALROLECATEGORY"))
			{
				// parent node is a category node selected to create new child
				parentKey = Convert.ToInt32(_SelectedNode.NodeKey);
			}
			else if (currentAction.Equals("UPDATEAPPROVALROLECATEGORY"))
			{
				// else selected node is node with a shared parent
				parentKey = Convert.ToInt32(_SelectedNode.ParentKey);
			}
		}

			// get approval role Category from complist
			IApprovalRoleCategory approvalRoleCategory = (IApprovalRoleCategory)this.CompList.GetByID(APPROVAL_ROLE_CATEGORY);
			if (approvalRoleCategory != null)
			{
				// parentKey is not set in SetValues so setting up here
				if (currentAction.Equals("ADDAPPROVALROLECATEGORY"))
				{
					approvalRoleCategory.ParentCategory.CategoryKey = parentKey;
				}

				// check duplicate before save
				if (!approvalRoleCategory.IsCategoryNameUnique())
				{
					rslt += new Welririx.Core.Result(this, ResultCodesApplet.DUPLICATECategory, ResultSeverity.Error, LoadLocalString("DUPLICATECategoryName"));
				}
                else
				{
					if (currentAction.Equals("ADDAPPROVALROLECATEGORY"))
					{
						rslt = approvalRoleCategory.Add();
					}
					else if (currentAction.Equals("UPDATEAPPROVALROLECATEGORY"))
					{
						rslt = approvalRoleCategory.Update();
					}
				}
				
			}
			else
			{
				rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("SaveCategoryUnabletoLoadObj"));
			}

			// Set session back to Approval Setup
			SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalSetup);

		return rslt;

	}

	/// <summary>
	/// This method saves all information in database base on the custom action
	/// and a flag.
	/// </summary>  
	public Welririx.Core.Result OnSaveRecord()
	{
		//Declare result
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		if (ValidatePageControls())
		{
			string currentAction = NullDefault.StringDefault;
			string parentId = NullDefault.StringDefault;
			string nodeId = NullDefault.StringDefault;

			// Get parent Id and action
			object action = GetStateValue("Action");
			object parent = GetStateValue("ParentId");
			object child = GetStateValue("ChildId");
			string stateNodeId= Converter.CastToString(this.GetStateValue("SelectedNodeName"));
			rslt += ParseNode(stateNodeId, ref _SelectedNode);

			// With the root selected, ParentId and ChildId from state are ignored. This is done
			// before the null check below.
			if (_SelectedNode.NodeType == APPROVAL_NODE_TYPE.Setup)
			{
				parent = NullDefault.StringDefault;
				child = NullDefault.StringDefault;
			}

			// Action, parent and child must all be present. If any is null, nothing is saved.
			if (action != null && parent != null && child != null )
			{
				currentAction = Converter.CastToString(action).Trim().ToUpper();
				parentId = Converter.CastToString(parent);
				nodeId = Converter.CastToString(child);
			}
			else
			{
				rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("OnSaveRecordUnabletoGetSessionValue"));
			}

			if (rslt.IsSuccess)
			{
				//Set the Current Page to Approval Setup
				SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalSetup);
				
				if (currentAction.Equals("ADDAPPROVALROLE") || currentAction.Equals("UPDATEAPPROVALROLE"))
				{
					rslt += OnSaveApprovalRoleRecord(currentAction, parentId, nodeId);						
				}
				else if (currentAction.Equals("ADDAPPROVALROLECATEGORY") || currentAction.Equals("UPDATEAPPROVALROLECATEGORY"))
				{
					rslt += SaveCategory(currentAction, parentId, nodeId);						
				}

				if (rslt.IsSuccess)
				{
					// close window
					rslt += CloseModalView("OnCloseWindow");
				}
                else
                {
                    // On failure, rslt is replaced by CheckFailure so known codes become field or
                    // box messages. The modal closes only on success.
                    rslt = CheckFailure(rslt.Code, rslt.Description);
                }
            }
        }

		return rslt;
	}
	#endregion

	#region private methods  : public

	/// <summary>
	/// This method saves all information in database base on the custom action
	/// and a flag.
	/// </summary>  
	private Welririx.Core.Result OnSaveApprovalRoleRecord(string currentAction, string parentId, string nodeId)
	{
		//Declare result
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		#region Get components from complist
		
		IApprovalRole approvalRole = (IApprovalRole)this.CompList.GetByID(APPROVAL_ROLE);
		if (approvalRole != null)
		{
			#region Validation			
			//validate duplicate role name
			if (currentAction.Equals("ADDAPPROVALROLE"))
			{
				IApprovalRoleCollection apps = base.NewComponent<IApprovalRoleCollection>(base.CurrentUser);
				
				// Any existing role with the same name, in any category, makes the add a
				// duplicate. Updates are not checked.
				rslt += apps.Load<IApprovalRole>(e => e.ApprovalRoleName == approvalRole.ApprovalRoleName);
				

				if (rslt.IsSuccess)
				{
					if (apps.Count > 0) // more than one rec
					{
						rslt += new Welririx.Core.Result(this, ResultCodesApplet.DUPLICATEApprovalRole, ResultSeverity.Error, LoadLocalString("DUPLICATERoleName"));

					}
				}
			}
			#endregion
			
			//Get employee list
			DataTable dtApprovalRoleEmployee = this.GetStateValue("ApprovalRoleEmployees") as DataTable;
			
			if (rslt.IsSuccess)
			{
				//in case no changes was made to the approval role employee collection
				//then the dtApprovalRoleEmployee will have value NULL.
				rslt += UpdateApprovalRoleEmployeeDataTable(currentAction, parentId, nodeId, approvalRole, ref dtApprovalRoleEmployee);
			}

			#region Compile Approval Role Object
			if (rslt.IsSuccess)
			{		
				// Set before Add or Update. Employees filled into ApprovalRoleEmployees are only
				// attached to the role here, not saved on their own.
				approvalRole.ProcessCollectionsRecursively = true;
				
				if (currentAction.Equals("ADDAPPROVALROLE"))
				{									
					// parentId is the node key stored as ParentId when the popup opened. An empty
					// value keeps the component's current category.
					if (!string.IsNullOrWhiteSpace(parentId))
					{
						approvalRole.Category.CategoryKey = Convert.ToInt32(parentId);
					}
					rslt += approvalRole.Add();
				}
				else
				{
					rslt += UpdateApprovalRole(approvalRole, dtApprovalRoleEmployee);
				}
			}
			#endregion
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnSaveApprovalRoleRecordUnabletoLoadObj"));
		}
		#endregion

		return rslt;
	}

	/// <summary>
	/// This method fills the approval role employee collection from the employee table.
	/// </summary>  
	public Welririx.Core.Result UpdateApprovalRoleEmployeeDataTable(string currentAction, string parentId, string nodeId, IApprovalRole approvalRole, ref DataTable dtApprovalRoleEmployees)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		if (dtApprovalRoleEmployees != null)
		{
			// Cleared first, so the collection holds only the rows attached below.
			rslt += approvalRole.ApprovalRoleEmployees.Clear();

			if (rslt.IsSuccess)
			{
				foreach (DataRow row in dtApprovalRoleEmployees.Rows)
				{
					
					IApprovalRoleEmployee approvalRoleEmployee = base.NewComponent<IApprovalRoleEmployee>(); 
					
					// On add the role is new, so NONE rows and ADD rows are both attached. On
					// update, NONE rows already exist and DELETE rows are handled in
					// UpdateApprovalRole, so only ADD rows are attached.
					if (currentAction.Equals("ADDAPPROVALROLE"))
					{
						if (row["gcStatus"].Equals(Converter.CastToString(ApprovalRoleEmployeeMode.ADD)
							) || row["gcStatus"].Equals(Converter.CastToString(ApprovalRoleEmployeeMode.NONE)))
						{
							approvalRoleEmployee.Employee.EmployeeID = Converter.CastToString(row["gcEmployeeID"]);
							approvalRoleEmployee.ApprovalRole.ApprovalRoleKey = approvalRole.ApprovalRoleKey;
							approvalRole.ApprovalRoleEmployees.Add(approvalRoleEmployee);
						}
					}
					else
					{
						if (row["gcStatus"].Equals(Converter.CastToString(ApprovalRoleEmployeeMode.ADD)))
						{
							approvalRoleEmployee.Employee.EmployeeID = Converter.CastToString(row["gcEmployeeID"]);
							approvalRoleEmployee.ApprovalRole.ApprovalRoleKey = approvalRole.ApprovalRoleKey;
							approvalRole.ApprovalRoleEmployees.Add(approvalRoleEmployee);
						}
					}
				}
			}
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("UpdateApprovalRoleEmployeeDataTableUnabletoGetSessionValue"));
		}

		return rslt;
	}

	/// <summary>
	/// This method updates the approval role and deletes the removed employees in one transaction.
	/// </summary>  
	private Welririx.Core.Result UpdateApprovalRole(IApprovalRole approvalRole, DataTable dtApprovalRoleEmployees)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
		// The role update and the employee deletions share one transaction. Any failed step or
		// exception rolls back both.
		rslt = approvalRole.BeginTransaction();

		if (rslt.IsSuccess)
		{

			try
			{
				rslt += approvalRole.Update();
				if (rslt.IsSuccess)
				{
					// if employee was deleted in approvalrole attribute 
					// then delete his role from the database
					string expression;
					// Concatenating the enum uses its name, so the filter reads gcStatus =
					// 'DELETE'. Status values are compared as text.
					expression = "gcStatus = '" + ApprovalRoleEmployeeMode.DELETE + "'";
					DataRow[] foundRows;

					foundRows = dtApprovalRoleEmployees.Select(expression, "gcEmployeeID ASC");


					IApprovalRoleEmployee approvalRoleEmployee = ServerApplication.NewComponent<IApprovalRoleEmployee>();
					if (approvalRoleEmployee != null)
					{
						rslt += approvalRoleEmployee.Clear();
						if (rslt.IsSuccess)
						{
							foreach (DataRow row in foundRows)
							{
								int key = Converter.CastToInt(row["gcApprovalRoleEmployeeKey"]);
								string empID = Converter.CastToString(row["gcEmployeeID"]);

								// The lookup matches employee id, link key and this role's key, so
								// only this employee's link to this role is removed.
								rslt += approvalRoleEmployee.Load<IApprovalRoleEmployee>(e => e.Employee.EmployeeID == empID && e.ApprovalRoleEmployeeKey == key && e.ApprovalRole.ApprovalRoleKey == approvalRole.ApprovalRoleKey);
								if (rslt.IsSuccess)
								{
									if (approvalRoleEmployee.ApprovalRoleEmployeeKey > 1)
									{
										rslt += approvalRoleEmployee.Delete();
									}
								}
							}
						}
					}
					else
					{
						rslt += new Welririx.Core.Result(649722255998898L, ResultSeverity.Error, LoadLocalString("UpdateApprovalRoleUnabletoCreateObject"));
					}

				}

				if (rslt.IsSuccess)
				{
					rslt += approvalRole.CommitTransaction();
				}
				else
				{
					rslt += approvalRole.RollBackTransaction();
				}
			}
			catch (Exception e)
			{
				rslt += new Welririx.Core.Result(649722255998893L, ResultSeverity.Error, e);
				rslt += approvalRole.RollBackTransaction();
			}

		}
		return rslt;
	}

	/// <summary>
	/// This method enables/disables an internal button.
	/// </summary>  
	private Welririx.Core.Result EnableNavigationButton(string navBar, string btnName, bool disable)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		// Enable/ Disable next button
		rslt += base.Page.AddCommand(new CmdSetInternalButtonDisabled(btnName, disable));

		// return result
		return rslt;
	}

	private Welririx.Core.Result DisplayMessage(string msgId)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 
	   
		string strMessage = base.LoadLocalString(msgId);

		// Display validation
		if (rslt.IsSuccess)
		{
			rslt += base.OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.Error);
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("DisplayMessageUnabletoReadResourceFile"));
		}		
		
		return rslt;
	}

	/// <summary>
	/// This method adds employee associate with the role
	/// </summary>
	public Welririx.Core.Result AddEmployee()
	{
		Welririx.Core.Result rslt = base.CallChildApplet("Welririx.ResourcesManager.Scheduling.EmployeePopupApplet", 
		new EventDelegate(OnAddEmployee), 
		new object[]{});

		return rslt;		
	}

	/// <summary>
	/// This method gets call back from the employee child applet, note that
	/// we can accept multiple obj parameters.
	/// </summary>
	public Welririx.Core.Result OnAddEmployee(params object[] obj)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
		if(obj.Length > 0)
		{
			if(obj[0] is GridState)
			{
				ArrayList selectedKeys = GetSelectedEmployeeKeys((GridState)obj[0]);
				if(selectedKeys != null)
				{
					if (selectedKeys.Count > 0)
					{
						//The GridState.SelectedKeys collection contains the list of PrimaryKeys
						//that the end user selected in the employee grid.
						IEmployee employee = this.NewComponent<IEmployee>();
						DataTable dtRoleEmployees = GetStateValue("ApprovalRoleEmployees") as DataTable;

						// Existing rows are not checked, so choosing an employee already in the
						// table adds a second row for them.
						foreach(string selectedKey in selectedKeys)
						{
							if (dtRoleEmployees != null)
							{
								DataRow drNewApprovalRoleEmployee = dtRoleEmployees.NewRow();

								//Reset employee before load
								employee.Clear();

								employee.EmployeeID = selectedKey;
								
								rslt += employee.LoadByID();

								if (rslt.IsSuccess)
								{
									// 1 is a placeholder key for rows not yet saved.
									// UpdateApprovalRole deletes only rows whose loaded key is
									// above 1.
									drNewApprovalRoleEmployee["gcApprovalRoleEmployeeKey"] = 1;
									drNewApprovalRoleEmployee["gcEmployeeID"] = selectedKey;
								
									drNewApprovalRoleEmployee["gcLastName"] = employee.Contact.Identity.LastName;
									drNewApprovalRoleEmployee["gcFirstName"] = employee.Contact.Identity.FirstName;
									drNewApprovalRoleEmployee["gcMiddleName"] = employee.Contact.Identity.MiddleName;
									drNewApprovalRoleEmployee["gcSupervisor"] = employee.Supervisor.EmployeeID;
									drNewApprovalRoleEmployee["gcDepartment"] = employee.Department.Description;
									// ADD marks the row as unsaved.
									// UpdateApprovalRoleEmployeeDataTable attaches it to the role,
									// and DeleteEmployee drops it outright instead of marking it
									// DELETE.
									drNewApprovalRoleEmployee["gcStatus"] = ApprovalRoleEmployeeMode.ADD;

									dtRoleEmployees.Rows.Add(drNewApprovalRoleEmployee);
								}
							}
							else
							{
								rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("OnAddEmployeeUnabletoGetSessionValue"));
							}
						}
						
						if (dtRoleEmployees != null)
						{
							// AcceptChanges leaves every row Unchanged. Pending work is tracked
							// only in gcStatus, and the table is written back to state because
							// each postback reads it from there.
							dtRoleEmployees.AcceptChanges();
							SaveStateValue("ApprovalRoleEmployees", dtRoleEmployees);

							//Bind the new data into the grid
							rslt += BindApprovalRoleEmployees(dtRoleEmployees);
						}
					}
				}
			}
		}

		return rslt;		
	}

	/// <summary>
	/// This method will mark current employee grid row as deleted
	/// </summary>
	public Welririx.Core.Result DeleteEmployee()
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		GridState gState = GetControlValueContaining("gEmployees") as GridState;
				
		if(gState != null)
		{

			if(gState.DeletedKeys.Count>0)
			{
				//Note: The DeletedKeys collection contains a collection of IDs of type
				//integer in the grid row - not the primary key of the Employee component.
				DataTable dtEmployeesTable = this.GetStateValue("ApprovalRoleEmployees") as DataTable;

				if (dtEmployeesTable != null)
				{
					//Find the DataRow to delete based on the value in the gState.DeletedKeys collection
					DataRow drToDelete = dtEmployeesTable.Rows.Find(gState.DeletedKeys[0]);
					
					//Verify that selected employee can be removed
					bool validToDelete;
					rslt += ValidateApprovalRoleEmployee(Converter.CastToString(drToDelete["gcEmployeeID"]), out validToDelete);

					if (rslt.IsSuccess)
					{
						// A row may go if the employee has any approval-role link in the database
						// (ValidateApprovalRoleEmployee checks every role, not just this one), or
						// if the row is an unsaved ADD.
						if (validToDelete || drToDelete["gcStatus"].Equals(Converter.CastToString(ApprovalRoleEmployeeMode.ADD)))
						{
							//If the status of the row is ADD then it will not be removed from the database so it should not be marked as deleted
							if (drToDelete["gcStatus"].Equals(Converter.CastToString(ApprovalRoleEmployeeMode.ADD)))
							{
								drToDelete.Delete();
							}
							else //Mark as deleted so we know what needs to be deleted in the underlying persistent component
							{
								drToDelete["gcStatus"] = ApprovalRoleEmployeeMode.DELETE;
							}

							if (rslt.IsSuccess)
							{
								// rebind grid if no problem with database
								dtEmployeesTable.AcceptChanges();
								SaveStateValue("ApprovalRoleEmployees", dtEmployeesTable);
								rslt += BindApprovalRoleEmployees(dtEmployeesTable);
							}

						}
						else // not valid to delete
						{
							// rebind grid if no problem with database
							rslt += BindApprovalRoleEmployees(dtEmployeesTable);

							// message box
							rslt += DisplayMessage("InvalidEmployeeToDelete");
						}
					}
				}
				else
				{
					rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("DeleteEmployeeUnabletoGetSessionValue"));
				}
			}
        
		}
		else 
		{
			//Invalid control name specified in FindControl above.
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Error,LoadLocalString("UnabletoGetGridState")); 
		}

		return rslt;

	}

	/// <summary>
	/// This method checks whether the employee may be removed from the approval role.
	/// </summary>  
	private Welririx.Core.Result ValidateApprovalRoleEmployee(string empID, out bool validApprovalRoleEmployee)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
		validApprovalRoleEmployee = NullDefault.BoolDefault;
		IApprovalRoleEmployeeCollection approvalRoleEmployees = base.NewComponent<IApprovalRoleEmployeeCollection>();
		
		// Loads this employee's links across all roles.
		rslt += approvalRoleEmployees.Load<IApprovalRoleEmployee>(e => e.Employee.EmployeeID == empID);
		

		if (rslt.IsSuccess)
		{
			if (approvalRoleEmployees.Count > 0)
			{
				validApprovalRoleEmployee = true;
			}
			else
			{
				validApprovalRoleEmployee = false;
			}
		}
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("ValidateApprovalRoleEmployeeUnabletoLoadCollectionFromDB"));
		}

		return rslt;
	}

	/// <summary>
	/// This method will return an ArrayList containing the Primary Keys of
	/// the selected rows in the Employees grid.  We store the Primary key in
	/// Column.Bind and grab it from the 
	///  - Grid.SelectedRows.Cells collection (each cell is GridState.GridCell)
	///       - each GridCell has a reference to Column
	///       - GridColumn has a Bind property which is the PrimaryKey
	/// </summary>
	public ArrayList GetSelectedEmployeeKeys(GridState Grid) 
	{
		ArrayList keys = new ArrayList();
		if (Grid.SelectedRows.Count > 0)
		{
			foreach(GridState.GridRow gr in Grid.SelectedRows)
			{
				foreach(GridState.GridCell cell in gr.Cells)
				{
					// Takes the first EmployeeID-bound cell of each row. Rows without one add no
					// key.
					if (cell.Column.ID != null)
					{
						if(cell.Column.Bind.CompareTo("EmployeeID") == 0)
						{
							keys.Add(cell.Value.ToString());
							break;
						}
                    }
				}
			}
		}	
		return keys;
	}

	/// <summary>
	/// This method loads Grid.
	/// </summary>
	private Welririx.Core.Result LoadApprovalRoleEmployeeGrid()
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		DataTable dtApprovalRoleEmployee = new DataTable();

		#region Fill DataTable
		// Create DataTable
		rslt += CreateApprovalRoleEmployeeDataTable(dtApprovalRoleEmployee);

		// Load data
		if (rslt.IsSuccess)
		{
			// get approval role from complist
			IApprovalRole approvalRole = this.CompList.GetByID(APPROVAL_ROLE) as IApprovalRole;
			if (approvalRole != null)
			{
				// fill data
				rslt += LoadApprovalRoleEmployeeDataTable(dtApprovalRoleEmployee, approvalRole);

				// Bind to Grid
				if (rslt.IsSuccess)
				{
					Grid gridControl = FindControl("gEmployees") as Grid;

					if (gridControl != null)
					{
						// Bind Employee data with the grid 
						rslt += gridControl.AddData(dtApprovalRoleEmployee);
					}
				}
			}
			else
			{
				rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("LoadApprovalRoleEmployeeGridUnabletoLoadObj"));
			}

			//Save DataTable to State
			if (rslt.IsSuccess)
			{
				// Replaces the state table, dropping any ADD or DELETE marks not yet saved.
				SaveStateValue("ApprovalRoleEmployees", dtApprovalRoleEmployee);
			}
		}

		#endregion


		return rslt;
	}

	/// <summary>
	/// This method creates the columns of the approval role employee table.
	/// </summary>  
	private Welririx.Core.Result CreateApprovalRoleEmployeeDataTable(DataTable dtApprovalRoleEmployee)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		try
		{
			// Internal ID that will not be saved in the database, it is only for refreshing the grid to add and delete records.
			DataColumn[] keys = new DataColumn[1];
			// Grid row key, never saved. Values start at 1000 and rise by 1 (1000, 1001, ...).
			// DeleteEmployee finds rows by it with Rows.Find, which needs it to be the PrimaryKey
			// set below.
			DataColumn InternalApprovalRoleEmployeeID = new DataColumn("gcInternalApprovalRoleEmployeeID", typeof(System.Int32));
			InternalApprovalRoleEmployeeID.ReadOnly = true;
			InternalApprovalRoleEmployeeID.AutoIncrement = true;
			InternalApprovalRoleEmployeeID.AutoIncrementSeed = 1000;
			InternalApprovalRoleEmployeeID.AutoIncrementStep = 1;
			InternalApprovalRoleEmployeeID.Unique = true;
			keys[0] = InternalApprovalRoleEmployeeID;

			// Status
			DataColumn Status = new DataColumn("gcStatus", typeof(string));
			// Rows added without a status start as NONE.
			Status.DefaultValue = ApprovalRoleEmployeeMode.NONE;

			// Construct Grid
			dtApprovalRoleEmployee.Columns.Add(new DataColumn("gcApprovalRoleEmployeeKey", typeof(System.Int32)));			
			dtApprovalRoleEmployee.Columns.Add(new DataColumn("gcEmployeeID", typeof(System.String)));
			dtApprovalRoleEmployee.Columns.Add(new DataColumn("gcLastName", typeof(System.String)));
			dtApprovalRoleEmployee.Columns.Add(new DataColumn("gcFirstName", typeof(System.String)));
			dtApprovalRoleEmployee.Columns.Add(new DataColumn("gcMiddleName", typeof(System.String)));			
			dtApprovalRoleEmployee.Columns.Add(new DataColumn("gcSupervisor", typeof(System.String)));	
			dtApprovalRoleEmployee.Columns.Add(new DataColumn("gcDepartment", typeof(System.String)));					
			dtApprovalRoleEmployee.Columns.Add(Status);			
			dtApprovalRoleEmployee.Columns.Add(InternalApprovalRoleEmployeeID);
			
			dtApprovalRoleEmployee.PrimaryKey = keys;

			// Reset new added columns unchanged.
			dtApprovalRoleEmployee.AcceptChanges();
		}
		catch (Exception ex)
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("CreateApprovalRoleEmployeeDataTableAddColumnsFailed"), ex);
		}
       
		// return result
		return rslt;
	}

	/// <summary>
	/// This method loads the employees of the approval role into the table.
	/// </summary>  
	private Welririx.Core.Result LoadApprovalRoleEmployeeDataTable(DataTable dtApprovalRoleEmployee, IApprovalRole approvalRole)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		foreach (IApprovalRoleEmployee approvalRoleEmployee in approvalRole.ApprovalRoleEmployees)
		{
			// Each stored employee becomes a row with status NONE.
			rslt += FillApprovalRoleEmployeeDataTable(dtApprovalRoleEmployee, approvalRoleEmployee);
		}

		// return result
		return rslt;
	}

	/// <summary>
	/// This method adds a row for the approval role employee to the table.
	/// </summary>  
	private Welririx.Core.Result FillApprovalRoleEmployeeDataTable(DataTable dtApprovalRoleEmployee, IApprovalRoleEmployee approvalRoleEmployee)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		// Add data to each row
		try
		{
            dtApprovalRoleEmployee.Rows.Add(
                approvalRoleEmployee.ApprovalRoleEmployeeKey,
				approvalRoleEmployee.Employee.EmployeeID,
				approvalRoleEmployee.Employee.Contact.Identity.LastName,
				approvalRoleEmployee.Employee.Contact.Identity.FirstName,
				approvalRoleEmployee.Employee.Contact.Identity.MiddleName,
				approvalRoleEmployee.Employee.Supervisor.EmployeeID,
				approvalRoleEmployee.Employee.Department.Description,
				ApprovalRoleEmployeeMode.NONE);
		}
		catch (Exception ex)
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("FillApprovalRoleEmployeeDataTableAddRowFailed"), ex);
		}
       
        // return result
		return rslt;
	}

	/// <summary>
	/// This method binds the grid with the given dataTable and saves the 
	/// table to session state.
	/// </summary>
	private Welririx.Core.Result BindApprovalRoleEmployees(DataTable dtApprovalRoleEmployees)
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
    
		try
		{
			//create a copy of the table.
			//The DataTabe.Select() does not preserve the order of records so if
			//we do not create a copy of the table then we would loose the order
			//in the grid every time we do a Select.

			string expression;
			// Rows marked DELETE are hidden from the grid but stay in the state table so the save
			// can still delete them.
			expression = "gcStatus <> '" + ApprovalRoleEmployeeMode.DELETE + "'";
			DataRow[] foundRows;

			foundRows = dtApprovalRoleEmployees.Select(expression, "gcEmployeeID ASC");
			
			// Clone copies the columns and key but no rows. The internal id is copied explicitly
			// so grid keys equal the state table's keys and DeleteEmployee finds the same row.
			DataTable newDataTable = dtApprovalRoleEmployees.Clone();

			foreach(DataRow dr in foundRows) {
				newDataTable.Rows.Add(new object [] {
																dr["gcApprovalRoleEmployeeKey"], 
																dr["gcEmployeeID"], 
																dr["gcLastName"], 
																dr["gcFirstName"], 
																dr["gcMiddleName"], 
																dr["gcSupervisor"],
																dr["gcDepartment"],	 
																dr["gcStatus"], 
																dr["gcInternalApprovalRoleEmployeeID"]});			
			}
																	
			// Bind grid control
			Grid gridControl = FindControl("gEmployees") as Grid;				
			if (gridControl != null)
			{
				// Bind Employee data with the grid 
				rslt += gridControl.AddData(newDataTable);
			}
			else
			{
				// Control was not found thru normal channels - this could mean it's contained in state as it's within
				// some type of active container (e.g. GridState or TreeSelectionState)
				GridState gState = GetControlValueContaining("gEmployees") as GridState;
				if (gState != null)
				{
					rslt += gState.AddData(newDataTable);
				}
				else
				{
					//Invalid control name specified in FindControl above.
					rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOGridState, ResultSeverity.Error,LoadLocalString("UnabletoGetGridState")); 
				}
			}
      	}
		catch (Exception ex)
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.FAILOperation, ResultSeverity.Error, LoadLocalString("BindApprovalRoleEmployeesFailed"), ex);
		}
       
        return rslt;
	}

	/// <summary>
	/// This method adds the category.
	/// </summary>  
	public Welririx.Core.Result OnAddCategory()
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;
		
		// save selected node state
		IApprovalRoleCategory category = (IApprovalRoleCategory)this.CompList.GetByID(APPROVAL_ROLE_CATEGORY);

		if (category != null)
		{
			rslt = category.Clear();
			if (rslt.IsSuccess)
			{
				//Save Selected Node Info
				TreeSelectionState tSelect = (TreeSelectionState) GetControlValue(APPROVAL_TREE_ID);
				if (tSelect != null)
				{
					rslt += ParseNode(tSelect.ActionNodeId, ref _SelectedNode);
					SaveStateValue(STATE_SELECTED_NODE_INFO, _SelectedNode);
					//Save Selected Node Name
					SaveStateValue("SelectedNodeName", tSelect.ActionNodeId);
				}

				this.SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalCategory);		
				this.SaveStateValue("CurrentMode", "Add");

				string parentId = NullDefault.StringDefault;
				parentId = this._SelectedNode.NodeKey; // in this instance node key refers to the unique key of the parent node

				rslt += OpenApprovalPopup("/" + CATEGORY_DEF_PAGE, CATEGORY_WIDTH, CATEGORY_HEIGHT, LoadLocalString(APPROVAL_ROLE_CATEGORY), "AddApprovalRoleCategory", parentId);							
				
			}

		}			
		else
		{
			rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnAddCategoryUnabletoLoadObj") );
		}

		return rslt;
	}

	/// <summary>
	/// This method updates the category.
	/// </summary>  
	public Welririx.Core.Result OnUpdateCategory()
	{
		Welririx.Core.Result rslt = Welririx.Core.Result.Success;

		// get information from state
		object selectedNode = this.GetStateValue(STATE_SELECTED_NODE_INFO);

		if (selectedNode != null)
		{
			APPROVAL_NODE selectedNodeInfo = (APPROVAL_NODE)selectedNode;
			// Relies on the node info saved by OnContextMenuClick.
			if ( !(string.IsNullOrWhiteSpace(selectedNodeInfo.NodeId)))
			{
				Int32 selectedNodeKey = Converter.CastToInt(selectedNodeInfo.NodeKey);

				// Load Update Object
				IApprovalRoleCategory approvalRoleCategory = (IApprovalRoleCategory)this.CompList.GetByID(APPROVAL_ROLE_CATEGORY);
				if (approvalRoleCategory != null)
				{
					rslt = approvalRoleCategory.Clear();
					if (rslt.IsSuccess)
					{
						approvalRoleCategory.CategoryKey = selectedNodeKey;
						rslt = approvalRoleCategory.LoadByKey();
						// If the category is not found, no popup opens.
						if (rslt.IsSuccess && !rslt.IsNoDataFound)
						{
							this.SaveStateValue("CurrentPage", CURRENT_PAGE.ApprovalCategory);
							this.SaveStateValue("CurrentMode", "Update");        
							string parentId = NullDefault.StringDefault;
							// On update the parent key is never written, so an empty parent id is
							// enough.
							rslt += OpenApprovalPopup("/" + CATEGORY_DEF_PAGE, CATEGORY_WIDTH, CATEGORY_HEIGHT, LoadLocalString(APPROVAL_ROLE_CATEGORY), "UpdateApprovalRoleCategory", parentId);


						}						
						
					}
				}
				else
				{
					rslt += new Welririx.Core.Result(this, ResultCodesApplet.NOComponent, ResultSeverity.Error, LoadLocalString("OnUpdateCategoryUnabletoLoadObj"));
				}
			}

		}
		return rslt;
	}

	/// <summary>
	/// This method checks if the given Cat Key exists in either child cat
	/// or child role.
	/// </summary>
	private bool HasChildNodes(int nNodeKey)
	{
		// Checks child categories first and queries roles only if none were found. A failed load
		// counts as no children.
		bool blnHas = false;

		IApprovalRoleCategoryCollection oCat = base.NewComponent<IApprovalRoleCategoryCollection>(this.CurrentUser); 
		if (oCat != null)
		{
			// Check Category
			oCat.ParentCategory = nNodeKey;
			Welririx.Core.Result rslt = oCat.Load(); 
			if (rslt.IsSuccess && !rslt.IsNoDataFound)			
			{
				blnHas = true;
			}
			else
			{
		# region check role
			IApprovalRoleCollection oApp = base.NewComponent<IApprovalRoleCollection>(this.CurrentUser); 
			if (oApp != null)
			{
					oApp.Category = nNodeKey;
					rslt = oApp.Load(); 
					if (rslt.IsSuccess && !rslt.IsNoDataFound)
					{
						blnHas = true;
					}
			}
		#endregion
			}
		}
		return blnHas;
	}

	/// <summary>
	/// This method populates all the children for the passed in node.
	/// </summary>
	private Welririx.Core.Result PopulateChildNodes(string sNodeID)
	{
		// Declare result. 
		Welririx.Core.Result rslt = Welririx.Core.Result.Success; 

		// An empty id means the root, whose children belong to category ROOT_NODE_KEY.
		int catKey = 0;
		if (string.IsNullOrWhiteSpace(sNodeID))
		{
			sNodeID = ADVANCED_APPROVAL_SETUP_NODE_ID;
		}

		if (sNodeID == ADVANCED_APPROVAL_SETUP_NODE_ID)
		{
			catKey = ROOT_NODE_KEY;
		}
		else
		{
			APPROVAL_NODE nodeInfo = new APPROVAL_NODE();
			// Get approval role key from NodeKey
			rslt += ParseNode(sNodeID, ref nodeInfo);
			// Throws if NodeKey is not numeric, including when ParseNode left it unset.
			catKey = Convert.ToInt32(nodeInfo.NodeKey);
		}

		rslt = base.Page.AddCommand(new CmdResetNode(APPROVAL_TREE_ID, sNodeID));

		if (rslt.IsSuccess)
		{
			#region load category
			IApprovalRoleCategoryCollection oCat = base.NewComponent<IApprovalRoleCategoryCollection>(this.CurrentUser);
			oCat.ParentCategory = catKey;

			rslt = oCat.Load(); 
			if (rslt.IsSuccess)
			{
				if (!rslt.IsNoDataFound)
				{
					foreach(IApprovalRoleCategory child in oCat)
					{
						APPROVAL_NODE newNode = new APPROVAL_NODE();

						// Children of the root get top-level ids. Others are placed under
						// _SelectedNode.NodeId, which must be the node being expanded, as set in
						// OnExpandNode.
						if (child.ParentCategory.CategoryKey == ROOT_NODE_KEY)
						{
							// add root node
							rslt += AddCategoryNode(child, out newNode);
						}
						else
						{
							// add child node
							rslt += AddCategoryChildNode(child, _SelectedNode.NodeId, out newNode);
						}
					}


				}
				#endregion
				#region load roles
				IApprovalRoleCollection oRoles = base.NewComponent<IApprovalRoleCollection>(this.CurrentUser);
				oRoles.Category = catKey;

				rslt += oRoles.Load(); 
				if (rslt.IsSuccess)
				{
					if (!rslt.IsNoDataFound)
					{
						foreach(IApprovalRole child in oRoles)
						{


							APPROVAL_NODE newNode = new APPROVAL_NODE();

							if (child.Category.CategoryKey == ROOT_NODE_KEY)
							{
								// add root node
								rslt += AddApprovalRoleNode(child, out newNode);
							}
							else
							{
								// add child node
								rslt += AddApprovalRoleChildNode(child, _SelectedNode.NodeId, out newNode);
							}

						}
					}
				}
			}

			}
			#endregion

		return rslt;
	}
	#endregion


}
}
