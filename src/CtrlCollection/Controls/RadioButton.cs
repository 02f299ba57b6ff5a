/*
 * Radio button that posts back on every change. When Group holds the ID of a Panel, it unchecks
 * every other CheckBox directly in that Panel before raising the base event. RadioButton derives
 * from CheckBox, so the test catches sibling radios and plain check boxes alike.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace CtrlCollection
{
    public class Radio : RadioButton
    {
        public Radio()
        {
            Group = "";
            AutoPostBack = true;
        }

        public string Group
		{
            get { return (String)ViewState["GroupBox"]; }
            set { ViewState["GroupBox"] = value; }
		}

        protected override void OnCheckedChanged(EventArgs e)
        {
            CheckOnOff();
            base.OnCheckedChanged(e);
        }

        private void CheckOnOff()
        {
            if (!String.IsNullOrEmpty(Group))
            {
                Panel looked = (Panel)Find(this.Page, Group);

                // Only direct children of the Panel are scanned; the Panel itself can be anywhere
                // in the page, found depth-first by Find.
                for (int i = 0; i < looked.Controls.Count; ++i)
                    if (looked.Controls[i] is CheckBox && looked.Controls[i] != this)
                    {
                        CheckBox cb = (CheckBox)looked.Controls[i];
                        cb.Checked = false;
                    }
            }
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
