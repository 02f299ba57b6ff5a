using System;
using System.Web.UI.WebControls;

namespace TemplateEngine
{
    /// <summary>
    /// We define internal constant for forms architecture
    /// It's allow us don't spend a more time and to be flexible.
    /// </summary>
    public class Internal
    {
        /// <summary>
        /// Is navigation panel id name we have the database for xml 
        /// </summary>
        public const string NavigationPanelTag = "NavigationPanel_";
        /// <summary>
        /// For the porpose we need to use a master page, we must specify the id name for fast access. 
        /// </summary>
        public const string BodyContentTag = "BodyContent";
        /// <summary>
        /// All forms will be created inside this control's panel
        /// </summary>
        public const string BodyWebFormTag = "BodyWebForm";

        /// <summary>
        /// Finds second in first ignoring case, then the first ';' at or after it, so a whole CSS
        /// declaration can be cut out. Example: "width:1px;height:2px;" and "height" give start 10
        /// and end 20. With no match or no ';' after it, both are 0 and false is returned. first
        /// must not be null.
        /// </summary>
        public static bool FindStartEnd(string first, string second, out int start, out int end)
        {
            start = first.IndexOf(second, StringComparison.OrdinalIgnoreCase);

            if (start >= 0)
                if ((end = first.IndexOf(";", start)) > 0)
                    return true;

            start = end = 0;
            return false;
        }

        /// <summary>
        /// Splits on ';' and keeps empty pieces, so "a;;b" gives three items, an empty string gives
        /// one empty item, and a trailing ';' adds an empty last item.
        /// </summary>
        public static ListItem[] GetValueList(string content)
        {   //---Split a content of retrun by db to receive list
            string[] splitChars = content.Split(';');
            ListItem[] listarray = new ListItem[splitChars.Length];
            int i = 0;

            foreach (string item in splitChars)
            {
                listarray[i++] = new ListItem(item);
            }
            return listarray;
        }

        /// <summary>
        /// These numbers are compared as text against the SourceType values read from the XML form
        /// data, so they must not change.
        /// </summary>
        public enum SourceType
        {
            Field = 1,
            Const = 2,
            Formula = 3,
            FieldList = 4,
            ValueList = 5,
            TableOrQuery = 6,
            NotParsedFunction = 8
        }
        /// <summary>
        /// Compared as "D" strings with ControlType from the XML, for example ListBox as "110".
        /// </summary>
        public enum ControlType
        {
            Label = 100,
            CheckBox = 106,
            GroupBox = 107,
            BoundImage = 108,
            TextBox = 109,
            ListBox = 110,
            ComboBox = 111
        }
    }
}
