/*
 * Reads settings.xml from the folder of the page being requested and turns it into a list of
 * control bindings. The file must have a Form element, whose RecordSet and FormType attributes are
 * stored for the read-only properties. After it come Var elements, each leading straight into a
 * Field element, and each pair becomes one Hashtable in the returned list. RecordSet and FormType
 * stay empty strings until GetXmlData has run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Web;

namespace DataBaseEngine
{
    public class XmlEngine
    {
        private string xmlfilename = "settings.xml";
        private string strRecordSet = "";
        private string strFormType = "";

        public string RecordSet
        {
            get
            {
                return strRecordSet;
            }
        }

        public string FormType
        {
            get
            {
                return strFormType;
            }
        }

        public ArrayList GetXmlData()
        {
            string formFolder = HttpContext.Current.Request.PhysicalPath;
            // Cuts the path after its last separator, so a\forms\page.aspx becomes a\forms\ and
            // settings.xml is looked for beside the page.
            formFolder = formFolder.Remove(formFolder.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
            string xmlfilewithp = formFolder + xmlfilename;

            // The names go into a table shared with the reader, so the reader returns these same
            // string instances and the ReferenceEquals checks below can compare names by
            // reference.
            NameTable nt = new NameTable();
            object Form = nt.Add("Form");
            object Control = nt.Add("Var");
            object Field = nt.Add("Field");

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.NameTable = nt;
            settings.IgnoreWhitespace = true;
            ArrayList ControlStringProperties = new ArrayList();
            
            using (XmlReader r = XmlReader.Create(xmlfilewithp, settings))
            {
                // Parse the file.
                r.ReadToFollowing(Form.ToString());
                
                // If there is no Form element, ReadToFollowing leaves the reader at the end, where
                // the name is empty, so this check throws.
                if (!object.ReferenceEquals(Form, r.LocalName))
                {
                    throw new Exception(string.Format("settings.xml file without \"{0}\"!", Form));
                }
                strRecordSet = r.GetAttribute("RecordSet");
                strFormType = r.GetAttribute("FormType");

                try
                {
                    while (r.Read())
                    {
                        if (r.NodeType == XmlNodeType.Element)
                        {
                            Hashtable CSProperties = new Hashtable();
                            // Each element the loop meets must be a Var. Field is consumed by the
                            // inner Read, so the next element expected is the following Var, and
                            // an element with any other name throws.
                            if (!object.ReferenceEquals(Control, r.LocalName))
                            {
                                throw new Exception(string.Format("settings.xml file without \"{0}\"!", Control));
                            }
                            CSProperties["ControlType"] = r.GetAttribute("Type");
                            CSProperties["ControlName"] = r.GetAttribute("Name");

                            // The node right after Var must be its Field child; because whitespace
                            // is ignored, no text node sits between them. If the file ends here,
                            // the loop stops and the unfinished pair is not added.
                            if (!r.Read()) break;

                            if (!object.ReferenceEquals(Field, r.LocalName))
                            {
                                throw new Exception(string.Format("settings.xml file without \"{0}\"!", Field));
                            }
                            // An attribute missing from the element is stored as a null value
                            // under its key.
                            CSProperties["Source"] = r.GetAttribute("Source");
                            CSProperties["SourceType"] = r.GetAttribute("SourceType");
                            CSProperties["FieldName"] = r.GetAttribute("Name");

                            if (CSProperties.Count > 0) ControlStringProperties.Add(CSProperties);
                        }
                    }
                }
                catch (XmlException e)
                {
                    // Only XmlException is wrapped here; the plain Exceptions thrown for a missing
                    // Var or Field pass through unchanged.
                    throw new Exception(String.Format("Error reading XML file: {0}.\n{1}", e.SourceUri, e.Message));
                }
            }

            return ControlStringProperties;
        }

    }
}
