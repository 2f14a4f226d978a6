<%@ Page Language="C#" Inherits="Welririx.Billing.ApprovalRoleSearch" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:GroupBox id="GroupBox1" runat="server">
	<wx:EditBox id="ebSearchContent" runat="server" />
	<wx:DropDownBox id="ddbSearchBy" runat="server" Value="All">
		<wx:DropDownItem id="dropDownItem1" Text="All" Value="All" />
		<wx:DropDownItem id="dropDownItem2" Text="Category" Value="Category" />
		<wx:DropDownItem id="dropDownItem3" Text="Description" Value="Description" />
	</wx:DropDownBox>
	<wx:Button id="button1" runat="server" Text="Search" ServerRule="OnSearch" />
	<wx:EditBox id="snafu" runat="server" Enabled="false" />
</wx:GroupBox>
<wx:GroupBox id="GroupBox2" runat="server">
	<wx:Tree id="trApprovalRoles" runat="server" ExpandRule="GetChildNodes">
		<wx:TreeNodeWeb id="Root" Text="Approval Roles" />
	</wx:Tree>
	<wx:Button id="button4" runat="server" Text="Expand" ServerRule="GetChildNodes" />
</wx:GroupBox>
<wx:NavigationBar id="NavigationBar1" runat="server">
	<wx:Button id="button2" Text="Select" ServerRule="OnSelect" />
	<wx:Button id="button3" Text="Close" ServerRule="OnCloseChildWin" />
</wx:NavigationBar>
