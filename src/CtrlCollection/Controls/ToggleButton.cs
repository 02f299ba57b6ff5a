/*
 * Button that flips its border style on each click before raising Click. Inset becomes Outset, and
 * any other style, unset included, becomes Inset, so the look shows a pressed state.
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
    public class ToggleButton : Button
    {
        protected override void OnClick(EventArgs e)
        {
            if (this.BorderStyle == BorderStyle.Inset)
            {
                this.BorderStyle = BorderStyle.Outset;
            }
            else
            {
                this.BorderStyle = BorderStyle.Inset;
            }

            base.OnClick(e);
        }
    }
}
