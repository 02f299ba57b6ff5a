<%@ Page Language="C#" MasterPageFile="~/Site.master" Inherits="TemplateEngine.WebSitePage" %>
<script runat="server">
    // The form's own code: Person.aspx?row=last opens on the last record
    protected void Page_PreInit(object sender, EventArgs e)
    {
        GoToMaxRow = Request.QueryString["row"] == "last";
    }
</script>
<asp:Content ContentPlaceHolderID="BodyContent" runat="server">
    <asp:UpdatePanel ID="BodyAjaxForm" runat="server">
        <ContentTemplate>
            <asp:Panel ID="BodyWebForm" runat="server" BackColor="#E0E8F0" style="position:relative; width:480pt;">
                Record ID: <asp:Label ID="PersonID" runat="server" /><br />
                Name: <asp:TextBox ID="PersonName" runat="server" />
                Age: <asp:TextBox ID="Age" runat="server" />
                Twice: <asp:TextBox ID="AgeTwice" runat="server" Text="=[Age]*2" /><br />
                <cc:Check ID="Active" runat="server" Text="Active" />
                City: <asp:DropDownList ID="City" runat="server" /><br />
                <asp:Panel ID="ShiftGroup" runat="server" GroupingText="Shift">
                    <cc:Radio ID="ShiftDay" runat="server" Group="ShiftGroup" Text="Day" />
                    <cc:Radio ID="ShiftEvening" runat="server" Group="ShiftGroup" Text="Evening" />
                    <cc:Check ID="ShiftNight" runat="server" Group="ShiftGroup" Text="Night" />
                </asp:Panel>
                <asp:Panel ID="Options" runat="server" GroupingText="Options">
                    <cc:Check ID="OptionA" runat="server" Group="Options" Text="A" />
                    <cc:Check ID="OptionB" runat="server" Group="Options" Text="B" />
                    <cc:Radio ID="OptionC" runat="server" Group="Options" Text="C" />
                    <cc:Radio ID="OptionD" runat="server" Group="Options" Text="D" />
                </asp:Panel>
                <asp:ListBox ID="CityList" runat="server" Rows="4" />
                <asp:ListBox ID="FieldList" runat="server" Rows="4" />
                <asp:ListBox ID="ColourList" runat="server" Rows="4" />
                <asp:Image ID="Photo" runat="server" Width="32" Height="32" /><br />
                <cc:DrawLineRectangle ID="Line" runat="server" Type="Line" Width="300pt" BorderWidth="1pt" BorderColor="Gray" />
                <cc:TabPanel ID="Tabs" runat="server" MasterID="Pages" />
                <asp:MultiView ID="Pages" runat="server" ActiveViewIndex="0">
                    <asp:View ID="Main" runat="server">The main page</asp:View>
                    <asp:View ID="Notes" runat="server">The notes page</asp:View>
                </asp:MultiView>
                <cc:ToggleButton ID="Toggle" runat="server" Text="Toggle" BorderStyle="Outset" />
                <cc:DrawLineRectangle ID="Frame" runat="server" Type="Rectangle" Width="300pt" Height="12pt" BorderWidth="2pt" BorderColor="Navy" BackColor="LightYellow" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <cc:NavigationPanel ID="NavigationPanel_" runat="server" ScriptManagerID="ScriptManager1" />
</asp:Content>
