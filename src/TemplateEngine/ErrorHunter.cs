using System;
using System.Web;
using System.Text;

namespace TemplateEngine
{
    /// <summary>
    /// Writes the messages of unhandled errors to the response.
    /// </summary>
    class ErrorHunter : IHttpModule
    {
        private HttpApplication _application;

        public void Init(HttpApplication application)
        {
            _application = application;

            // Setup interest in OnError events.
            _application.Error += new EventHandler(ErrorHandler);
        }

        /// <summary>
        /// Runs on every unhandled application error. The error is cleared and its message written
        /// only when there is no second-level inner exception; otherwise it is left in place for
        /// the normal error handling.
        /// </summary>
        private void ErrorHandler(Object sender, EventArgs e)
        {
            bool writeError = true;
            // Get ref to error.
            Exception exc = _application.Server.GetLastError();

            StringBuilder strBuild = new StringBuilder();
            // Use first inner exception as it is most likely more descriptive
            if (exc.InnerException != null)
            {
                // The outer message is used only when there is no inner exception.
                strBuild.Append(exc.InnerException.Message);

                // Check for second inner exception as it may be more descriptive
                if (exc.InnerException.InnerException != null)
                {
                    strBuild.AppendFormat(" {0}", exc.InnerException.InnerException.Message);
                    writeError = false;
                }
            }
            else strBuild.Append(exc.Message);
            //---Write all errors that is written in code behind-------
            if (writeError)
            {
                // Clearing the error stops the default error page, so the encoded message below
                // becomes the response.
                _application.Server.ClearError();//---Clear error----
                // Line breaks become spaces so the message stays on one line; HtmlEncode then
                // keeps any markup in it from rendering.
                strBuild = strBuild.Replace("\r\n", " ");//----Remove substring for visual erorr--
                _application.Context.Response
                    .Write(HttpUtility.HtmlEncode(strBuild.ToString()));
            }
        }

        public void Dispose() { }
    }
}
