/*
 * Lets a user enter four identifiers, run a distribution for them, and then see two database
 * result tables filtered by the auto id. Button1_Click passes the identifiers to
 * Distributions.GetDistributedData and then calls fillTable. fillTable loads two configured
 * queries, runs each through a DBReader, and renders each result as an ASP.NET Table in
 * PlaceHolder1 and PlaceHolder2. Other handlers delete every row of both tables in one
 * transaction, or fetch content database details through a service client.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using midaLor.SocialMedia;
using evmeNia.Classes;
using OA.DB;
namespace midaLor
{
    public class Distributions1 : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HtmlInputText instanceID;
        protected HtmlInputText functionID;
        protected HtmlInputText moduleID;
        protected HtmlInputText autoID;
        protected Button Button1;
        protected PlaceHolder PlaceHolder2;
        protected PlaceHolder PlaceHolder1;
        protected PlaceHolder PlaceHolder3;
        /// <summary>
        /// Helper instances created with each page object; Button4_Click uses both to build the
        /// service client and query it.
        /// </summary>
        public evmeNia.Classes.Utils utils = new evmeNia.Classes.Utils();
        public evmeNia.Classes.XMLProcessor xmlP = new evmeNia.Classes.XMLProcessor();

        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime dateTime = DateTime.Now;
            string DateString = dateTime.ToString("MM/dd/yyyy");
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Distributions distributions = new Distributions();
            evmeNia.Common.SoapCredentials sREC = new evmeNia.Common.SoapCredentials();
            evmeNia.Classes.Media metaDataD = new evmeNia.Classes.Media();

            // The Value of each text input is read on postback and passed on without checks; empty
            // strings go through unchanged.
            string instanceId = instanceID.Value;
            string moduleId = moduleID.Value;
            string functionId = functionID.Value;
            string autoId = autoID.Value;

            // Exceptions from the distribution call are caught and dropped, so fillTable below
            // still runs and the tables show whatever state the database holds for this auto id.
            try
            {
                distributions.GetDistributedData(instanceId, functionId, moduleId, autoId);
            }
            catch (Exception)
            {
            }

            fillTable(autoId);

        }
        /// <summary>
        /// Rebuilds both result tables from scratch. Query text comes from configuration by key,
        /// and the %AUTO_ID% and %CONDITION% markers are replaced before each query runs.
        /// </summary>
        protected void fillTable(string autoID)
        {
            // Clearing first keeps a second click from stacking new tables under the old ones.
            PlaceHolder1.Controls.Clear();
            PlaceHolder2.Controls.Clear();
            String strSQL_SM_AUDIT = evmeNia.Classes.CONF.GetQueryFromXML("SELECT_SM_AUDIT");
            String strSQL_SM_DATA_PROCESS = evmeNia.Classes.CONF.GetQueryFromXML("SELECT_SM_DATA_PROCESS");
            
            // A non-empty autoID is parsed as a long and written back from the number, so only the
            // formatted number reaches the SQL text. For example, "42" gives " AND D.AUTO_ID =
            // 42", and "abc" fails to parse and gives " AND D.AUTO_ID = 0", which matches whatever
            // rows have auto id 0.
            if ((autoID != null) && (autoID != ""))
            {
                long autoNumber;
                if (!long.TryParse(autoID, out autoNumber)) autoNumber = 0;
                autoID = autoNumber.ToString();

                strSQL_SM_AUDIT = strSQL_SM_AUDIT.Replace("%AUTO_ID%", autoID);
                strSQL_SM_AUDIT = strSQL_SM_AUDIT.Replace("%CONDITION%", " AND D.AUTO_ID = " + autoID);

                strSQL_SM_DATA_PROCESS = strSQL_SM_DATA_PROCESS.Replace("%AUTO_ID%", autoID);
                strSQL_SM_DATA_PROCESS = strSQL_SM_DATA_PROCESS.Replace("%CONDITION%", " AND D.AUTO_ID = " + autoID);
            }
            else
            {
                // With no auto id, only %CONDITION% is replaced, with a single space, so both
                // queries run without the auto id filter.
                strSQL_SM_AUDIT = strSQL_SM_AUDIT.Replace("%CONDITION%", " ");
                strSQL_SM_DATA_PROCESS = strSQL_SM_DATA_PROCESS.Replace("%CONDITION%", " ");
            }
            Table table = null;
            TableRow tr = null;
            TableCell tc = null;

            // Reads SM_AUDIT results. The code expects at least seven columns, read by index 0 to
            // 6.
            DBReader dbR = new DBReader(evmeNia.Classes.CONF.APP_DBENGINE  , evmeNia.Classes.CONF.APP_FTDBCON   , false, strSQL_SM_AUDIT , 0, null);
            int rowsCount = dbR.RecordsCount;

            table = new Table();
            table.Width = Unit.Percentage(100);
            int i = 0;
            try
            {
                if (dbR.RecordsCount > 0)
                {
                    // The header row is built while reading the first record, because column names
                    // come from the open reader. When RecordsCount is 0 no rows are added, and an
                    // empty table is still placed on the page.
                    while (dbR.Read())
                    {
                        if (i == 0)
                        {
                            tr = new TableRow();
                            tr.BackColor = Color.Gray;
                            tc = new TableCell();
                            tc.Text = dbR.GetName(0);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(1);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(2);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(3);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(4);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(5);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(6);
                            tr.Controls.Add(tc);
                            table.Controls.Add(tr);
                        }
                        tr = new TableRow();

                        tc = new TableCell();
                        tc.Text = dbR.GetString(0);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(1);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(2);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(3);
                        // The whole row turns red when the fourth column's text is anything other
                        // than "0". The comparison is on the string, so "0.0" or " 0" also turn it
                        // red.
                        if (dbR.GetString(3) != "0") tr.BackColor = Color.Red;
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(4);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(5);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(6);
                        tr.Controls.Add(tc);
                        
                        table.Controls.Add(tr);
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // The reader is closed even if a read throws. Rows added before the error stay in
                // the table, which is still shown below.
                dbR.Close();
            }
            PlaceHolder1.Controls.Add(table);

            // Second pass, the same as the first, over the data process query. It expects five
            // columns, indexes 0 to 4.
            dbR = new DBReader(evmeNia.Classes.CONF.APP_DBENGINE  , evmeNia.Classes.CONF.APP_FTDBCON   , false, strSQL_SM_DATA_PROCESS , 0, null);
            rowsCount = dbR.RecordsCount;

            table = new Table();
            table.Width = Unit.Percentage(100);
            i = 0;
            try
            {
                if (dbR.RecordsCount > 0)
                {
                    while (dbR.Read())
                    {
                        if (i == 0)
                        {
                            tr = new TableRow();
                            tr.BackColor = Color.Gray;
                            tc = new TableCell();
                            tc.Text = dbR.GetName(0);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(1);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(2);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(3);
                            tr.Controls.Add(tc);
                            tc = new TableCell();
                            tc.Text = dbR.GetName(4);
                            tr.Controls.Add(tc);
                            table.Controls.Add(tr);
                        }
                        tr = new TableRow();

                        tc = new TableCell();
                        tc.Text = dbR.GetString(0);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(1);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(2);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(3);
                        tr.Controls.Add(tc);
                        tc = new TableCell();
                        tc.Text = dbR.GetString(4);
                        tr.Controls.Add(tc);

                        table.Controls.Add(tr);

                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                dbR.Close();
            }
            // PlaceHolder1 holds the audit table and PlaceHolder2 the data process table. Both are
            // cleared at the top of this method.
            PlaceHolder2.Controls.Add(table);

        }

        /// <summary>
        /// Deletes every row from SM_AUDIT and SM_DATA_PROCESS with no filter. Both statements
        /// share one transaction, so either both tables are emptied or neither is.
        /// </summary>
        protected void Button2_Click(object sender, EventArgs e)
        {
            DBAccess dbac = new DBAccess(evmeNia.Classes.CONF.APP_DBENGINE  , evmeNia.Classes.CONF.APP_FTDBCON  );
            dbac.BeignTransaction();
            string strSQL_SM_AUDIT = "DELETE FROM [FT_LIVE_1].[dbo].[SM_AUDIT]";
            string strSQL_SM_DATA_PROCESS = "DELETE FROM [FT_LIVE_1].[dbo].[SM_DATA_PROCESS]";
           try
            {
                dbac.ExecCommand(strSQL_SM_AUDIT);
                dbac.ExecCommand(strSQL_SM_DATA_PROCESS);
                dbac.CommitTranaction();

            }
            catch (Exception)
            {
                // Any failure in either delete or in the commit rolls back both. The exception is
                // not reported to the page.
                dbac.RollBackTransaction();
            }
            finally
            {
                // The connection object is disposed whether the commit or the rollback ran.
                dbac.Dispose();
            }
        }

        protected void Button3_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds a service client through utils and asks xmlP to fill a new Media object from it.
        /// Any exception is caught and not shown.
        /// </summary>
        protected void Button4_Click(object sender, EventArgs e)
        {
            Service svc = utils.PrepareClient();
            Medias m = new Medias();

            evmeNia.Common.SoapCredentials sREC = new evmeNia.Common.SoapCredentials();

            evmeNia.Classes.Media metaDataD = new evmeNia.Classes.Media();

            try
            {
                xmlP.GetContentDBDetails(svc, metaDataD);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
