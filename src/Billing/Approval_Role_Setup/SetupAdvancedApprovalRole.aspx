<%@ Page Language="C#" Inherits="Welririx.Billing.SetupAdvancedApprovalRole" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="nbAdvancedApprovalRoleSetupManager" runat="server" />
<wx:GroupBox id="gbtreelContainer" runat="server">
	<wx:Tree id="trApprovalSetupTree" runat="server" ExpandRule="OnExpandNode">
		<wx:TreeNodeWeb id="Setup_0_0_0" Text="Approval Setup">
			<wx:MenuCommand Text="Create Category" ServerRule="OnContextMenuClick" ServerRuleParameter="Create Category" />
			<wx:MenuCommand Text="Create Role" ServerRule="OnContextMenuClick" ServerRuleParameter="Create Role" />
		</wx:TreeNodeWeb>
	</wx:Tree>
</wx:GroupBox>
<wx:Splitter id="Splitter1" runat="server" />
<wx:GroupBox id="gbControlContainer" runat="server">
	<wx:UserControlContainer id="uccTypes" runat="server" />
</wx:GroupBox>
