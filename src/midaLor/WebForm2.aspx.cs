/*
 * Counts the words typed into a text area when the button is pressed and shows the number in an
 * input box. The nested classes give the shape of a search response: a header with status, timing
 * and query parameters, and a body with hit count, offset and documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Principal;

namespace midaLor
{
    public partial class WebForm2 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Postback events fire after Page_Load, so wiring the handler here on every load lets
            // the click be handled.
            btnCount.ServerClick += btnCount_ServerClick;
        }
      



        public void btnCount_ServerClick(object sender, EventArgs e)
        {
            string my_text = txtWords.InnerText; // if text area has runat server tag
            int count = WordsCount(my_text);
            txtCount.Value = count.ToString();
        }
        /// <summary>
        /// Counts the words, the runs between whitespace. For example "a b  c" gives 3. A null
        /// string throws before any count is made.
        /// </summary>
        public int WordsCount(string str)
        {
            return str.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
        }




        public class HadoopResp
        {
            public HadoopRespHead responseHeader;
            public HadoopRespBody response;
        }

        public class HadoopRespHead
        {
            public string status;
            public string QTime;

            /// <summary>
            /// The @ lets the member be named params, a C# keyword, so it matches that key in the
            /// response.
            /// </summary>
            public HadoopParams @params { get; set; }
        }

        public class HadoopRespBody
        {
            public int numFound;
            public int start;

            /// <summary>
            /// Each entry keeps only ID and UNIQUEID of a document.
            /// </summary>
            public List<HDocs> docs;
        }
        public class HadoopParams
        {
            public string fl;
            public string q;
            public string wt;
        }

        public class HDocs
        {
            public string ID;
            public string UNIQUEID;

        }



    }
}
