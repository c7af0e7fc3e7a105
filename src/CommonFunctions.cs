/*
 * Calls stored procedures on a SQL Server database for ASP.NET Web Forms pages. It fetches rows
 * into DataSets, fills drop-down, check box and radio button lists, deletes records, gets
 * generated codes, and sends mail over SMTP. Each method gets its connection from
 * DatabaseEngine.DBConnection.OpenConnection, names one stored procedure, adds VarChar parameters
 * and runs it. No state is shared between methods, so they can be called in any order. Every
 * method catches every exception and returns a fallback: an empty DataSet, null or a fixed
 * message, false, or a control that was not bound. Callers can only tell a failure from an empty
 * result by looking at what comes back.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using System.Net.Mail;

/// <summary>
/// Common functions with database
/// </summary>

namespace Common
{

    /// <summary>
    /// Has no fields, so one instance can serve any number of calls. Only
    /// PopulateRecordsWithDoubleCondition is static and is called on the class itself; every other
    /// method needs an instance.
    /// </summary>
    public class CommonFunctions
    {
        #region Auto Generation of Codes

        /// <summary>
        /// Asks prcGetNewAutoGenCode for a code for the given field name and returns it as text.
        /// The method returns null when the procedure gives no rows and when anything throws. A
        /// database NULL comes back as an empty string, because DBNull.ToString() yields "".
        /// </summary>
        public string GetNewAutoGenCode(string strFieldName)
        {
            System.Data.SqlClient.SqlDataReader rset = null;
            string strNewCode = null;
            // The connection comes from the shared helper. This method opens and closes it itself
            // around the reader, unlike the adapter-based methods below, which leave that to Fill.
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("prcGetNewAutoGenCode", DatabaseEngine.DBConnection.OpenConnection());
            try
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // The field name is sent as VarChar(50). SqlClient cuts longer input values to the
                // declared size before they reach the procedure.
                cmd.Parameters.Add("@FieldName", System.Data.SqlDbType.VarChar, 50).Value = strFieldName;

                // A data reader needs an open connection for as long as rows are being read, so
                // the open happens here rather than inside the call.
                cmd.Connection.Open();
                rset = cmd.ExecuteReader();
                // Each row overwrites strNewCode, so only the first column of the last row is
                // kept. Example: rows "C001" then "C002" give "C002"; no rows leave it null.
                while (rset.Read())
                {
                    strNewCode = rset.GetValue(0).ToString();
                }
                // On success the connection is closed here; on failure the catch closes it. Either
                // way the finally then closes the reader.
                cmd.Connection.Close();
            }
            catch (Exception)
            {
                // The error is swallowed once the connection is closed. The caller receives null
                // exactly as if the procedure had found nothing.
                if (cmd.Connection.State == System.Data.ConnectionState.Open) cmd.Connection.Close();
            }
            finally
            {
                if (rset != null) rset.Close();
                rset = null;
            }
            return strNewCode;
        }

        /// <summary>
        /// Sends a table name, one column name with its value, and a second column name with an
        /// IN-list string to PrcFetchDatasetWithINClauseDoubleCond, and returns what it selects.
        /// Names are capped at 50 characters; the value and the list at 200.
        /// </summary>
        public DataSet FetchDatasetWithINClauseDoubleCond(string strTableName, string ColName1 , string ColVal1 , string InColName , string InClause)
        {
            DataSet dstFetchRecords = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            // The adapter builds its SelectCommand from the procedure name. The parameters added
            // below belong to that command and are sent with Fill.
            System.Data.SqlClient.SqlDataAdapter sdaFetchRecords = new System.Data.SqlClient.SqlDataAdapter("PrcFetchDatasetWithINClauseDoubleCond", connection);

            try
            {
                sdaFetchRecords.SelectCommand.CommandType = CommandType.StoredProcedure;
                // Every argument is trimmed before sending, so a null argument throws here inside
                // the try and the caller gets an empty DataSet.
                sdaFetchRecords.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@ColName1", System.Data.SqlDbType.VarChar, 50).Value = ColName1.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@ColVal1", System.Data.SqlDbType.VarChar, 200).Value = ColVal1.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@InColName", System.Data.SqlDbType.VarChar, 50).Value = InColName.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@InClause", System.Data.SqlDbType.VarChar, 200).Value = InClause.Trim();

                dstFetchRecords.Clear();
                // Fill opens the connection if it is closed and, in that case, closes it again
                // afterwards. The first result set lands in a table named
                // PopulateCheckBoxListWithINClause; any further ones get the same name with 1, 2
                // and so on appended.
                sdaFetchRecords.Fill(dstFetchRecords, "PopulateCheckBoxListWithINClause");
             }
            catch (Exception)
            {
                // The DataSet is returned as it stood when the error hit, normally with no tables.
                // A caller that reads Tables[0] on it without checking the count will throw.
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchRecords;
        }

        /// <summary>
        /// Returns every row PrcFetchCategoryName selects, with no parameters sent, in a table
        /// named dgTable.
        /// </summary>
        public DataSet FetchCategory()
        {
            DataSet dstFetchCategory = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchCategory = new System.Data.SqlClient.SqlDataAdapter("PrcFetchCategoryName", connection);

            try
            {
                sdaFetchCategory.SelectCommand.CommandType = CommandType.StoredProcedure;
                dstFetchCategory.Clear();
                // If the procedure returns no result set, Fill creates no table and the DataSet
                // comes back with an empty Tables collection.
                sdaFetchCategory.Fill(dstFetchCategory, "dgTable");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchCategory;
        }

        /// <summary>
        /// Same pattern as FetchCategory against PrcFetchSubCategoryName. An error yields an empty
        /// DataSet rather than an exception.
        /// </summary>
        public DataSet FetchSubCategory()
        {
            DataSet dstFetchSubCategory = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchSubCategory = new System.Data.SqlClient.SqlDataAdapter("PrcFetchSubCategoryName", connection);

            try
            {
                sdaFetchSubCategory.SelectCommand.CommandType = CommandType.StoredProcedure;
                dstFetchSubCategory.Clear();
                sdaFetchSubCategory.Fill(dstFetchSubCategory, "dgTable");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchSubCategory;
        }

        /// <summary>
        /// Same as FetchSubCategory but runs PrcFetchSlabSubCategoryName. The result table is again
        /// called dgTable.
        /// </summary>
        public DataSet FetchSlabSubCategory()
        {
            DataSet dstFetchSubCategory = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchSubCategory = new System.Data.SqlClient.SqlDataAdapter("PrcFetchSlabSubCategoryName", connection);

            try
            {
                sdaFetchSubCategory.SelectCommand.CommandType = CommandType.StoredProcedure;
                dstFetchSubCategory.Clear();
                sdaFetchSubCategory.Fill(dstFetchSubCategory, "dgTable");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchSubCategory;
        }

        /// <summary>
        /// Runs PrcSearchAdministration with a table, a field and a criteria string, each trimmed
        /// and capped at 50 characters. The matching rows are returned in a table named
        /// SearchAdministration.
        /// </summary>
        public DataSet SearchAdministration(string strTableName, string strFieldName, string strCriteria, string strCountryCode)
        {
            DataSet dstSearch = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaSearch = new System.Data.SqlClient.SqlDataAdapter("PrcSearchAdministration", connection);

            try
            {
                sdaSearch.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaSearch.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaSearch.SelectCommand.Parameters.Add("@FieldName", System.Data.SqlDbType.VarChar, 50).Value = strFieldName.Trim();
                sdaSearch.SelectCommand.Parameters.Add("@Criteria", System.Data.SqlDbType.VarChar, 50).Value = strCriteria.Trim();
                // An empty country code leaves @CountryCode out entirely instead of sending an
                // empty string. A null country code passes this test and then throws on Trim,
                // which lands in the catch and returns an empty DataSet.
                if (strCountryCode != "") sdaSearch.SelectCommand.Parameters.Add("@CountryCode", System.Data.SqlDbType.VarChar, 20).Value = strCountryCode.Trim();

                dstSearch.Clear();
                sdaSearch.Fill(dstSearch, "SearchAdministration");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstSearch;
        }

        /// <summary>
        /// Deletes each code in arrCodes from the given table, one at a time, by running
        /// PrcDeleteAdministration once per code. It reports which codes went and which did not in
        /// one message string. A code whose call throws for any reason counts as not deletable, and
        /// the loop carries on with the next code.
        /// </summary>
        public string DeleteAdministration(string strTableName, string strFieldName1, string[] arrCodes, string strFieldName2, string strCodeValue2)
        {
            string strCodes = null;
            string strRefCodes = null;
            string strMsg = null;
            try
            {
                // One command and one connection are reused for every code in the array; only the
                // parameters are rebuilt on each pass.
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("PrcDeleteAdministration", DatabaseEngine.DBConnection.OpenConnection());
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // The loop stops at the first empty string, so codes after a blank slot are never
                // tried. Example: {"A1", "", "B2"} only attempts A1.
                for (int i = 0; i <= arrCodes.Length - 1; i++)
                {
                    if (arrCodes[i] != "")
                    {
                        try
                        {
                            // Clearing is needed because the command is reused. Without it, the
                            // second pass would carry a second copy of every parameter.
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                            cmd.Parameters.Add("@FieldName1", System.Data.SqlDbType.VarChar, 50).Value = strFieldName1.Trim();
                            cmd.Parameters.Add("@CodeValue1", System.Data.SqlDbType.VarChar, 50).Value = arrCodes[i].Trim();
                            // The second condition is sent only when strFieldName2 is non-empty.
                            // In that case strCodeValue2 is trimmed, so a null there makes every
                            // code land in the not-deletable list.
                            if (strFieldName2 != "")
                            {
                                cmd.Parameters.Add("@FieldName2", System.Data.SqlDbType.VarChar, 50).Value = strFieldName2.Trim();
                                cmd.Parameters.Add("@CodeValue2", System.Data.SqlDbType.VarChar, 50).Value = strCodeValue2.Trim();
                            }
                            cmd.Connection.Open();
                            cmd.ExecuteNonQuery();
                            cmd.Connection.Close();

                            // Deleted codes are joined with commas in the order tried. They appear
                            // as passed in, not trimmed, even though the trimmed value is what was
                            // sent.
                            if (strCodes == null) strCodes = arrCodes[i];
                            else strCodes = strCodes + "," + arrCodes[i];
                        }
                        catch (Exception)
                        {
                            if (cmd.Connection.State == System.Data.ConnectionState.Open) cmd.Connection.Close();
                            // The connection is closed first so the next pass can open it again.
                            // The failed code is then appended to the second, comma-joined list.
                            if (strRefCodes == null) strRefCodes = arrCodes[i];
                            else strRefCodes = strRefCodes + "," + arrCodes[i];
                        }
                    }
                    else
                        break;
                }
                // Builds a message of two parts split by ';'. Example: A1 deleted and B2 refused
                // gives "A1 Deleted Successfully.;B2 Cannot Be Deleted.". All deleted gives "A1,B2
                // Deleted Successfully.;A", and none deleted gives "A;A1,B2 Cannot Be Deleted.".
                // When no code was tried at all, because the array is empty or starts with an
                // empty string, the method returns null.
                if (strCodes != null)
                {
                    strMsg = strCodes + " Deleted Successfully.";
                    if (strRefCodes != null)
                    {
                        strMsg = strMsg + ";" + strRefCodes + " Cannot Be Deleted.";
                    }
                    else
                        strMsg += ";A";
                }
                else
                {
                    if (strRefCodes != null)
                    {
                        strMsg = "A;" + strRefCodes + " Cannot Be Deleted.";
                    }
                }
            }
            catch (Exception)
            {
                // Reached only for errors outside the per-code try, such as a null arrCodes or a
                // failure getting the connection. strMsg is still null at that point, and
                // appending to null in C# yields just the appended text. The result is therefore "
                // Some Problem Occured." with a leading space.
                strMsg += " Some Problem Occured.";
            }
            return strMsg;
        }

        /// <summary>
        /// Returns what PrcFetchTable selects for the named table, in a table named dgTable. Unlike
        /// most methods here, the name is not trimmed, so surrounding spaces reach the procedure as
        /// given.
        /// </summary>
        public DataSet FetchTable(string strTableName)
        {
            DataSet dstFetchTable = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchTable = new System.Data.SqlClient.SqlDataAdapter("PrcFetchTable", connection);

            try
            {
                sdaFetchTable.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaFetchTable.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName;
                dstFetchTable.Clear();
                sdaFetchTable.Fill(dstFetchTable, "dgTable");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchTable;
        }

        /// <summary>
        /// Like FetchTable, with one column name and value passed through untrimmed. The value may
        /// be up to 1000 characters, while the names are capped at 50.
        /// </summary>
        public DataSet FetchTableWithCondition(string strTableName, string strFieldName, string strFieldValue)
        {
            DataSet dstFetchTable = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchTable = new System.Data.SqlClient.SqlDataAdapter("PrcFetchTableWithCondition", connection);

            try
            {
                sdaFetchTable.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaFetchTable.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName;
                sdaFetchTable.SelectCommand.Parameters.Add("@FieldName", System.Data.SqlDbType.VarChar, 50).Value = strFieldName;
                sdaFetchTable.SelectCommand.Parameters.Add("@FieldValue", System.Data.SqlDbType.VarChar, 1000).Value = strFieldValue;
                dstFetchTable.Clear();
                sdaFetchTable.Fill(dstFetchTable, "dgTable");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchTable;
        }

        /// <summary>
        /// Like FetchTableWithCondition, with a second column name and value sent to
        /// PrcFetchTableWithDoubleCondition. Here both values are capped at 50 characters rather
        /// than 1000.
        /// </summary>
        public DataSet FetchTableWithDuobleCondition(string strTableName, string strFieldName1, string strFieldValue1, string strFieldName2, string strFieldValue2)
        {
            DataSet dstFetchTable = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchTable = new System.Data.SqlClient.SqlDataAdapter("PrcFetchTableWithDoubleCondition", connection);

            try
            {
                sdaFetchTable.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaFetchTable.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName;
                sdaFetchTable.SelectCommand.Parameters.Add("@FieldName1", System.Data.SqlDbType.VarChar, 50).Value = strFieldName1;
                sdaFetchTable.SelectCommand.Parameters.Add("@FieldValue1", System.Data.SqlDbType.VarChar, 50).Value = strFieldValue1;
                sdaFetchTable.SelectCommand.Parameters.Add("@FieldName2", System.Data.SqlDbType.VarChar, 50).Value = strFieldName2;
                sdaFetchTable.SelectCommand.Parameters.Add("@FieldValue2", System.Data.SqlDbType.VarChar, 50).Value = strFieldValue2;
                dstFetchTable.Clear();
                sdaFetchTable.Fill(dstFetchTable, "dgTable");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchTable;
        }

        public string Delete(string ColName, string ColValue, string tableName)
        {
            string Message = "";
            System.Data.SqlClient.SqlCommand dcmdDelete;

            dcmdDelete = new System.Data.SqlClient.SqlCommand("prcDelete", DatabaseEngine.DBConnection.OpenConnection());
            try
            {
                // These three values are sent as given, without trimming, each capped at 50
                // characters.
                dcmdDelete.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = ColName;
                dcmdDelete.Parameters.Add("@ColValue", System.Data.SqlDbType.VarChar, 50).Value = ColValue;
                dcmdDelete.Parameters.Add("@tableName", System.Data.SqlDbType.VarChar, 50).Value = tableName;
                // Output parameters of a variable-length type need a Size, here 200 characters.
                // Their value can only be read after the command has run.
                dcmdDelete.Parameters.Add("@Message", System.Data.SqlDbType.VarChar, 200).Direction = System.Data.ParameterDirection.Output;
                // CommandType may be set after the parameters, as long as it is set before
                // execution.
                dcmdDelete.CommandType = System.Data.CommandType.StoredProcedure;
                dcmdDelete.Connection.Open();

                dcmdDelete.ExecuteNonQuery();

                dcmdDelete.Connection.Close();

                // If the procedure leaves @Message NULL, the value is DBNull and ToString() gives
                // an empty string, the same as Message's starting value.
                Message = dcmdDelete.Parameters["@Message"].Value.ToString();
                
            }
            catch (Exception)
            {
                // Closes the connection if the failure left it open. Whatever the procedure
                // reported is replaced by the fixed failure text, which does not say which step
                // failed.
                if (dcmdDelete.Connection.State == System.Data.ConnectionState.Open) dcmdDelete.Connection.Close();
                Message = "Delete Operation Failed.";
            }
            return Message;
        }
        /// <summary>
        /// Fetches a text column and a value column for a table through PrcPopulateCheckBoxList and
        /// binds them to the given RadioButtonList. The result must contain columns named exactly
        /// strDataTextField and strDataValueField, because DataBind looks them up by those names.
        /// If one is missing, DataBind throws and the catch leaves the list unbound.
        /// </summary>
        public void PopulateRadioButtonList(string strTableName, string strDataTextField, string strDataValueField, System.Web.UI.WebControls.RadioButtonList cbl)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateCheckBoxList", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxList");
                // Tables[0] is the table Fill just created. If the procedure returned no result
                // set, this throws and the list stays as it was.
                cbl.DataSource = dstPopulateCheckBoxList.Tables[0];
                cbl.DataTextField = strDataTextField;
                cbl.DataValueField = strDataValueField;
                // DataBind builds one item per row, taking Text from the text column and Value
                // from the value column. Unless AppendDataBoundItems is set on the control, the
                // existing items are replaced.
                cbl.DataBind();
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }
        /// <summary>
        /// Same procedure and binding as PopulateRadioButtonList, aimed at a CheckBoxList instead.
        /// Any checked state the old items had is lost when binding replaces them.
        /// </summary>
        public void PopulateCheckBoxList(string strTableName, string strDataTextField, string strDataValueField, System.Web.UI.WebControls.CheckBoxList cbl)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateCheckBoxList", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxList");
                cbl.DataSource = dstPopulateCheckBoxList.Tables[0];
                cbl.DataTextField = strDataTextField;
                cbl.DataValueField = strDataValueField;
                cbl.DataBind();
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }

        /// <summary>
        /// Binds a CheckBoxList like PopulateCheckBoxList, but through
        /// PrcPopulateCheckBoxListWithZoneText, which also receives strToolTip. Each item then gets
        /// a Title attribute from its row's ZoneText column, which browsers show as a tooltip.
        /// </summary>
        public void PopulateCheckBoxListWithZoneText(string strTableName, string strDataTextField, string strDataValueField, string strToolTip, System.Web.UI.WebControls.CheckBoxList cbl)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateCheckBoxListWithZoneText", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ToolTip", System.Data.SqlDbType.VarChar, 50).Value = strToolTip.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxListWithZoneText");
                cbl.DataSource = dstPopulateCheckBoxList.Tables[0];
                cbl.DataTextField = strDataTextField;
                cbl.DataValueField = strDataValueField;
                cbl.DataBind();
                // Item i is paired with row i. This holds only when the bind produced exactly one
                // item per row, in row order, with no items kept from before. A result without a
                // ZoneText column throws here, after the list is bound, leaving the items without
                // titles.
                for (int i = 0; i < dstPopulateCheckBoxList.Tables[0].Rows.Count; i++)
                {
                    // The ZoneText value is trimmed, so padding stored in the database does not
                    // show in the tooltip.
                    cbl.Items[i].Attributes.Add("Title", dstPopulateCheckBoxList.Tables[0].Rows[i]["ZoneText"].ToString().Trim());
                }
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }

        }
        /// <summary>
        /// Same as PopulateRadioButtonList, but through PrcPopulateRadioButtonListExceptAdmin.
        /// Which rows that procedure leaves out is decided in the database, not here.
        /// </summary>
        public void PopulateRadioButtonListExceptAdmin(string strTableName, string strDataTextField, string strDataValueField, System.Web.UI.WebControls.RadioButtonList rbl)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateRadioButtonListExceptAdmin", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxList");
                rbl.DataSource = dstPopulateCheckBoxList.Tables[0];
                rbl.DataTextField = strDataTextField;
                rbl.DataValueField = strDataValueField;
                rbl.DataBind();
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }

        /// <summary>
        /// Adds one column name and value, both trimmed and capped at 50 characters, to the
        /// PopulateCheckBoxList pattern. The filtered rows are bound to the given CheckBoxList.
        /// </summary>
        public void PopulateCheckBoxListWithCondition(string strTableName, string strDataTextField, string strDataValueField, string strColName, string strColValue, System.Web.UI.WebControls.CheckBoxList cbl)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateCheckBoxListWithCondition", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColValue", System.Data.SqlDbType.VarChar, 50).Value = strColValue.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxListWithCondition");
                cbl.DataSource = dstPopulateCheckBoxList.Tables[0];
                cbl.DataTextField = strDataTextField;
                cbl.DataValueField = strDataValueField;
                cbl.DataBind();
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }

        /// <summary>
        /// Combines the filter of PopulateCheckBoxListWithCondition with the ZoneText tooltips of
        /// PopulateCheckBoxListWithZoneText. Here strToolTip comes before strDataValueField in the
        /// argument list, unlike PopulateCheckBoxListWithZoneText, so positional callers must keep
        /// that order.
        /// </summary>
        public void PopulateCheckBoxListZonesWithCondition(string strTableName, string strDataTextField, string strToolTip, string strDataValueField, string strColName, string strColValue, System.Web.UI.WebControls.CheckBoxList cbl)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateCheckBoxListZonesWithCondition", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ToolTip", System.Data.SqlDbType.VarChar, 50).Value = strToolTip.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColValue", System.Data.SqlDbType.VarChar, 50).Value = strColValue.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxListZonesWithCondition");
                cbl.DataSource = dstPopulateCheckBoxList.Tables[0];
                cbl.DataTextField = strDataTextField;
                cbl.DataValueField = strDataValueField;
                cbl.DataBind();
                // Same one-to-one pairing of items and rows as in
                // PopulateCheckBoxListWithZoneText. A missing ZoneText column ends the loop in the
                // catch.
                for (int i = 0; i < dstPopulateCheckBoxList.Tables[0].Rows.Count; i++)
                {
                    cbl.Items[i].Attributes.Add("Title", dstPopulateCheckBoxList.Tables[0].Rows[i]["ZoneText"].ToString().Trim());
                }
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }

        /// <summary>
        /// Runs the same procedure as PopulateCheckBoxListZonesWithCondition, with the same
        /// argument order. The result is bound to a RadioButtonList instead, with titles included.
        /// </summary>
        public void PopulateRadioButtonListZonesWithCondition(string strTableName, string strDataTextField, string strToolTip, string strDataValueField, string strColName, string strColValue, System.Web.UI.WebControls.RadioButtonList cbl)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateCheckBoxListZonesWithCondition", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ToolTip", System.Data.SqlDbType.VarChar, 50).Value = strToolTip.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColValue", System.Data.SqlDbType.VarChar, 50).Value = strColValue.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxListZonesWithCondition");
                cbl.DataSource = dstPopulateCheckBoxList.Tables[0];
                cbl.DataTextField = strDataTextField;
                cbl.DataValueField = strDataValueField;
                cbl.DataBind();
                for (int i = 0; i < dstPopulateCheckBoxList.Tables[0].Rows.Count; i++)
                {
                    cbl.Items[i].Attributes.Add("Title", dstPopulateCheckBoxList.Tables[0].Rows[i]["ZoneText"].ToString().Trim());
                }
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
        }

        /// <summary>
        /// Binds no control: it only returns the DataSet from PrcPopulateCheckBoxListWithINClause,
        /// leaving binding to the caller. The inputs are a select column, a table, a filter column
        /// and an IN-list string of at most 200 characters.
        /// </summary>
        public DataSet PopulateCheckBoxListWithINClause(string strSelectColName, string strTableName, string strColName, string strInClause)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateCheckBoxListWithINClause", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@SelectColName", System.Data.SqlDbType.VarChar, 50).Value = strSelectColName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@InClause", System.Data.SqlDbType.VarChar, 200).Value = strInClause.Trim();

                dstPopulateCheckBoxList.Clear();
                // The result table is named PopulateCheckBoxListWithINClause, like the other
                // IN-list fetches. Callers can find it by that name or as Tables[0].
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxListWithINClause");
             }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstPopulateCheckBoxList;
        }

        /// <summary>
        /// Returns, without binding, what PrcPopulateDatasetWithINClause selects for a text column,
        /// a value column, a table, a filter column and an IN list. The list may be up to 500
        /// characters here, against 200 in PopulateCheckBoxListWithINClause.
        /// </summary>
        public DataSet PopulateDatasetWithINClause(string strTextFieldName, string strValueFieldName, string strTableName, string strColName, string strInClause)
        {
            DataSet dstPopulateCheckBoxList = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaPopulateCheckBoxList = new System.Data.SqlClient.SqlDataAdapter("PrcPopulateDatasetWithINClause", connection);

            try
            {
                sdaPopulateCheckBoxList.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TextFieldName", System.Data.SqlDbType.VarChar, 50).Value = strTextFieldName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ValueFieldName", System.Data.SqlDbType.VarChar, 50).Value = strValueFieldName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaPopulateCheckBoxList.SelectCommand.Parameters.Add("@InClause", System.Data.SqlDbType.VarChar, 500).Value = strInClause.Trim();

                dstPopulateCheckBoxList.Clear();
                sdaPopulateCheckBoxList.Fill(dstPopulateCheckBoxList, "PopulateCheckBoxListWithINClause");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstPopulateCheckBoxList;
        }

        /// <summary>
        /// Sends a table, a column and an IN-list string of at most 200 characters to
        /// PrcFetchDatasetWithINClause. Its result is returned in a table named
        /// PopulateCheckBoxListWithINClause.
        /// </summary>
        public DataSet FetchDatasetWithINClause(string strTableName, string strColName, string strInClause)
        {
            DataSet dstFetchRecords = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchRecords = new System.Data.SqlClient.SqlDataAdapter("PrcFetchDatasetWithINClause", connection);

            try
            {
                sdaFetchRecords.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaFetchRecords.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@InClause", System.Data.SqlDbType.VarChar, 200).Value = strInClause.Trim();

                dstFetchRecords.Clear();
                sdaFetchRecords.Fill(dstFetchRecords, "PopulateCheckBoxListWithINClause");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchRecords;
        }

        /// <summary>
        /// Takes the same inputs as FetchDatasetWithINClause but calls
        /// PrcFetchDatasetWithINClause2. The IN list may be up to 1000 characters, so longer lists
        /// are sent whole instead of being cut at 200.
        /// </summary>
        public DataSet FetchDatasetWithINClause2(string strTableName, string strColName, string strInClause)
        {
            DataSet dstFetchRecords = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();
            System.Data.SqlClient.SqlDataAdapter sdaFetchRecords = new System.Data.SqlClient.SqlDataAdapter("PrcFetchDatasetWithINClause2", connection);

            try
            {
                sdaFetchRecords.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaFetchRecords.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaFetchRecords.SelectCommand.Parameters.Add("@InClause", System.Data.SqlDbType.VarChar, 1000).Value = strInClause.Trim();

                dstFetchRecords.Clear();
                sdaFetchRecords.Fill(dstFetchRecords, "PopulateCheckBoxListWithINClause");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchRecords;
        }

        /// <summary>
        /// Both binds and returns. It fills the CheckBoxList from PrcFillCheckBoxListWithINClause,
        /// using strDataColName for item text and strValueColName for item values, and hands back
        /// the same DataSet so the caller can also read the rows. On failure the list may stay
        /// unbound while an empty DataSet is returned.
        /// </summary>
        public DataSet FillCheckBoxListWithINClause(string strDataColName, string strValueColName, string strTableName, string strColName, string strInClause, System.Web.UI.WebControls.CheckBoxList cbl)
        {
            DataSet dstFetchColumns = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchColumns = new System.Data.SqlClient.SqlDataAdapter("PrcFillCheckBoxListWithINClause", connection);

            try
            {
                sdaFetchColumns.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaFetchColumns.SelectCommand.Parameters.Add("@DataColName", System.Data.SqlDbType.VarChar, 50).Value = strDataColName.Trim();
                sdaFetchColumns.SelectCommand.Parameters.Add("@ValueColName", System.Data.SqlDbType.VarChar, 50).Value = strValueColName.Trim();
                sdaFetchColumns.SelectCommand.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName.Trim();
                sdaFetchColumns.SelectCommand.Parameters.Add("@ColName", System.Data.SqlDbType.VarChar, 50).Value = strColName.Trim();
                sdaFetchColumns.SelectCommand.Parameters.Add("@InClause", System.Data.SqlDbType.VarChar, 200).Value = strInClause.Trim();

                dstFetchColumns.Clear();
                sdaFetchColumns.Fill(dstFetchColumns, "PopulateCheckBoxListWithINClause");
                // The untrimmed column names are used for binding, while the trimmed ones went to
                // the procedure. The columns it returns must therefore match the names as passed
                // in.
                cbl.DataSource = dstFetchColumns.Tables[0];
                cbl.DataTextField = strDataColName;
                cbl.DataValueField = strValueColName;
                cbl.DataBind();
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchColumns;
        }

        /// <summary>
        /// Refills a DropDownList from PrcPopulateRecords for one table, text field, value field
        /// and country code. On success the list starts with a "&lt;-- Select One --&gt;" item
        /// whose value is "0", followed by one item per row in reader order.
        /// </summary>
        public void PopulateRecords(string strTableName, string strDataTextField, string strDataValueField, string strCountryCode, System.Web.UI.WebControls.DropDownList ddlItems)
        {
            System.Data.SqlClient.SqlDataReader sdrPopulateRecords = null;
            System.Data.SqlClient.SqlCommand cmd;
            // j is the position for the next row, starting just after the placeholder. Because the
            // list was cleared, Insert(j, item) places each row at the end.
            int j = 1;
            System.Web.UI.WebControls.ListItem dItem;
            cmd = new System.Data.SqlClient.SqlCommand("PrcPopulateRecords", DatabaseEngine.DBConnection.OpenConnection());
            try
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName;
                cmd.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField;
                cmd.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField;
                cmd.Parameters.Add("@CountryCode", System.Data.SqlDbType.VarChar, 20).Value = strCountryCode;

                // The connection is opened explicitly because the reader needs it open while rows
                // are read; Fill is not used here.
                cmd.Connection.Open();
                sdrPopulateRecords = cmd.ExecuteReader();
                // Clearing happens only after the reader has opened. If the query fails, the list
                // keeps its old items.
                ddlItems.Items.Clear();
                ddlItems.Items.Insert(0, new ListItem("<-- Select One -->", "0"));
                while (sdrPopulateRecords.Read())
                {
                    dItem = new System.Web.UI.WebControls.ListItem();
                    // Columns are read by position, not by name: column 0 becomes the visible text
                    // and column 1 the value. The procedure's column order decides which is which,
                    // and a NULL in either becomes an empty string.
                    dItem.Text = sdrPopulateRecords.GetValue(0).ToString();
                    dItem.Value = sdrPopulateRecords.GetValue(1).ToString();
                    // Each insert lands after the ones before it, so the drop-down order follows
                    // the order in which the procedure returns rows.
                    ddlItems.Items.Insert(j, dItem);
                    j = j + 1;
                }
                cmd.Connection.Close();
            }
            catch (Exception)
            {
                if (cmd.Connection.State == System.Data.ConnectionState.Open) cmd.Connection.Close();
            }
            finally
            {
                // The reader is closed whether the fill succeeded or failed.
                if (sdrPopulateRecords != null) sdrPopulateRecords.Close();
                sdrPopulateRecords = null;
            }
        }

        /// <summary>
        /// Same drop-down fill as PopulateRecords without the country code, through
        /// PrcPopulateAllRecords. The placeholder item and the column positions are the same.
        /// </summary>
        public void PopulateAllRecords(string strTableName, string strDataTextField, string strDataValueField, System.Web.UI.WebControls.DropDownList ddlItems)
        {
            System.Data.SqlClient.SqlDataReader sdrPopulateRecords = null;
            System.Data.SqlClient.SqlCommand cmd;
            int j = 1;
            System.Web.UI.WebControls.ListItem dItem;
            cmd = new System.Data.SqlClient.SqlCommand("PrcPopulateAllRecords", DatabaseEngine.DBConnection.OpenConnection());
            try
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName;
                cmd.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField;
                cmd.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField;

                cmd.Connection.Open();
                sdrPopulateRecords = cmd.ExecuteReader();
                ddlItems.Items.Clear();
                ddlItems.Items.Insert(0, new ListItem("<-- Select One -->", "0"));
                while (sdrPopulateRecords.Read())
                {
                    dItem = new System.Web.UI.WebControls.ListItem();
                    // Column 0 gives the text and column 1 the value, exactly as in
                    // PopulateRecords.
                    dItem.Text = sdrPopulateRecords.GetValue(0).ToString();
                    dItem.Value = sdrPopulateRecords.GetValue(1).ToString();
                    ddlItems.Items.Insert(j, dItem);
                    j = j + 1;
                }
                cmd.Connection.Close();
            }
            catch (Exception)
            {
                if (cmd.Connection.State == System.Data.ConnectionState.Open) cmd.Connection.Close();
            }
            finally
            {
                if (sdrPopulateRecords != null) sdrPopulateRecords.Close();
                sdrPopulateRecords = null;
            }
        }

        /// <summary>
        /// Same drop-down fill as PopulateRecords, with one field name and value in place of the
        /// country code. The values are passed untrimmed and capped at 50 characters.
        /// </summary>
        public void PopulateRecordsWithCondition(string strTableName, string strDataTextField, string strDataValueField, string strFieldName, string strFieldValue, System.Web.UI.WebControls.DropDownList ddlItems)
        {
            System.Data.SqlClient.SqlDataReader sdrPopulateRecords = null;
            System.Data.SqlClient.SqlCommand cmd;
            int j = 1;
            System.Web.UI.WebControls.ListItem dItem;
            cmd = new System.Data.SqlClient.SqlCommand("PrcPopulateRecordsWithCondition", DatabaseEngine.DBConnection.OpenConnection());
            try
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName;
                cmd.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField;
                cmd.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField;
                cmd.Parameters.Add("@FieldName", System.Data.SqlDbType.VarChar, 50).Value = strFieldName;
                cmd.Parameters.Add("@FieldValue", System.Data.SqlDbType.VarChar, 50).Value = strFieldValue;

                cmd.Connection.Open();
                sdrPopulateRecords = cmd.ExecuteReader();
                ddlItems.Items.Clear();
                // A failure before this point leaves the old items in place. A failure while
                // reading rows leaves the placeholder and any rows already added.
                ddlItems.Items.Insert(0, new ListItem("<-- Select One -->", "0"));
                while (sdrPopulateRecords.Read())
                {
                    dItem = new System.Web.UI.WebControls.ListItem();
                    dItem.Text = sdrPopulateRecords.GetValue(0).ToString();
                    dItem.Value = sdrPopulateRecords.GetValue(1).ToString();
                    ddlItems.Items.Insert(j, dItem);
                    j = j + 1;
                }
                cmd.Connection.Close();
            }
            catch (Exception)
            {
                if (cmd.Connection.State == System.Data.ConnectionState.Open) cmd.Connection.Close();
            }
            finally
            {
                if (sdrPopulateRecords != null) sdrPopulateRecords.Close();
                sdrPopulateRecords = null;
            }
        }


        /// <summary>
        /// Static, so it is called on the class rather than on an instance. Otherwise it is the
        /// same drop-down fill as PopulateRecordsWithCondition, with a second field name and value
        /// sent to prcPopulateRecordsWithDoubleCondition.
        /// </summary>
        public static void PopulateRecordsWithDoubleCondition(string strTableName, string strDataTextField, string strDataValueField, string strFieldName, string strFieldValue,string strFieldName2, string strFieldValue2, System.Web.UI.WebControls.DropDownList ddlItems)
        {
            System.Data.SqlClient.SqlDataReader sdrPopulateRecords = null;
            System.Data.SqlClient.SqlCommand cmd;
            int j = 1;
            System.Web.UI.WebControls.ListItem dItem;
            cmd = new System.Data.SqlClient.SqlCommand("prcPopulateRecordsWithDoubleCondition", DatabaseEngine.DBConnection.OpenConnection());
            try
            {
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add("@TableName", System.Data.SqlDbType.VarChar, 50).Value = strTableName;
                cmd.Parameters.Add("@DataTextField", System.Data.SqlDbType.VarChar, 50).Value = strDataTextField;
                cmd.Parameters.Add("@DataValueField", System.Data.SqlDbType.VarChar, 50).Value = strDataValueField;
                cmd.Parameters.Add("@FieldName", System.Data.SqlDbType.VarChar, 50).Value = strFieldName;
                cmd.Parameters.Add("@FieldValue", System.Data.SqlDbType.VarChar, 50).Value = strFieldValue;
                cmd.Parameters.Add("@FieldName2", System.Data.SqlDbType.VarChar, 50).Value = strFieldName2;
                cmd.Parameters.Add("@FieldValue2", System.Data.SqlDbType.VarChar, 50).Value = strFieldValue2;
                cmd.Connection.Open();
                sdrPopulateRecords = cmd.ExecuteReader();
                ddlItems.Items.Clear();
                ddlItems.Items.Insert(0, new ListItem("<-- Select One -->", "0"));
                // Rows are added after the placeholder in reader order, text from column 0 and
                // value from column 1.
                while (sdrPopulateRecords.Read())
                {
                    dItem = new System.Web.UI.WebControls.ListItem();
                    dItem.Text = sdrPopulateRecords.GetValue(0).ToString();
                    dItem.Value = sdrPopulateRecords.GetValue(1).ToString();
                    ddlItems.Items.Insert(j, dItem);
                    j = j + 1;
                }
                cmd.Connection.Close();
            }
            catch (Exception)
            {
                if (cmd.Connection.State == System.Data.ConnectionState.Open) cmd.Connection.Close();
            }
            finally
            {
                if (sdrPopulateRecords != null) sdrPopulateRecords.Close();
                sdrPopulateRecords = null;
            }
        }

         /// <summary>
         /// Returns what PrcFetchUsersForAnEvent selects for one DayProgRecID, in a table named
         /// dgTable. The ID is sent as VarChar(10), so it travels as text and anything past ten
         /// characters is cut off.
         /// </summary>
         public DataSet FetchUsersForAnEvent(string DayProgRecID)
        {
            DataSet dstFetchTable = new DataSet();
            System.Data.SqlClient.SqlConnection connection = DatabaseEngine.DBConnection.OpenConnection();

            System.Data.SqlClient.SqlDataAdapter sdaFetchTable = new System.Data.SqlClient.SqlDataAdapter("PrcFetchUsersForAnEvent", connection);

            try
            {
                sdaFetchTable.SelectCommand.CommandType = CommandType.StoredProcedure;
                sdaFetchTable.SelectCommand.Parameters.Add("@DayProgRecID", System.Data.SqlDbType.VarChar, 10).Value = DayProgRecID;
                dstFetchTable.Clear();
                sdaFetchTable.Fill(dstFetchTable, "dgTable");
            }
            catch (Exception)
            {
                if (connection.State == System.Data.ConnectionState.Open) connection.Close();
            }
            return dstFetchTable;
        }


        /// <summary>
        /// This function is to sending a mail. 
        /// </summary>
        /// <param name="From">Sender email address</param>
        /// <param name="To">User email address</param>
        /// <param name="Subject">subject for mail</param>
        /// <param name="Body">you can give source code for HTML to send a HTML mail with grapics. if you write normal tex then it would be regular text mail. Please don't pass null</param>
        /// <returns>false or true</returns>
        public bool SendMail(string From, string To, string Subject, string Body)
        {
            // Builds and sends one message to a single recipient through the SMTP host named by
            // the smtp app setting, logging in with the AuthEmail and Password settings. It
            // returns true once SmtpClient.Send returns and false on any exception, and the cause
            // is discarded. A missing setting, a malformed From or To address and a failed send
            // all look the same to the caller.
            try
            {
                    // AppSettings.Get returns null for a missing key. ToString on that throws, so
                    // the method returns false before any message is built.
                    string smtp = ConfigurationSettings.AppSettings.Get("smtp").ToString();
                    System.Net.Mail.MailMessage objMessage = new System.Net.Mail.MailMessage();
                    objMessage.From = new System.Net.Mail.MailAddress(From);
                    objMessage.To.Add(new System.Net.Mail.MailAddress(To));
                    objMessage.Subject = Subject;
                    objMessage.Body = Body;
                    // ASCII encoding turns every non-ASCII character of the body into '?', so
                    // accented or non-Latin text does not arrive intact.
                    objMessage.BodyEncoding = System.Text.Encoding.ASCII;
                    // The body is always marked as HTML, whatever it contains. Plain text is
                    // therefore rendered by mail clients as HTML, with its line breaks collapsed.
                    objMessage.IsBodyHtml = true;
                    objMessage.Priority = System.Net.Mail.MailPriority.Normal;
                    // No port or SSL option is set here, so the client uses its defaults or those
                    // in the application's mail configuration.
                    System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(smtp);
                    
                    string AuthEmail = ConfigurationSettings.AppSettings.Get("AuthEmail").ToString();
                    string sPassword = ConfigurationSettings.AppSettings.Get("Password").ToString();

                    // Credentials are set explicitly from configuration, so this login is sent to
                    // the server rather than default credentials.
                    client.Credentials = new System.Net.NetworkCredential(AuthEmail, sPassword);
                    
                    // Send blocks until the server accepts or rejects the message. A rejection
                    // throws and ends in the catch, which returns false.
                    client.Send(objMessage);
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
