<%@ Page Language="C#" MasterPageFile="~/Site.master" Inherits="TemplateEngine.WebSitePage" %>
<asp:Content ContentPlaceHolderID="BodyContent" runat="server">
    <asp:Panel ID="BodyWebForm" runat="server" BackColor="#C0D0E0" style="position:relative; width:360pt;" />
    <cc:NavigationPanel ID="NavigationPanel_" runat="server" ScriptManagerID="ScriptManager1" />
</asp:Content>
