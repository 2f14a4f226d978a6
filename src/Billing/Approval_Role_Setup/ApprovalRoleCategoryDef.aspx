<%@ Page Language="C#" Inherits="Welririx.Billing.ApprovalRoleCategoryDef" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:NavigationBar id="NavigationBar1" runat="server">
	<wx:Button id="button1" Text="Save" ServerRule="OnSaveRecord" />
</wx:NavigationBar>
<wx:GroupBox id="GroupBox1" runat="server">
	<wx:EditBox id="ebCatName" runat="server" Bind="ApprovalRoleCategory.CategoryName" Required="true" />
</wx:GroupBox>
