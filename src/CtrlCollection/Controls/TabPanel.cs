/*
 * Draws one button per View of the MultiView whose ID is MasterID, labelled with the view's ID,
 * and switches views when one is clicked. The active view's button is light gray with no command;
 * the others are dark gray and carry their index as CommandArgument. The click handler sets
 * ActiveViewIndex on the MultiView held in a field, then rebuilds the buttons so the colors
 * follow.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

namespace CtrlCollection
{
    public class TabPanel : CompositeControl
    {
        private MultiView mv;

        public TabPanel()
        {
            MasterID = "";
        }

        public string MasterID
        {
            get { return (String)ViewState["TabMasterID"]; }
            set { ViewState["TabMasterID"] = value; }
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            this.Controls.Clear();
            CreateControlHierarchy();
        }

        protected void CreateControlHierarchy()
        {
            mv = (MultiView)Find(this.Page, MasterID);

            if (mv != null)
            {
                // Example: three views with view 1 active give clickable buttons 0 and 2 with
                // arguments "0" and "2"; with no active view (-1), every button is clickable.
                for (int i = 0; i < mv.Views.Count; ++i)
                {
                    if (i == mv.ActiveViewIndex)
                    {
                        Button lb = new Button();
                        lb.Width = Unit.Point(50);
                        lb.BackColor = Color.LightGray;
                        lb.ForeColor = Color.White;
                        lb.BorderStyle = BorderStyle.None;
                        lb.Text = mv.Views[i].ID;
                        this.Controls.Add(lb);
                    }
                    else
                    {
                        Button lb = new Button();
                        lb.BorderStyle = BorderStyle.None;
                        lb.Width = Unit.Point(50);
                        lb.BackColor = Color.DarkGray;
                        lb.ForeColor = Color.White;
                        lb.Text = mv.Views[i].ID;
                        lb.CommandName = "Link";
                        lb.CommandArgument = i.ToString();
                        // The buttons get no explicit ID, so a click's event reaches this handler
                        // only if the next request builds the same number of buttons in the same
                        // order.
                        lb.Command += new CommandEventHandler(LinkButton_Command);

                        this.Controls.Add(lb);
                    }
                }
            }

            ChildControlsCreated = true;
        }

        private void LinkButton_Command(object sender, CommandEventArgs e)
        {
            mv.ActiveViewIndex = int.Parse(e.CommandArgument.ToString());
            RecreateChildControls();
        }

        Control Find(Control C, String ControlName)
        {
            if (C.ID == ControlName) return C;

            foreach (Control c in C.Controls)
            {
                Control Found = Find(c, ControlName);
                if (Found != null) return Found;
            }

            return null;
        } 
    }
}
