/*
 * Draws a plain line or box in HTML: Type "Line" renders an hr element, and any other value
 * renders a div, styled by one inline style string. Position, size, border and background values
 * are kept under their own view-state keys rather than in the control's style, so they reach the
 * output only through the string that CreateControlHierarchy builds. That string is built only on
 * the first request; on a postback CreateChildControls returns at once.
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
    public class DrawLineRectangle: CompositeControl
    {
        public DrawLineRectangle()
        {
            Type = "";
            Left = Unit.Empty;
            Top = Unit.Empty;
            Width = Unit.Empty;
            Height = Unit.Empty;
            BorderWidth = Unit.Empty;
            BorderColor = Color.Transparent;
            BackColor = Color.Transparent;
            BorderStyle = "";
        }

        public string Type
		{
            get { return (string)ViewState["FigureType"]; }
            set { ViewState["FigureType"] = value; }
		}

        public Unit Left
        {
            get { return (Unit)ViewState["FigureLeft"]; }
            set { ViewState["FigureLeft"] = value; }
        }

        public Unit Top
        {
            get { return (Unit)ViewState["FigureTop"]; }
            set { ViewState["FigureTop"] = value; }
        }

        public override Unit Width
        {
            get { return (Unit)ViewState["FigureWidth"]; }
            set { ViewState["FigureWidth"] = value; }
        }

        public override Unit Height
        {
            get { return (Unit)ViewState["FigureHeight"]; }
            set { ViewState["FigureHeight"] = value; }
        }

        public override Color BorderColor
        {
            get { return (Color)ViewState["FigureColor"]; }
            set { ViewState["FigureColor"] = value; }
        }

        public override Unit BorderWidth
        {
            get { return (Unit)ViewState["FigureBwidth"]; }
            set { ViewState["FigureBwidth"] = value; }
        }

        /// <summary>
        /// Hides the base enum property with a string; CreateControlHierarchy overwrites it with
        /// the CSS keyword it maps to.
        /// </summary>
        public string BorderStyle
        {
            get { return (string)ViewState["FigureBstyle"]; }
            set { ViewState["FigureBstyle"] = value; }
        }

        public override Color BackColor
        {
            get { return (Color)ViewState["FigureBcolor"]; }
            set { ViewState["FigureBcolor"] = value; }
        }

        protected override void CreateChildControls()
        {
            if (Page.IsPostBack) return;

            base.CreateChildControls();
            this.Controls.Clear();
            CreateControlHierarchy();
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                if (Type == "Line") return HtmlTextWriterTag.Hr;
                else return HtmlTextWriterTag.Div;
            }
        }

        protected void CreateControlHierarchy()
        {
            // Offsets are relative to where the element would normally flow. Example: Left 10px,
            // Top 5px, Width 100px give "position:relative; left:10px; top:5px; width:100px; ".
            string textToAttributeStyle = String.Format("position:relative; left:{0}; top:{1}; width:{2}; ",
                Left.ToString(), Top.ToString(), Width.ToString());

            // A line gets no height; its thickness comes only from the border.
            if (Type != "Line")
                textToAttributeStyle += String.Format("height:{0}; ", Height.ToString());

            // Maps descriptive names to CSS keywords: "Dashes", "Dash Dot" and "Short Dashes"
            // become dashed, while "Dots", "Dash Dot Dot" and "Sparse Dots" become dotted.
            // Anything else, including the empty default, becomes solid.
            switch (BorderStyle)
            {
                case "Dashes": case "Dash Dot": case "Short Dashes":
                    BorderStyle = "dashed";
                    break;
                case "Dots": case "Dash Dot Dot": case "Sparse Dots":
                    BorderStyle = "dotted";
                    break;
                default: BorderStyle = "solid"; break;
            }

            // Each side repeats the same color as ColorTranslator renders it, the same width and
            // the mapped style.
            textToAttributeStyle += String.Format("border-top:{0} {1} {2}; ", ColorTranslator.ToHtml(BorderColor), BorderWidth, BorderStyle);
            textToAttributeStyle += String.Format("border-left:{0} {1} {2}; ", ColorTranslator.ToHtml(BorderColor), BorderWidth, BorderStyle);
            textToAttributeStyle += String.Format("border-right:{0} {1} {2}; ", ColorTranslator.ToHtml(BorderColor), BorderWidth, BorderStyle);
            textToAttributeStyle += String.Format("border-bottom:{0} {1} {2}; ", ColorTranslator.ToHtml(BorderColor), BorderWidth, BorderStyle);
            textToAttributeStyle += String.Format("background-color:{0}", ColorTranslator.ToHtml(BackColor));

            this.Attributes.Add("style", textToAttributeStyle);

            // Marks children as built so EnsureChildControls does not call CreateChildControls
            // again on this request.
            ChildControlsCreated = true;
        }
    }
}
