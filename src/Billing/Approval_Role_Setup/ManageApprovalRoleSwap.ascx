<%@ Control Language="C#" Inherits="Welririx.Billing.ManageApprovalRoleSwap" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:EditBox id="ebRoleName" runat="server" Bind="ApprovalRole.ApprovalRoleName" Enabled="false" />
<wx:EditBox id="ebDescription" runat="server" Bind="ApprovalRole.Description" Enabled="false" />
<wx:Grid id="gEmployees" runat="server">
		<wx:GridColumn id="gcEmployeeID" Text="Employee" />
		<wx:GridColumn id="gcLastName" Text="Last name" />
		<wx:GridColumn id="gcFirstName" Text="First name" />
		<wx:GridColumn id="gcMiddleName" Text="Middle name" />
		<wx:GridColumn id="gcSupervisor" Text="Supervisor" />
		<wx:GridColumn id="gcDepartment" Text="Department" />
		<wx:GridColumn id="gcStatus" Text="Status" />
</wx:Grid>
