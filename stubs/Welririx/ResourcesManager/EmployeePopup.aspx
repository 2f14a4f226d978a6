<%@ Page Inherits="Welririx.UI.Web.Controls.Page" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<!-- Stand-in for the Employee module's popup: the employees, a column bound to EmployeeID. -->
<wx:Grid id="gEmployeeList" runat="server">
	<wx:GridColumn id="EmployeeID" Bind="EmployeeID" Text="ID" />
	<wx:GridColumn id="LastName" Text="Last name" />
	<wx:GridColumn id="FirstName" Text="First name" />
	<wx:GridColumn id="Department" Text="Department" />
</wx:Grid>
<wx:NavigationBar id="nbEmployees" runat="server">
	<wx:Button id="btnSelect" Text="Select" ServerRule="OnSelect" />
	<wx:Button id="btnClose" Text="Close" ServerRule="OnClose" />
</wx:NavigationBar>
