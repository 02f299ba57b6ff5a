<%@ Page Language="C#" MasterPageFile="~/Site.master" Inherits="TemplateEngine.WebSitePage" %>
<asp:Content ContentPlaceHolderID="BodyContent" runat="server">
    <asp:Panel ID="BodyWebForm" runat="server" Height="30pt" BackColor="#F0F0E0" style="position:absolute; top:0pt; left:0pt; width:360pt; margin-bottom:6pt;">
        <asp:Label ID="PersonID" runat="server" />
        <asp:TextBox ID="PersonName" runat="server" />
        <asp:TextBox ID="Age" runat="server" Width="40" />
        <cc:Check ID="Active" runat="server" Text="Active" />
    </asp:Panel>
    <cc:NavigationPanel ID="NavigationPanel_" runat="server" ScriptManagerID="ScriptManager1" style="position:absolute; top:110pt; left:0pt;" />
</asp:Content>
