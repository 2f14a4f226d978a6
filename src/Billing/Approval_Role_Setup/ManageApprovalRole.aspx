<%@ Page Language="C#" Inherits="Welririx.Billing.ManageApprovalRole" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="nbApprovalRole" runat="server">
	<wx:Button id="btnApprovalRoleTypeSave" Text="Save" ServerRule="OnSaveRecord" />
	<wx:Button id="btnAddEmployee" Text="Add Employee" ServerRule="AddEmployee" />
	<wx:Button id="btnDeleteEmployee" Text="Remove Employee" ServerRule="DeleteEmployee" />
</wx:NavigationBar>
<wx:GroupArea id="graApprovalRole" runat="server">
	<wx:EditBox id="ebRoleKey" runat="server" Bind="ApprovalRole.ApprovalRoleKey" Enabled="false" />
	<wx:EditBox id="ebRoleName" runat="server" Bind="ApprovalRole.ApprovalRoleName" Enabled="false" Required="true" />
	<wx:EditBox id="ebDescription" runat="server" Bind="ApprovalRole.Description" Required="true" />
</wx:GroupArea>
<wx:GroupArea id="GroupArea1" runat="server">
	<wx:Grid id="gEmployees" runat="server">
		<wx:GridColumn id="gcEmployeeID" Text="Employee" />
		<wx:GridColumn id="gcLastName" Text="Last name" />
		<wx:GridColumn id="gcFirstName" Text="First name" />
		<wx:GridColumn id="gcMiddleName" Text="Middle name" />
		<wx:GridColumn id="gcSupervisor" Text="Supervisor" />
		<wx:GridColumn id="gcDepartment" Text="Department" />
		<wx:GridColumn id="gcStatus" Text="Status" />
	</wx:Grid>
</wx:GroupArea>
