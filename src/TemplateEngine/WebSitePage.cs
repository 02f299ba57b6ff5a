using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Collections;
using CtrlCollection;
using DataBaseEngine;
using System.Data;
using System.IO;

namespace TemplateEngine
{
    /// <summary>
    /// The "WebSitePage" class implements a our template engine
    /// this all, we can make connection with DB, fill and update and Select controls
    /// </summary>

    public class WebSitePage : System.Web.UI.Page
    {

        //--------Per request---------------
        //-----Each request has its own conection (not reference to share)-----
        RequireDB db;
        //--------Our DB connection-----------
        ArrayList xmldata;
        //-------Information by DB-----------
        DataBaseEngine.XmlEngine xmlengine;
        //-------The form's settings by Xml file-----------


        /// <summary>
        /// Get's back value by DB
        /// </summary>
        /// <param name="fieldname">The field is mentioned in the xml.</param>
        /// <returns>The value is dependent on DataType</returns>
        public object GetField(string fieldname)
        {
            // db is created in Page_Load, so this method and the two query methods below return
            // null if called before it.
            if (db != null)
                return db.GetField(fieldname);
            return null;
        }

        /// <summary>
        /// The method hepls to find rows 
        /// </summary>
        /// <param name="sql">The sql need to be compatible with full spec by DB.</param>
        /// <returns>Data set with rows and difficult information about.</returns>
        public DataSet RunSQLQuery(string sql)
        {
            if (db != null)
                return db.RunSQLQuery(sql);
            return null;
        }

        /// <summary>
        /// The method runs a command on the DB.
        /// </summary>
        /// <param name="sql">The sql need to be compatible with full spec by DB.</param>
        /// <returns>The result of the command</returns>
        public object RunSQLCommand(string sql)
        {
            if (db != null)
                return db.RunSQLCommand(sql);
            return null;
        }

        private NavigationPanel navpanel;
        /// <summary>
        /// A derived page sets this before Page_Load to open on the last row. It is read only on
        /// the first request and then reset.
        /// </summary>
        private bool bEnd = false;

        /// <summary>
        /// We need to know that's a last row, because it affects on rows counting.  
        /// </summary>
        public bool GoToMaxRow
        {
            get { return bEnd; }
            set { bEnd = value; }
        }

        /// <summary>
        /// The main load method
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The panel must exist before CreateLoaderImage, which reads its loader image size.
            navpanel = (NavigationPanel)Find(this.Page, Internal.NavigationPanelTag);
            CreateLoaderImage();
            //----Setup countrol such as bg image layout-----
            SetupTiledImages();
            //------Create connection with DB by DBClassFactory--------
            DataBaseEngine.DBClassFactory factory = new DataBaseEngine.DBClassFactory();
            // A new connection and new XML data are built on every request, postbacks included.
            db = factory.CreateConnection();
            //-----Create structure and information base on Xml file-----
            xmlengine = new DataBaseEngine.XmlEngine();
            // TableName must be set before SetMaxRows and before any row is read.
            xmldata = xmlengine.GetXmlData();
            //-----Setup table name by Xml file-------
            db.TableName = xmlengine.RecordSet;
            //--------Application not in PostBack mode--------------
            if (!this.IsPostBack)
            {
                //----Setup Loader image for Ajax requests-----
                SetupLoaderImage();
                //----You can difine your own setings for your specific browser,
                //-------the browser needs to be added on web.config
                SettingsForBrowsers();
                //---Setup all rows accourding to parameter in sql query
                SetMaxRows();
                //---The property is used anywhere, it's an exception for procedure "SetMaxRows()"
                //---when we call the method, it will show us real number row without this property
                if (!GoToMaxRow)
                    CurrentRow = 0;//reset all
                else
                {
                    int max;
                    // Rows are zero-based, so MaxRows "25" gives row 24. Zero or non-numeric text
                    // gives row 0.
                    int.TryParse(navpanel.MaxRows, out max);
                    CurrentRow = max > 0 ? max - 1 : 0;//go to end.
                    GoToMaxRow = false;
                }
                //---Draw base structure of data
                DrawForms();
                //---Fill by DB information
                FillForms();
            }//postback mode  
            else Refresh();
        }

        /// <summary>
        /// The method make response to our client browser
        /// </summary>
        private void Refresh()
        {
            // PageNumber is one-based, so "3" selects row 2 and empty text selects row 0.
            // FillForms is not called on postback.
            int num;
            int.TryParse(navpanel.PageNumber, out num);
            CurrentRow = num > 0 ? num - 1 : 0;//go to a current page number.
            DrawForms();
        }

        /// <summary>
        /// The reference allow to used class that derived from WebSitePage 
        /// to get belong control by ID.
        /// </summary>
        /// <param name="C">The control where the search starts.</param>
        /// <param name="ControlName">ID name difine in the class "Internal" as a constant.</param>
        /// <returns>The found control</returns>
        public Control Find(Control C, string ControlName)
        {
            //--We check that's the last a control's text of Xml element "Name"--
            if (C.ID == ControlName)
                return C;
            //-If we have more once, index will be always belong the last------
            foreach (Control sub in C.Controls)
            {
                // Depth-first, so the first match in tree order wins when IDs repeat; null when
                // nothing matches.
                Control foundControl = Find(sub, ControlName);
                if (foundControl != null) return foundControl;
            }

            return null;
        }

        /// <summary>
        /// From this property we can be received setting now count rows and
        /// usean in another anywhere.        
        /// </summary>
        private int CurrentRow
        {
            //---We control over the read function of all property
            get
            {
                // Reads as 0 and ignores writes while there is no connection.
                if (db == null) return 0;
                return db.CurrentRow;
            }
            set
            {
                if (db != null)
                    db.CurrentRow = value;
            }

        }


        /// <summary>
        /// The method creates all needs forms.
        /// </summary>
        private void DrawForms()
        {
            // Type "1" is continuous and "2" is grid. Both need a master page holding the
            // BodyContent placeholder plus the BodyWebForm panel. Any other type is drawn as a
            // simple form straight from the current row.
            DrawForm draw_form = null;
            //---we are created the form panel if it's "continuous form" or "grid form"
            if (xmlengine.FormType == "1" || xmlengine.FormType == "2")
            {
                ContentPlaceHolder cph = (ContentPlaceHolder)Master.FindControl(Internal.BodyContentTag);
                Panel baseform = (Panel)Find(this.Page, Internal.BodyWebFormTag);
                draw_form = new DrawForm(cph, baseform);
            }

            if (xmlengine.FormType == "1")//continuous form
            {
                //---We have a estimate maxrow when Page is loaded.
                //---we create the same UI (report row) from "-max_" to "+max_"              
                if (draw_form != null)
                    draw_form.DrawContinuousForm(navpanel.MaxRows);
            }
            else if (xmlengine.FormType == "2")//grid form
            {
                if (draw_form != null)
                    draw_form.DrawGridForm(db, xmldata);
            }
            else ReloadAllValuesFromDBToElements("");//simple form
            //--Reload information of each control by DB

        }

        /// <summary>
        /// This method fills all the created form of query information from database
        /// </summary>
        private void FillForms()
        {
            //---we are created the form panel if it's "continuous form" or "grid form"
            if (xmlengine.FormType == "1" || xmlengine.FormType == "2")
            {
                ContentPlaceHolder cph = (ContentPlaceHolder)Master.FindControl(Internal.BodyContentTag);
                Panel baseform = (Panel)Find(this.Page, Internal.BodyWebFormTag);
                new DrawForm(cph, baseform);
            }

            if (xmlengine.FormType == "1")//continuous form
            {
                //----!Key notes: we use "max rows" for loop "for" that we create the form.
                //--In another words, the forms has different index's in this control's text.
                for (int i = 0; i < int.Parse(navpanel.MaxRows); i++)
                {
                    // Each pass fills the controls with suffix i ("Name0", "Name1", ...) from the
                    // current row. MaxRows is parsed on every pass and must be numeric, which
                    // SetMaxRows guarantees on the first request.
                    InitializeCollections(i.ToString());
                    ReloadAllValuesFromDBToElements(i.ToString());
                    // Advancing after the fill is what makes the next suffix read the next record.
                    CurrentRow++;
                    //--The control's text has been replaced at "++", then Fill method 
                    //--will be known to use a different row.
                    //--we go to next row.
                }
            }
            else if (xmlengine.FormType != "2")//simple form again grid form
            {
                // Grid forms are not filled here; only DrawGridForm receives the data for them.
                InitializeCollections("");
                ReloadAllValuesFromDBToElements("");
            }

        }

        /// <summary>
        /// The size of image can be difined in the pases.
        /// </summary>
        private void CreateLoaderImage()
        {
            string path = HttpContext.Current.Request.Url.AbsoluteUri;
            // Keeps the URL up to and including the slash before the last "/forms", so a path
            // ending in "/app/forms/a.aspx" keeps "/app/". Without "/forms", Remove(0) leaves an
            // empty path and the image URL becomes relative.
            path = path.Remove(path.LastIndexOf("/forms") + 1);
            Panel panel = new Panel();

            panel.BackImageUrl = path + "img/loader.gif";
            // SetupLoaderImage looks the panel up by this ID; it stays hidden until the
            // begin-request script shows it.
            panel.ID = "LoaderID";
            panel.Attributes.Add("style", "position:absolute;top:0;left:0;display:none");
            panel.Height = navpanel.GetLoaderImage.Height;
            panel.Width = navpanel.GetLoaderImage.Width;
            //---Searching "UpdatePanel" for Ajax initialize.
            UpdatePanel pagepanel = (UpdatePanel)Find(this.Page, "BodyAjaxForm");
            // Without the BodyAjaxForm UpdatePanel the loader is not added, and SetupLoaderImage
            // then registers no script.
            if (pagepanel == null) return;
            pagepanel.ContentTemplateContainer.Controls.Add(panel);

        }

        /// <summary>
        /// We get a total number of rows
        /// </summary>
        private void SetMaxRows()
        {
            if (navpanel == null)
                throw new ApplicationException("You must have a Navigation control in your page.");

            // Stays "0" when TableName is empty.
            navpanel.MaxRows = "0";

            // A name containing "SELECT" (case-sensitive) is treated as a query and counted by
            // fetching all its rows; anything else is counted with COUNT(*).
            if (db.TableName.Contains("SELECT"))
            {
                DataSet ds = db.RunSQLAndGetFields("");
                navpanel.MaxRows = ds.Tables[0].Rows.Count.ToString();
            }
            else if (!String.IsNullOrEmpty(db.TableName))
                navpanel.MaxRows = db.RunSQLCommand("SELECT COUNT(*) FROM " + db.TableName).ToString();

        }

        /// <summary>
        /// Initiaze all a value's list for each control that we are created.
        /// </summary>
        /// <param name="index">Index is used for continuous form, in another cases, it's null or other index equalent to "0"</param>
        private void InitializeCollections(string index)
        {
            //-----We find the all controls that are created------------------

            foreach (System.Collections.Hashtable hash in xmldata)
            {
                //---It's for listbox and comboboy controls------
                ListControl listbox = null;

                //---It's for listbox control------
                if (hash["ControlType"].ToString() == Internal.ControlType.ListBox.ToString("D"))
                    listbox = (ListBox)this.Find(this.Page, hash["ControlName"].ToString() + index);
                //---It's for combobox control------
                else if (hash["ControlType"].ToString() == Internal.ControlType.ComboBox.ToString("D"))
                    listbox = (DropDownList)this.Find(this.Page, hash["ControlName"].ToString() + index);

                // Only list and combo boxes get items. Items are appended, so a second call for
                // the same controls duplicates them.
                if (listbox == null) continue;
                //---create the value list-----
                if (hash["SourceType"].ToString() == Internal.SourceType.TableOrQuery.ToString("D"))
                {
                    // Table-or-query and field-list sources come from the database as one
                    // ';'-separated string; a value list is split from the XML text itself.
                    string tableorquery = db.GetTableOrQuery(hash["Source"].ToString());
                    listbox.Items.AddRange(Internal.GetValueList(tableorquery));
                }
                else if (hash["SourceType"].ToString() == Internal.SourceType.ValueList.ToString("D"))
                {
                    listbox.Items.AddRange(Internal.GetValueList(hash["Source"].ToString()));
                }
                else if (hash["SourceType"].ToString() == Internal.SourceType.FieldList.ToString("D"))
                {
                    string fields_name = db.GetFieldList(hash["Source"].ToString());
                    listbox.Items.AddRange(Internal.GetValueList(fields_name));
                }
            }
        }

        /// <summary>
        /// The method to inquire the data base to reload all information 
        /// </summary>
        /// <param name="index">Index is used for continuous form, in another cases, it's null or other index equalent to "0"</param>
        private void ReloadAllValuesFromDBToElements(string index)
        {
            foreach (System.Collections.Hashtable hash in xmldata)
            {
                //--If there is no a field name, we don't need a go ahead
                if (hash["FieldName"] == null) continue;

                // Entries without FieldName are not bound. ControlType text that is neither a name
                // nor a number makes Enum.Parse throw, and an undefined number matches no case.
                switch ((Internal.ControlType)Enum.Parse(typeof(Internal.ControlType), hash["ControlType"].ToString()))
                {
                    //---It's a list box, we don't need a list box by DB
                    case Internal.ControlType.ListBox: continue;
                    //---Update the text box by a current DB row--------
                    case Internal.ControlType.TextBox: if (hash["SourceType"] != null &&
                                                      (hash["SourceType"].ToString() == ((int)Internal.SourceType.NotParsedFunction).ToString()
                                                      || hash["SourceType"].ToString() == ((int)Internal.SourceType.Formula).ToString()))
                            continue;

                        // Text boxes and labels whose source is Formula (3) or NotParsedFunction
                        // (8) are left untouched. A missing control is skipped, so a misspelt
                        // ControlName leaves that field unshown.
                        TextBox txtbox = (TextBox)this.Find(this.Page, hash["ControlName"].ToString() + index);
                        //----If we are not found control that's a big problem.....
                        //-----It is mistake, for example if you spell on Xml a control name, it's absolutly a "null exception"
                        if (txtbox == null) continue;
                        //-----Get a field to DB-----
                        object retvalue = db.GetField(hash["FieldName"].ToString());
                        // A null field shows as empty text.
                        txtbox.Text = retvalue != null ? retvalue.ToString() : "";
                        break;

                    case Internal.ControlType.Label: if (hash["SourceType"] != null &&
                                                       (hash["SourceType"].ToString() == ((int)Internal.SourceType.NotParsedFunction).ToString()
                                                       || hash["SourceType"].ToString() == ((int)Internal.SourceType.Formula).ToString()))
                            continue;

                        Label label = (Label)this.Find(this.Page, hash["ControlName"].ToString() + index);
                        if (label == null) continue;
                        //-----Get a field to DB-----
                        object retlabel = db.GetField(hash["FieldName"].ToString());
                        label.Text = retlabel != null ? retlabel.ToString() : "";
                        break;

                    //---It's a group box, we update a selected current field-----
                    case Internal.ControlType.GroupBox: Panel groupbox = (Panel)this.Find(this.Page, hash["ControlName"].ToString() + index);

                        if (groupbox == null) continue;
                        //-----Get a field to DB-----
                        object retvalue1 = db.GetField(hash["FieldName"].ToString());
                        // The field holds the number of the selected option. Each check box in the
                        // group is checked only when its own XML FieldName parses to that number.
                        // A null or non-numeric field gives 0.
                        int selected_id = 0;

                        if (retvalue1 != null)
                            int.TryParse(retvalue1.ToString(), out selected_id);

                        foreach (Control item in groupbox.Controls)
                        {
                            if (item is CheckBox)
                            {
                                foreach (System.Collections.Hashtable h in xmldata)
                                {
                                    // Check box IDs are matched against ControlName without the
                                    // index suffix.
                                    if (h["ControlName"].ToString() == item.ID)
                                    {
                                        int field_number;
                                        int.TryParse(h["FieldName"].ToString(), out field_number);

                                        if (field_number == selected_id)
                                            ((CheckBox)item).Checked = true;
                                        else ((CheckBox)item).Checked = false;
                                    }
                                }
                            }
                        }
                        break;
                    //---It's a check box control, that need to be updated-----
                    case Internal.ControlType.CheckBox: Check checkbox = (Check)this.Find(this.Page, hash["ControlName"].ToString() + index);

                        // Check boxes in a group are set by the group box case instead.
                        if (checkbox == null || !String.IsNullOrEmpty(checkbox.Group)) continue;

                        object returnvalue_bool = db.GetField(hash["FieldName"].ToString());
                        bool returnbool = false;
                        if (returnvalue_bool != null)
                            bool.TryParse(returnvalue_bool.ToString(), out returnbool);

                        checkbox.Checked = returnbool;
                        break;

                    //---It's combo box, we need to select a current value by a given fieldname.
                    case Internal.ControlType.ComboBox: DropDownList combobox = (DropDownList)this.Find(this.Page, hash["ControlName"].ToString() + index);
                        if (combobox == null) continue;
                        //-----Get a field to DB-----
                        object retvalue_int = db.GetField(hash["FieldName"].ToString());
                        int retInt = 0;
                        if (retvalue_int != null)
                            int.TryParse(retvalue_int.ToString(), out retInt);

                        // The field is used as the item position, not the item value; null or
                        // non-numeric text selects index 0.
                        combobox.SelectedIndex = retInt;
                        break;

                    case Internal.ControlType.BoundImage: Image image = (Image)this.Find(this.Page, hash["ControlName"].ToString() + index);

                        if (image != null)
                        {
                            // Setup temporary image forlder
                            string virtualPath = "~/" + "tmp";
                            // Images are written once per control and row into ~/tmp, and they are
                            // reused while the file exists, so later changes to the stored bytes
                            // are not picked up. The folder must already exist.
                            string folderPath = Request.MapPath(virtualPath);
                            // Check new file by data base =====
                            string filepath = image.UniqueID + CurrentRow.ToString();
                            folderPath += "/" + filepath;

                            FileInfo info = new FileInfo(folderPath);

                            if (!info.Exists)
                            {
                                byte[] data = db.GetField(hash["FieldName"].ToString()) as byte[];
                                FileStream stream =
                                    new FileStream(folderPath, FileMode.Create);
                                BinaryWriter writer = new BinaryWriter(stream);
                                // A null or non-byte[] field still creates an empty file, which is
                                // then reused.
                                if (data != null) writer.Write(data);
                                writer.Close();
                                stream.Close();
                            }
                            // End ==========

                            image.ImageUrl = virtualPath + "/" + filepath;
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Setup custom settings
        /// </summary>
        private void SettingsForBrowsers()
        {
            // For IE6 only, the first height declaration in the DIV_BG_IMAGE style is replaced by
            // an expression that follows the window height. The panel must have a style attribute.
            if (Request.Browser.Type == "IE6")
            {
                Panel panel = (Panel)this.Page.Form.FindControl("DIV_BG_IMAGE");
                if (panel != null)
                {
                    string content = panel.Attributes["style"];
                    int start, end;
                    if (Internal.FindStartEnd(content, "height", out start, out end))
                    {
                        // end - start + 1 also removes the ';', and the inserted text supplies its
                        // own.
                        content = content.Remove(start, end - start + 1);
                        content = content.Insert(start, "height: expression(documentElement.clientHeight);");
                    }
                    panel.Attributes["style"] = content;
                }
            }//------------
        }

        /// <summary>
        /// Setup Loader image
        /// </summary>
        private void SetupLoaderImage()
        {
            // Needs both the BodyContent placeholder and the LoaderID panel added by
            // CreateLoaderImage.
            ContentPlaceHolder cph = (ContentPlaceHolder)Find(this.Page, Internal.BodyContentTag);
            if (cph == null) return;
            //=====Finds a Loader id in code behind=====
            Control loaderimage = Find(this.Page, "LoaderID");
            if (loaderimage == null) return;
            // The script shows the loader when an async postback starts and hides it when it ends,
            // finding it by its client ID.
            string scriptText = "<script type=\"text/javascript\">\n";        //---We can't forget use Script tag
            //------------We use function Register----------------
            scriptText += ("Sys.WebForms.PageRequestManager.getInstance().add_endRequest(EndRequestHandler);\n");
            scriptText += ("Sys.WebForms.PageRequestManager.getInstance().add_beginRequest(BeginRequestHandler);\n");
            //=========Implemented funcitons=========
            //-------Show-----
            scriptText += ("function BeginRequestHandler(sender, args)\n {\n");
            scriptText += ("var loadr = document.getElementById('" + loaderimage.ClientID + "');\n");
            scriptText += ("loadr.style.display = \"block\";\n }\n");
            //---------------
            //-------Hide-----
            scriptText += ("function EndRequestHandler(sender, args)\n {\n");
            scriptText += ("var loadr = document.getElementById('" + loaderimage.ClientID + "');\n");
            scriptText += ("loadr.style.display = \"none\";\n }\n </" + "script>");
            //========Get a clint script manager that has now permission to write======
            ClientScriptManager cs = cph.Page.ClientScript;
            // The script is registered once per page type under "loaderScript".
            if (cs != null && !cs.IsStartupScriptRegistered(this.GetType(), "loaderScript"))
            {
                cs.RegisterStartupScript(this.GetType(), "loaderScript", scriptText);
            }
        }

        /// <summary>
        /// Setup architecture for Bg's
        /// </summary>
        private void SetupTiledImages()
        {
            //---Search Divitions container
            string divid = (this.Page.Form.FindControl("DIV_BG_IMAGE")) != null ? this.Page.Form.FindControl("DIV_BG_IMAGE").ClientID : "";
            //---Search image's container
            string imgid = (this.Page.Form.FindControl("IMG_BG_IMAGE")) != null ? this.Page.Form.FindControl("IMG_BG_IMAGE").ClientID : "";

            // The background script is emitted only when both DIV_BG_IMAGE and IMG_BG_IMAGE exist.
            // The position comes from the DIV_BG_IMAGE_POS literal and defaults to "center".
            if (!String.IsNullOrEmpty(imgid) &&
                !String.IsNullOrEmpty(divid))
            {
                string imgpos = this.Page.Form.FindControl("DIV_BG_IMAGE_POS") != null ? ((Literal)this.Page.Form.FindControl("DIV_BG_IMAGE_POS")).Text : "center";
                ClientScriptManager cs = Master.Page.ClientScript;
                //-----Find a target who's able to use the script manager-------
                //-----if we take so a few call methods later that we have a exception----
                if (!cs.IsClientScriptBlockRegistered(this.GetType(), "clientScript"))
                {
                    //-----Functions-----------------------------------------------------
                    //-----Call a another script function who's able to control a BG image-----
                    string scriptText = "<script type=\"text/javascript\">\n function ResizeForm() {\n";
                    scriptText += ("CenterZoomBG();\n}\n");
                    //-----Script from built with Browser Compotibility-------
                    //-----On classes BackgroundImage-----
                    scriptText += ("function LoadForm() {\n");
                    // initDHTMLAPI and CenterZoomBG are not defined in this block, so another
                    // script on the page must supply them.
                    scriptText += ("initDHTMLAPI('" + divid + "','" + imgid + "','" + imgpos + "');\nCenterZoomBG();\n}\n</" + "script>");
                    cs.RegisterClientScriptBlock(this.GetType(), "clientScript", scriptText);

                    // Load and resize handlers are attached only when the master page has a
                    // body_id element.
                    HtmlGenericControl htmlControl = Master.FindControl("body_id") as HtmlGenericControl;
                    if (htmlControl != null)
                    {
                        htmlControl.Attributes.Add("onload", "LoadForm()");
                        htmlControl.Attributes.Add("onresize", "ResizeForm()");
                    }
                }
                //--End script function---
            }//--End empty check string params---

        }

    }
}
