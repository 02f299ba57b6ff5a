using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using DataBaseEngine;
using System.Collections.Generic;
using System.Text;

namespace TemplateEngine
{
    /// <summary>
    /// A class impelements a form that we draw before "start continuously".
    /// </summary>
    public class DrawForm
    {
        /// <summary>
        /// cph receives the generated row panels. baseform is the designed template panel, copied
        /// per row and then hidden.
        /// </summary>
        private ContentPlaceHolder cph;
        private Panel baseform;

        public DrawForm(ContentPlaceHolder cph_, Panel baseform_)
        {
            cph = cph_;
            baseform = baseform_;
        }

        /// <summary>
        /// The method creates a "continuous form" 
        /// </summary>
        /// <param name="max_">Count rows that will be created</param>
        public void DrawContinuousForm(string max_)
        {
            int max;
            // TryParse leaves max at 0 for null or non-numeric input, so no rows are drawn and the
            // template is just hidden.
            int.TryParse(max_, out max);

            //---The template forms it's base forms, we need to create a 
            //----count of rows and organize the form
            double iout = 0;
            baseform.Visible = true;
            for (int i = 0; i < max; i++)
            {
                Panel panel = new Panel();//---Create new empty template
                panel.ApplyStyle(baseform.ControlStyle);

                int start, end;
                string content = baseform.Attributes["style"];//---Get a style from built original form---

                if (!String.IsNullOrEmpty(content))
                {
                    if (iout > 0)
                    {//---We don't rewrite a first row---
                        // With a template Height of 50, the rows get the template's top, then
                        // 51pt, then 102pt: the accumulated heights plus one per row after the
                        // first.
                        if (Internal.FindStartEnd(content, "top:", out start, out end))
                        {
                            content = content.Remove(start, end - start + 1);
                            content = content.Insert(start, "top:" + (++iout) + "pt;");
                        }
                    }
                    // margin-bottom is dropped on every row except the last, which keeps the
                    // template's value.
                    if (Internal.FindStartEnd(content, "margin-bottom:", out start, out end))
                    {//---We need to remove a space of last row
                        if (i + 1 == max)
                        {//--Check end row
                            int startsymb = content.IndexOf(":", start);
                            string forvalue = content.Substring(startsymb, end - startsymb);//---Save value in "forvalue"
                            content = content.Remove(start, end - start);//---remove a tag "margin-bottom"
                            content = content.Insert(start, "margin-bottom" + forvalue);
                        }  //---Take off range in end string  
                        else content = content.Remove(start, end - start + 1);
                    }
                }//end null check

                panel.Attributes["style"] = content;//---Write ready style---
                panel.ID = baseform.ID + i.ToString();

                // panel.Controls[j] lines up with baseform.Controls[j] only because each pass adds
                // exactly one control.
                for (int j = 0; j < baseform.Controls.Count; j++)
                {
                    if (!(baseform.Controls[j] is UpdatePanel))
                    {
                        //-----We have static content
                        panel.Controls.Add((Control)CloneObject(baseform.Controls[j]));
                        // Row suffixes keep IDs distinct, for example "txtName" becomes "txtName2"
                        // in row 2.
                        panel.Controls[j].ID = !String.IsNullOrEmpty(baseform.Controls[j].ID) ? baseform.Controls[j].ID + i.ToString() : ""; //---We settled a ID name according to index
                    }
                    else
                    {
                        // Update panels are not cloned. A new one is created and its template
                        // content is copied recursively with the same suffix.
                        UpdatePanel upanel = new UpdatePanel();//----Create new update panel for container.
                        upanel.ID = !String.IsNullOrEmpty(baseform.Controls[j].ID) ? baseform.Controls[j].ID + i.ToString() : "";//---Replaced ID Name
                        ReplaceAllID(((UpdatePanel)baseform.Controls[j]).ContentTemplateContainer.Controls,
                                                                     upanel.ContentTemplateContainer.Controls,
                                                                     i.ToString());
                        panel.Controls.Add(upanel);
                    }
                }
                cph.Controls.Add(panel);//----Deliver a current panel---

                iout += baseform.Height.Value;
            }
            baseform.Visible = false;//----Erase a base panel

        }

        /// <summary>
        /// Clones each control, suffixes non-empty IDs and recurses into children. The style
        /// attribute is copied by hand because Attributes has no setter, so CloneObject skips it.
        /// </summary>
        private void ReplaceAllID(ControlCollection source, ControlCollection dest, string id)
        {
            for (int i = 0; i < source.Count; i++)
            {
                dest.Add((Control)CloneObject(source[i]));//-----Only clone method----
                dest[i].ID = !String.IsNullOrEmpty(source[i].ID) ? source[i].ID + id : "";//---Replaced ID Name
                //---It's for correct width---
                if (source[i] is WebControl)
                    ((WebControl)dest[i]).Attributes["style"] = ((WebControl)source[i]).Attributes["style"];

                if (source[i].HasControls())//Find subControls in the Controls collection.
                    ReplaceAllID(source[i].Controls, dest[i].Controls, id);

            }//---For cycle----
        }

        /// <summary>
        /// Shallow copy made through a public parameterless constructor and every public writable
        /// property. Reference-typed values are shared between the source and the copy.
        /// </summary>
        private object CloneObject(object o)
        {
            Type t = o.GetType();
            System.Reflection.PropertyInfo[] pi = t.GetProperties();

            object p = t.InvokeMember("",
              System.Reflection.BindingFlags.CreateInstance, null, o, null);

            foreach (System.Reflection.PropertyInfo piValue in pi)
                if (piValue.CanWrite)
                    piValue.SetValue(p, piValue.GetValue(o, null), null);

            return p;
        }

        /// <summary>
        /// Replaces the template with a new panel holding a GridView over db.GetTable. Only the
        /// background colour, which becomes the header colour, and the style are carried over.
        /// </summary>
        public void DrawGridForm(RequireDB db, ArrayList xmldata)
        {
            //-----We use a Background color only---
            //-----Save after by changed object------
            System.Drawing.Color color = baseform.BackColor;
            string content = baseform.Attributes["style"];
            //------Delete old baseform
            baseform.Visible = false;
            baseform.ID = null;
            //------Create new base form
            baseform = new Panel();
            baseform.ID = Internal.BodyWebFormTag;
            baseform.Attributes["style"] = content;
            UpdatePanel updApanel = new UpdatePanel();
            updApanel.ID = "BodyAjaxForm";
            GridView gridview = new GridView();
            //-------Get a list of field names--

            string cstrFields = this.GetFields(xmldata);
            gridview.DataSource = db.GetTable(cstrFields);
            gridview.BackColor = System.Drawing.Color.White;
            gridview.HeaderStyle.BackColor = color;
            gridview.DataBind();

            updApanel.ContentTemplateContainer.Controls.Add(gridview);
            baseform.Controls.Add(updApanel);
            cph.Controls.Add(baseform);
        }

        /// <summary>
        /// Joins the non-null FieldName values with commas, for example "Id,Name". An empty list
        /// gives "".
        /// </summary>
        private string GetFields(ArrayList xmldata)
        {
            StringBuilder builder = new StringBuilder();

            foreach (Hashtable hash in xmldata)
                if (hash["FieldName"] != null)
                    builder.AppendFormat("{0},", hash["FieldName"]);

            return builder.ToString().TrimEnd(',');
        }

        public void SetFocusToPanel() { }
        public void SetFocusToRow() { }
    }

}
