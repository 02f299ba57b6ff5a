/*
 * Page helper that lists each subfolder of the folder named by the Path2Forms app setting as a
 * link to the page of the same name inside it. The links are joined by "<br />", and an empty
 * string is returned when the folder is missing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Configuration;

namespace MenuShowEngine
{
    public class FormsList : Page
    {
        protected string PrintLinks()
        {
            string strBuffer = "";

            string path2forms = ConfigurationManager.AppSettings["Path2Forms"];
            string realPath2forms = Server.MapPath(path2forms);

            if (Directory.Exists(realPath2forms))
            {
                string[] directories = Directory.GetDirectories(realPath2forms);

                foreach (string directory in directories)
                {
                    string formName = directory.Remove(0, directory.LastIndexOf(Path.DirectorySeparatorChar) + 1);

                    HyperLink hl = new HyperLink();
                    hl.Text = formName;
                    // Example: setting "forms" and folder "Orders" give
                    // "./forms/Orders/Orders.aspx".
                    hl.NavigateUrl = "./" + path2forms + "/" + formName + "/" + formName + ".aspx";

                    StringWriter sw = new StringWriter();
                    HtmlTextWriter htw = new HtmlTextWriter(sw);
                    hl.RenderControl(htw);

                    // InnerWriter is the StringWriter, whose text is the rendered anchor.
                    strBuffer += htw.InnerWriter + "<br />";
                }
            }

            return strBuffer;
        }
    }
}
