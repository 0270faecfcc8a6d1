/*
 * Handles a test page that turns form inputs into a Media object and shows rows from two database
 * tables. Button1 hands the Media to Medias.Process and then calls fillTable. fillTable shows
 * audit rows for the entered auto ID, newest first, and the five most recent data-process rows.
 * Button2 empties both tables in one transaction and redraws them. Button4 passes a prepared
 * SocialMedia client and a Media to xmlP.GetContentDBDetails, and the page is left unchanged.
 * Exceptions from processing are discarded, so the redraw after processing still runs.
 */
using System;
using System.Text;
using evmeNia.Classes;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;


using OA.DB;
using System.Web.Script.Serialization;


namespace midaLor
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        /// <summary>
        /// Created with each page instance, so each postback gets new ones; only Button4 uses them.
        /// </summary>
        public Utils utils = new Utils();
        public XMLProcessor xmlP = new XMLProcessor();

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            Medias proc = new Medias();
            Media md = new Media();


            md.Sm_d_ID = TextBox1.Text;
            md.Auto_ID = TextBox2.Text;
            md.Screen_Name = TextBox3.Text;
            md.Last_Update = TextBox4.Text;
            md.DateFrom = TextBox4.Text;
            md.DateTo = TextBox5.Text;
            md.ModuleID = DropDownList2.SelectedValue;
            md.Function_ID = DropDownList1.SelectedValue;
            md.PostType = DropDownList3.SelectedValue;

            // Data_ID carries the same TextBox2 text as Auto_ID.
            md.Data_ID = TextBox2.Text;

            // Any exception from Process is discarded, so fillTable below still runs and shows
            // whatever rows already exist.
            try
            {
                proc.Process(md);
            }
            catch (Exception ex)
            {
            }
            // Redraws using TextBox2, the same auto ID that was given to Process.
            fillTable(TextBox2.Text);
        }
        /// <summary>
        /// Builds both result tables on each call. It clears the placeholders first, so repeated
        /// postbacks replace the tables instead of stacking new ones under the old.
        /// </summary>
        protected void fillTable(string autoID)
        {
            PlaceHolder1.Controls.Clear();
            PlaceHolder2.Controls.Clear();
            // Doubling single quotes keeps the value inside the SQL literal, so O'Neil becomes
            // 'O''Neil'. A null ID becomes an empty string and matches AUTO_ID=''.
            string strSQL = "SELECT * FROM [SM_AUDIT] WHERE AUTO_ID='" + (autoID ?? "").Replace("'", "''") + "' ORDER BY TIME_STAMP DESC";
            // Ignores the auto ID and returns the five rows with the latest LAST_RUN.
            string strSQL2 = "SELECT TOP 5 * FROM [SM_DATA_PROCESS] ORDER BY LAST_RUN DESC";
            System.Web.UI.WebControls.Table tbl = null;
            System.Web.UI.WebControls.TableRow tr = null;
            System.Web.UI.WebControls.TableCell td = null;

            OA.DB.DBReader rs = new OA.DB.DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, strSQL);
            int iRowCount = rs.RecordsCount;

            tbl = new System.Web.UI.WebControls.Table();
            tbl.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            int iRows = 0;
            try
            {
                // With zero records the loop is skipped, and an empty table with no header is
                // still added to PlaceHolder1.
                if (rs.RecordsCount > 0)
                {
                    while (rs.Read())
                    {
                        // The header row is written once, just before the first data row, from the
                        // reader's column names.
                        if (iRows == 0)
                        {
                            tr = new System.Web.UI.WebControls.TableRow();
                            tr.BackColor = Color.Gray;
                            td = new System.Web.UI.WebControls.TableCell();
                            // The audit table shows columns 1 through 8 and leaves out column 0.
                            // If the result has fewer columns, GetName or GetString throws and the
                            // loop ends. Rows built so far stay in the table added below.
                            td.Text = rs.GetName(1);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(2);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(3);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(4);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(5);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(6);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(7);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(8);
                            tr.Controls.Add(td);

                            tbl.Controls.Add(tr);
                        }
                        tr = new System.Web.UI.WebControls.TableRow();

                        td = new System.Web.UI.WebControls.TableCell();
                        // Cell text is HTML-encoded because TableCell.Text is rendered as markup.
                        // The header names above are written without encoding.
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(1));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(2));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(3));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(4));
                        // Any column-4 value other than the exact string "0" turns the whole row
                        // red. For example, "0" keeps the default colour, while "3" or "" turns it
                        // red.
                        if (rs.GetString(4) != "0")
                            tr.BackColor = Color.Red;
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(5));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(6));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(7));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(8));
                        tr.Controls.Add(td);

                        tbl.Controls.Add(tr);

                        iRows++;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs even after an exception, so the reader is closed before it is replaced for
                // the second query.
                rs.Close();
            }
            // Added after the finally block, so a partly filled table still appears.
            PlaceHolder1.Controls.Add(tbl);


            // Reuses the same variables for the second query; its table shows columns 0 through 4.
            rs = new OA.DB.DBReader(CONF.APP_DBENGINE, CONF.APP_FTDBCON, false, strSQL2);
            iRowCount = rs.RecordsCount;

            tbl = new System.Web.UI.WebControls.Table();
            tbl.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            iRows = 0;
            try
            {
                if (rs.RecordsCount > 0)
                {
                    while (rs.Read())
                    {
                        // As in the first table, the header comes from the first row, so no rows
                        // means no header.
                        if (iRows == 0)
                        {
                            tr = new System.Web.UI.WebControls.TableRow();
                            tr.BackColor = Color.Gray;
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(0);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(1);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(2);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(3);
                            tr.Controls.Add(td);
                            td = new System.Web.UI.WebControls.TableCell();
                            td.Text = rs.GetName(4);
                            tr.Controls.Add(td);

                            tbl.Controls.Add(tr);
                        }
                        tr = new System.Web.UI.WebControls.TableRow();

                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(0));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(1));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(2));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(3));
                        tr.Controls.Add(td);
                        td = new System.Web.UI.WebControls.TableCell();
                        td.Text = HttpUtility.HtmlEncode(rs.GetString(4));
                        tr.Controls.Add(td);

                        tbl.Controls.Add(tr);

                        iRows++;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                rs.Close();
            }
            // PlaceHolder2 gets the data-process table, which is independent of the auto ID.
            PlaceHolder2.Controls.Add(tbl);
        }
        protected void Button2_Click(object sender, EventArgs e)
        {
            OA.DB.DBAccess db = new OA.DB.DBAccess(CONF.APP_DBENGINE, CONF.APP_FTDBCON);

            // Both deletes share one transaction. On an exception the rollback leaves both tables
            // as they were, rather than emptying just one.
            db.BeignTransaction();
            // Names the database and schema in full, while fillTable's queries use bare table
            // names on the same connection settings.
            string strSQL = "DELETE FROM [FT_LIVE_1].[dbo].[SM_AUDIT]";
            string strSQL2 = "DELETE FROM [FT_LIVE_1].[dbo].[SM_DATA_PROCESS]";
            try
            {
                db.ExecCommand(strSQL);

                db.ExecCommand(strSQL2);

                db.CommitTranaction();
            }
            catch (Exception ex)
            {
                db.RollBackTransaction();
            }
            finally
            {
                // Disposes the connection in finally, whether the deletes were committed or rolled
                // back.
                db.Dispose();
            }

            // Redraws so the page shows the tables after the delete, empty if it succeeded.
            fillTable(TextBox2.Text);
        }

        protected void Button3_Click(object sender, EventArgs e)
        {
        }

        protected void Button4_Click(object sender, EventArgs e)
        {
            // Builds the service client that GetContentDBDetails uses.
            SocialMedia.Service objClient = utils.PrepareClient();

            Medias proc = new Medias();
            Media md = new Media();


            // Unlike Button1, this handler leaves DateFrom, PostType and Data_ID unset on the
            // Media.
            md.Sm_d_ID = TextBox1.Text;
            md.Auto_ID = TextBox2.Text;
            md.Screen_Name = TextBox3.Text;
            md.Last_Update = TextBox4.Text;
            md.DateTo = TextBox5.Text;
            md.ModuleID = DropDownList2.SelectedValue;
            md.Function_ID = DropDownList1.SelectedValue;

            try
            {
                // Exceptions are discarded, and this handler neither redraws the tables nor shows
                // a result.
                xmlP.GetContentDBDetails(objClient,md);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
