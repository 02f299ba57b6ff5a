/*
 * Builds a record navigation bar that works through a page's ScriptManager. It holds an optional
 * order link, a page-number box between first/previous and next/last/star image buttons, a label
 * showing MaxRows, and a link back to the main page. The buttons change the box's value in the
 * browser through script functions that OnPreRender registers, and each button is registered for
 * asynchronous postback. CreateControlHierarchy keeps the Next and Previous buttons in fields so
 * OnPreRender can write their client IDs into the scripts. On first requests it also writes the
 * embedded images to an img folder beside the forms path, which the button URLs point to.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.IO;
using CtrlCollection.Properties;
using System.Security.Cryptography;

namespace CtrlCollection
{
    public class NavigationPanel : CompositeControl
    {
        /// <summary>
        /// Both panels show by default. The string setters ShowButtonsPanel and CupiMenya turn them
        /// off through bool.Parse, which accepts only true or false in any letter case and throws
        /// on anything else.
        /// </summary>
        private bool bShowButtonsPanel = true;
        private bool bShowOrderPanel = true;
        /// <summary>
        /// Null until CreateControlHierarchy builds the buttons panel; PageNumber and OnPreRender
        /// check for that.
        /// </summary>
        private TextBox rowIndex;
        private ImageButton ButtonNext;
        private ImageButton ButtonPrev;


        public string ScriptManagerID
        {
            get { return (String)ViewState["DynamicScriptID"]; }
            set { ViewState["DynamicScriptID"] = value; }
        }

        public string MaxRows
        {
            get { return (String)ViewState["MaxRows"]; }
            // Clearing ChildControlsCreated makes the next EnsureChildControls rebuild the bar, so
            // the label and the script calls pick up the new maximum.
            set { ViewState["MaxRows"] = value; ChildControlsCreated = false; }
        }

        public string ShowButtonsPanel
        {
            set { bShowButtonsPanel = bool.Parse(value); }
        }

        public string CupiMenya
        {
            set { bShowOrderPanel = bool.Parse(value); }
        }

        /// <summary>
        /// Falls back to "1" when the box does not exist. That happens when the buttons panel is
        /// hidden, the ScriptManager is not found, or children are not built yet.
        /// </summary>
        public string PageNumber
        {
            get 
            {
                if (rowIndex != null)
                    return rowIndex.Text;
                return "1";
            }
        }

        public Bitmap GetLoaderImage
        {
            get { return Resources.loader; }
        }

        /// <summary>
        /// Builds a button's onclick script, passing the box id as a bare script name that the
        /// browser resolves to the element with that id. Example: uid "ctl00_Nav_PageNumber" gives
        /// "javascript:GoFirst(ctl00_Nav_PageNumber);". The Last, Next and star variants also pass
        /// MaxRows, e.g. "GoNext(ctl00_Nav_PageNumber,20)".
        /// </summary>
        protected string ButtonFirst_Click(string uid)
        {
            return string.Format("javascript:GoFirst({0});",uid);
        }

        protected string ButtonLast_Click(string uid)
        {
            return string.Format("javascript:GoLast({0},{1});",uid, MaxRows);
        }

        protected string ButtonPrev_Click(string uid)
        {
            return string.Format("javascript:GoPrev({0});", uid);
        }

        protected string ButtonNext_Click(string uid)
        {
            return string.Format("javascript:GoNext({0},{1});", uid, MaxRows);
        }

        protected string ButtonAster_Click(string uid)
        {
            return string.Format("javascript:GoAster({0},{1});", uid, MaxRows);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Empty ids when the buttons panel was not built; the scripts are still registered,
            // with empty ids inside.
            string btnNextId = (ButtonNext != null) ? ButtonNext.ClientID : "",
                   btnPrevId = (ButtonPrev != null) ? ButtonPrev.ClientID : "";

            ClientScriptManager cs = this.Page.ClientScript;

            String goFirstScript = "function GoFirst(control1) { document.getElementById('" + btnNextId + "').disabled = ''; control1.value = 1; }";
            // Each function is registered under a fixed key and type, and ClientScriptManager
            // keeps only the first block registered with a given key, so a page gets one copy of
            // each function. GoFirst sets the box to 1 and re-enables Next.
            cs.RegisterClientScriptBlock(typeof(Button), "GoFirstScriptFunction", goFirstScript, true);

            // GoLast sets the box to the maximum and re-enables Previous.
            String goLastScript = "function GoLast(control1,maxvalue) { document.getElementById('" + btnPrevId + "').disabled = ''; control1.value = maxvalue; }";
            cs.RegisterClientScriptBlock(typeof(Button), "GoLastScriptFunction", goLastScript, true);

            // GoNext reads the box as a number, takes its absolute value and adds one. Past the
            // maximum it clamps and disables Next; otherwise it enables Next. It always enables
            // Previous. Example: box 3 with maximum 3 gives 4, so the box stays 3 and Next is
            // disabled.
            String goNextScript = "function GoNext(control1,maxvalue) { var tmp = control1.value; tmp = Math.abs(tmp); ++tmp; if (tmp > maxvalue) { document.getElementById('" + btnNextId
                + "').disabled = 'disabled'; control1.value = maxvalue; } else { document.getElementById('" + btnNextId
                + "').disabled = ''; control1.value = tmp; } document.getElementById('" + btnPrevId + "').disabled = ''; }";
            cs.RegisterClientScriptBlock(typeof(Button), "GoNextScriptFunction", goNextScript, true);

            // GoPrev mirrors GoNext at the lower end: box 1 gives 0, so the box is set to 1 and
            // Previous is disabled.
            String goPrevScript = "function GoPrev(control1) { var tmp = control1.value; tmp = Math.abs(tmp); --tmp; if (tmp < 1) { document.getElementById('" + btnPrevId + "').disabled = 'disabled'; control1.value = 1; } else { document.getElementById('"
                + btnPrevId + "').disabled = ''; control1.value = tmp; } document.getElementById('" + btnNextId + "').disabled = ''; }";
            cs.RegisterClientScriptBlock(typeof(Button), "GoPrevScriptFunction", goPrevScript, true);

            // GoAster clamps a typed value into the range 1 to maximum, disabling the button at
            // whichever bound was crossed; a value in range enables both buttons. Example: typed
            // -7 becomes 7, then clamps to the maximum if that is 5.
            String goAsterScript = "function GoAster(control1,maxvalue) { var tmp = control1.value; tmp = Math.abs(tmp); if (tmp > maxvalue) { document.getElementById('" + btnNextId
                + "').disabled = 'disabled'; control1.value = maxvalue; } else if (tmp < 1) { document.getElementById('" + btnPrevId
                + "').disabled = 'disabled'; control1.value = 1; } else { document.getElementById('" + btnPrevId + "').disabled = ''; document.getElementById('" + btnNextId + "').disabled = ''; control1.value = tmp; } }";
            cs.RegisterClientScriptBlock(typeof(Button), "GoAsterScriptFunction", goAsterScript, true);

            base.OnPreRender(e);
        }

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            this.Controls.Clear();
            CreateControlHierarchy();
        }

        private string CreateImgFolder()
        {
            // Cuts the current request's physical folder just after the last "\forms" separator,
            // keeping the trailing backslash. Example: "C:\site\forms\Orders" becomes "C:\site\"
            // and then "C:\site\img". Without a "\forms" segment LastIndexOf returns -1, the
            // string is emptied, and the result is the relative "img".
            string pathImg = HttpContext.Current.Server.MapPath("");
            pathImg = pathImg.Remove(pathImg.LastIndexOf("\\forms") + 1);
            pathImg = Path.Combine(pathImg, "img");

            if (!Directory.Exists(pathImg))
                Directory.CreateDirectory(pathImg);

            return pathImg;
        }

        private void CreateLinks(string path2img)
        {
            // Writes the normal and pressed image of each button as PNG, overwriting the files
            // each time it runs.
            Resources.aster.Save(Path.Combine(path2img, "aster.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.first.Save(Path.Combine(path2img, "first.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.last.Save(Path.Combine(path2img, "last.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.next.Save(Path.Combine(path2img, "next.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.prev.Save(Path.Combine(path2img, "prev.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.aster_push.Save(Path.Combine(path2img, "aster_push.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.first_push.Save(Path.Combine(path2img, "first_push.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.last_push.Save(Path.Combine(path2img, "last_push.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.next_push.Save(Path.Combine(path2img, "next_push.png"), System.Drawing.Imaging.ImageFormat.Png);
            Resources.prev_push.Save(Path.Combine(path2img, "prev_push.png"), System.Drawing.Imaging.ImageFormat.Png);
        }

        private void CreateLoader(string path2img)
        {
            Resources.loader.Save(Path.Combine(path2img, "loader.gif"), System.Drawing.Imaging.ImageFormat.Gif);
        }

        protected void CreateControlHierarchy()
        {
            // Searches the whole page for the ScriptManager by ID. Without it, only
            // ChildControlsCreated is set and the panel renders as an empty div.
            ScriptManager smLooked = Find(this.Page, ScriptManagerID) as ScriptManager;

            if (!this.Page.IsPostBack)
            {
                string path2img = CreateImgFolder();
                CreateLinks(path2img);
                CreateLoader(path2img);
            }

            if (smLooked != null)
            {
                if (bShowOrderPanel)
                {
                    this.Controls.Add(new LiteralControl("<center>"));

                    LinkButton lbOrder = new LinkButton();
                    lbOrder.ID = "OrderFullVersion";
                    lbOrder.BackColor = Color.Yellow;
                    lbOrder.ForeColor = Color.Red;
                    lbOrder.Width = Unit.Percentage(100);
                    lbOrder.Text = "Order Full Version";
                    // Registered for asynchronous postback, like every button below, so its click
                    // posts back through the ScriptManager asynchronously.
                    smLooked.RegisterAsyncPostBackControl(lbOrder);
                    lbOrder.TabIndex = -1;
                    this.Controls.Add(lbOrder);
                    
                    this.Controls.Add(new LiteralControl("</center>"));

                    this.Controls.Add(new LiteralControl("<br />"));
                }

                string AbsoluteUrl = HttpContext.Current.Request.Url.AbsoluteUri;
                AbsoluteUrl = AbsoluteUrl.Remove(AbsoluteUrl.LastIndexOf("/forms") + 1);

                if (bShowButtonsPanel) {

                    string imgPath = AbsoluteUrl + "img/";

                    //create page number entry text box
                    rowIndex = new TextBox();
                    rowIndex.ID = "PageNumber";
                    rowIndex.Text = "1";
                    rowIndex.TabIndex = -1;
                    // The box is added to this control before UniqueID is read, so the id carries
                    // this naming container's prefix. '$' is swapped for '_' to match the client
                    // id the scripts use. The box is removed and added again below so it sits
                    // between Previous and Next.
                    this.Controls.Add(rowIndex);

                    string uid = rowIndex.UniqueID.Replace('$', '_');

                    //create "first record" button
                    ImageButton ButtonFirst = new ImageButton();
                    ButtonFirst.ID = "ButtonFirst";
                    ButtonFirst.AlternateText = "|<";
                    ButtonFirst.Attributes.Add("onmousedown", "this.src='" + imgPath + "first_push.png'");
                    ButtonFirst.Attributes.Add("onmouseup", "this.src='" + imgPath + "first.png'");
                    ButtonFirst.ImageUrl = imgPath + "first.png";

                    ButtonFirst.OnClientClick = ButtonFirst_Click(uid);
                    ButtonFirst.TabIndex = -1;

                    smLooked.RegisterAsyncPostBackControl(ButtonFirst);

                    //create "previous record" button
                    ButtonPrev = new ImageButton();
                    ButtonPrev.ID = "ButtonPrev";
                    // Previous starts disabled because the box starts at 1.
                    ButtonPrev.Attributes.Add("disabled", "disabled");
                    ButtonPrev.AlternateText = "<";
                    ButtonPrev.Attributes.Add("onmousedown", "this.src='" + imgPath + "prev_push.png'");
                    ButtonPrev.Attributes.Add("onmouseup", "this.src='" + imgPath + "prev.png'");
                    ButtonPrev.ImageUrl = imgPath + "prev.png";

                    ButtonPrev.OnClientClick = ButtonPrev_Click(uid);
                    ButtonPrev.TabIndex = -1;

                    smLooked.RegisterAsyncPostBackControl(ButtonPrev);

                    //create "last record" button
                    ImageButton ButtonLast = new ImageButton();
                    ButtonLast.ID = "ButtonLast";
                    ButtonLast.AlternateText = ">|";
                    ButtonLast.Attributes.Add("onmousedown", "this.src='" + imgPath + "last_push.png'");
                    ButtonLast.Attributes.Add("onmouseup", "this.src='" + imgPath + "last.png'");
                    ButtonLast.ImageUrl = imgPath + "last.png";

                    ButtonLast.OnClientClick = ButtonLast_Click(uid);
                    ButtonLast.TabIndex = -1;

                    smLooked.RegisterAsyncPostBackControl(ButtonLast);

                    //create "next record" button
                    ButtonNext = new ImageButton();
                    ButtonNext.ID = "ButtonNext";
                    ButtonNext.AlternateText = ">";
                    ButtonNext.Attributes.Add("onmousedown", "this.src='" + imgPath + "next_push.png'");
                    ButtonNext.Attributes.Add("onmouseup", "this.src='" + imgPath + "next.png'");
                    ButtonNext.ImageUrl = imgPath + "next.png";

                    ButtonNext.OnClientClick = ButtonNext_Click(uid);
                    ButtonNext.TabIndex = -1;

                    smLooked.RegisterAsyncPostBackControl(ButtonNext);

                    //create "*" button
                    ImageButton ButtonAster = new ImageButton();
                    ButtonAster.ID = "ButtonAster";
                    ButtonAster.AlternateText = ">*";
                    ButtonAster.Attributes.Add("onmousedown", "this.src='" + imgPath + "aster_push.png'");
                    ButtonAster.Attributes.Add("onmouseup", "this.src='" + imgPath + "aster.png'");
                    ButtonAster.ImageUrl = imgPath + "aster.png";

                    ButtonAster.OnClientClick = ButtonAster_Click(uid);
                    ButtonAster.TabIndex = -1;

                    smLooked.RegisterAsyncPostBackControl(ButtonAster);

                    //label 
                    Label lbl = new Label();
                    lbl.ID = "LabelAll";
                    lbl.Text = MaxRows;
                    lbl.TabIndex = -1;
                    // Not kept in view state, so the label shows the MaxRows value of the current
                    // build.
                    lbl.EnableViewState = false;


                    this.Controls.Remove(rowIndex);
                    this.Controls.Add(new LiteralControl("Record:"));
                    this.Controls.Add(ButtonFirst);
                    this.Controls.Add(ButtonPrev);
                    this.Controls.Add(rowIndex);
                    this.Controls.Add(ButtonNext);
                    this.Controls.Add(ButtonLast);
                    this.Controls.Add(ButtonAster);

                    this.Controls.Add(new LiteralControl(" Of: "));

                    this.Controls.Add(lbl);
                    this.Controls.Add(new LiteralControl("<br />"));
                }


                LinkButton lb = new LinkButton();
                lb.ID = "GoToMainPage";
                lb.PostBackUrl = AbsoluteUrl;
                lb.Text = "Go to main page";
                smLooked.RegisterAsyncPostBackControl(lb);
                lb.TabIndex = -1;
                this.Controls.Add(lb);
            }

            ChildControlsCreated = true;
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        /// <summary>
        /// Depth-first search from C that returns the first control whose ID equals ControlName,
        /// checking a parent before its children; it returns null if none matches.
        /// </summary>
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
