/*
 * Runs a SQL script file against a database using the connection and transaction of the parent
 * installer, guided by an XML block embedded in that file. Install first reads the script's marked
 * lines into ConfigDocument, runs one query taken from it and stops when that query returns 0.
 * Otherwise it runs the queries under one XPath, executes the script batch by batch, creates an
 * admin user when HashAdminPassword is set, and then runs the queries under a second XPath. Each
 * config query must return a row with an int result and an optional message, and a result of -1
 * aborts with that message.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Xml;
using EPiServer.Install;

internal class DatabaseInstaller : Installer, ISqlContext
{
    internal string SqlFilePath;

    internal string AdminUser;

    internal string AdminPassword;

    internal bool HashAdminPassword;

    internal XmlDocument ConfigDocument;

    /// <summary>
    /// Both properties read from the parent installer cast to ISqlContext, so this installer works
    /// only under a Parent that implements it; every command here runs in that connection and
    /// transaction.
    /// </summary>
    public SqlConnection GlobalConn => ((ISqlContext)base.Parent).GlobalConn;

    public SqlTransaction GlobalTran => ((ISqlContext)base.Parent).GlobalTran;

    /// <summary>
    /// Maps the query's result: 1 means run the script and 0 means skip it. Anything else throws,
    /// including the int.MinValue that comes back when the XPath finds no node.
    /// </summary>
    internal bool IsUpgradeNeeded()
    {
        bool result = false;
        switch (ExecuteConfigQuery(StringDecoder.DecodeString("ᒘᓜᓎᓝᓝᓒᓗᓐᓜᒘᓟᓊᓕᓒᓍᓊᓝᓒᓗᓐᓚᓞᓎᓛᓢ")))
        {
            case 1:
                result = true;
                break;
            case 0:
                result = false;
                break;
            default:
                throw new Exception(StringDecoder.DecodeString("ᒾᓗᓔᓗᓘᓠᓗᒉᓛᓎᓜᓞᓕᓝᒉᓏᓛᓘᓖᒉᓟᓊᓕᓒᓍᓊᓝᓒᓗᓐᒉᓚᓞᓎᓛᓢ"));
        }
        return result;
    }

    /// <summary>
    /// Runs each selected node in document order as a scalar query, logged under the node's element
    /// name; an XPath matching nothing runs nothing. The results are discarded, but a -1 from any
    /// query throws and stops the rest.
    /// </summary>
    internal void ApplyXPathChanges(string xpath)
    {
        XmlNodeList xmlNodeList = ConfigDocument.SelectNodes(xpath);
        foreach (XmlNode item in xmlNodeList)
        {
            ExecuteNodeQuery(item);
        }
    }

    internal void LoadConfigFromScript()
    {
        StringBuilder stringBuilder = new StringBuilder(2000);
        Stream stream = File.Open(SqlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        StreamReader streamReader = new StreamReader(stream);
        bool inConfigBlock = false;
        try
        {
            string line;
            while ((line = streamReader.ReadLine()) != null)
            {
                // Only the first three characters are compared, so a line shorter than three
                // characters never counts as marked.
                if (string.Compare(line, 0, StringDecoder.DecodeString("ᒖᒖᒖ"), 0, 3) == 0)
                {
                    stringBuilder.Append(line.Substring(3));
                    stringBuilder.Append('\n');
                    inConfigBlock = true;
                }
                else if (inConfigBlock)
                {
                    break;
                }
            }
        }
        finally
        {
            streamReader.Close();
            stream.Close();
        }
        ConfigDocument = new XmlDocument();
        // Whitespace is kept so the InnerText of each query node reaches SQL with its line breaks.
        ConfigDocument.PreserveWhitespace = true;
        ConfigDocument.XmlResolver = null;
        ConfigDocument.LoadXml(stringBuilder.ToString());
    }

    /// <summary>
    /// A missing node passes a null query, which RunScalarQuery answers with int.MinValue without
    /// touching the database.
    /// </summary>
    internal int ExecuteConfigQuery(string xpath)
    {
        XmlNode node = ConfigDocument.SelectSingleNode(xpath);
        return RunScalarQuery(xpath, node == null ? null : node.InnerText);
    }

    internal int ExecuteNodeQuery(XmlNode node)
    {
        return RunScalarQuery(node.Name, node.InnerText);
    }

    /// <summary>
    /// Wraps each installer context parameter key in two fixed delimiter strings and replaces those
    /// tokens in the query with the parameter's value. Single quotes are doubled so the value stays
    /// inside a SQL string literal, and a null value removes the token. The command must return a
    /// row: column 0 is the result and column 1, when not NULL, is logged. A row (-1, 'x') logs x
    /// and then throws with x.
    /// </summary>
    internal int RunScalarQuery(string queryName, string query)
    {
        SqlDataReader sqlDataReader = null;
        int result = int.MinValue;
        string message = string.Empty;
        if (query == null)
        {
            return result;
        }
        foreach (string key in base.Context.Parameters.Keys)
        {
            string value = base.Context.Parameters[key];
            query = query.Replace(StringDecoder.DecodeString("ᓤ") + key + StringDecoder.DecodeString("ᓦ"), value == null ? null : value.Replace("'", "''"));
        }
        try
        {
            SqlCommand sqlCommand = new SqlCommand(query, GlobalConn, GlobalTran);
            sqlDataReader = sqlCommand.ExecuteReader();
            // A query that returns no row is an error naming the query and the script file.
            if (!sqlDataReader.Read())
            {
                throw new Exception(StringDecoder.DecodeString("ᒭᓊᓝᓊᓋᓊᓜᓎᒲᓗᓜᓝᓊᓕᓕᓎᓛᒉᓚᓞᓎᓛᓢᒉ") + queryName + StringDecoder.DecodeString("ᒉᓏᓛᓘᓖᒉ") + SqlFilePath + StringDecoder.DecodeString("ᒉᓍᓒᓍᒉᓗᓘᓝᒉᓛᓎᓝᓞᓛᓗᒉᓊᓗᓢᒉᓛᓎᓜᓞᓕᓝ"));
            }
            result = sqlDataReader.GetInt32(0);
            if (!sqlDataReader.IsDBNull(1))
            {
                message = sqlDataReader.GetString(1);
                base.Context.LogMessage(message);
            }
        }
        finally
        {
            if (sqlDataReader != null)
            {
                sqlDataReader.Close();
            }
        }
        // This check comes after the finally block, so the reader is already closed when the
        // exception leaves.
        if (result == -1)
        {
            throw new Exception(message);
        }
        return result;
    }

    public DatabaseInstaller(string sqlFile, string adminUser, string adminPwd, bool hashAdminPassword)
    {
        SqlFilePath = sqlFile;
        AdminUser = adminUser;
        AdminPassword = adminPwd;
        HashAdminPassword = hashAdminPassword;
    }

    public override void Install(IDictionary savedState)
    {
        base.Install(savedState);
        LoadConfigFromScript();
        if (!IsUpgradeNeeded())
        {
            base.Context.LogMessage(StringDecoder.DecodeString("ᒬᓘᓗᓍᓒᓝᓒᓘᓗᓜᒉᓗᓘᓝᒉᓖᓎᓝᒕᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓜᓌᓛᓒᓙᓝᒉᓠᓒᓕᓕᒉᓗᓘᓝᒉᓋᓎᒉᓎᓡᓎᓌᓞᓝᓎᓍ"));
            return;
        }
        ApplyXPathChanges(StringDecoder.DecodeString("ᒘᓜᓎᓝᓝᓒᓗᓐᓜᒘᓙᓛᓎᓚᓞᓎᓛᓢ"));
        base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᒪᓙᓙᓕᓢᓒᓗᓐᒉᓍᓊᓝᓊᓋᓊᓜᓎᒉᓜᓌᓛᓒᓙᓝᒉᒋᓤᒙᓦᒋ"), SqlFilePath));
        // One command with a 300-second timeout is reused for every batch that ContentLineReader
        // returns, until it returns null.
        SqlCommand sqlCommand = new SqlCommand(string.Empty, GlobalConn, GlobalTran);
        Stream baseStream = File.Open(SqlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        ContentLineReader contentLineReader = new ContentLineReader(baseStream);
        // Counts batches attempted, including ignored failures; the finally block logs the count
        // even when a batch throws.
        int batchCount = 0;
        try
        {
            sqlCommand.CommandTimeout = 300;
            string batch;
            while ((batch = contentLineReader.ReadContent()) != null)
            {
                sqlCommand.CommandText = batch;
                batchCount++;
                try
                {
                    sqlCommand.ExecuteNonQuery();
                }
                catch (SqlException ex)
                {
                    // A failing batch is ignored only when the error has class 15, number 170 and
                    // a server version starting with a fixed prefix. Then its first line is logged
                    // and the next batch runs. Any other SqlException propagates and ends Install.
                    if (ex.Class != 15)
                    {
                        throw ex;
                    }
                    if (ex.Number != 170)
                    {
                        throw ex;
                    }
                    if (!sqlCommand.Connection.ServerVersion.StartsWith(StringDecoder.DecodeString("ᒙᒠᒗ")))
                    {
                        throw ex;
                    }
                    // The batch is cut at the first CR or LF, so a single-line batch is logged
                    // whole.
                    int lineEnd = batch.IndexOfAny(new char[] { '\n', '\r' });
                    string firstLine = lineEnd < 0 ? batch : batch.Substring(0, lineEnd);
                    base.Context.LogMessage(StringDecoder.DecodeString("ᒲᓐᓗᓘᓛᓒᓗᓐᒉᓎᓛᓛᓘᓛᒉᓏᓘᓛᒉ") + firstLine + StringDecoder.DecodeString("ᒕᒉᓊᓜᓜᓞᓖᓒᓗᓐᒉᒼᒺᒵᒉᒼᓎᓛᓟᓎᓛᒉᒛᒙᒙᒙᒉᓜᓙᓎᓌᓒᓏᓒᓌᒉᓌᓘᓍᓎ"));
                }
            }
        }
        finally
        {
            contentLineReader.Close();
            baseStream.Close();
            base.Context.LogMessage(string.Format(StringDecoder.DecodeString("ᓤᒙᓦᒉᓚᓞᓎᓛᓒᓎᓜᒉᓠᓑᓎᓛᓎᒉᓎᓡᓎᓌᓞᓝᓎᓍᒉᓊᓐᓊᓒᓗᓜᓝᒉᓍᓊᓝᓊᓋᓊᓜᓎ"), batchCount));
        }
        // Runs only after every batch succeeded or was ignored, and before the second set of
        // config queries.
        if (HashAdminPassword)
        {
            CreateAdminUser(AdminPassword, AdminUser);
        }
        ApplyXPathChanges(StringDecoder.DecodeString("ᒘᓜᓎᓝᓝᓒᓗᓐᓜᒘᓙᓘᓜᓝᓚᓞᓎᓛᓢ"));
    }

    /// <summary>
    /// Generates a salt and hash for the password and passes them, the user name and fixed values
    /// to a stored procedure. The call runs in the shared transaction, so it stands or falls with
    /// the rest of the script.
    /// </summary>
    public void CreateAdminUser(string password, string userName)
    {
        SaltedPasswordHash saltedPasswordHash = new SaltedPasswordHash();
        saltedPasswordHash.GenerateSaltAndHash(password);
        SqlCommand sqlCommand = new SqlCommand(StringDecoder.DecodeString("ᓗᓎᓝᒼᓒᓍᒼᓊᓟᓎ"), GlobalConn, GlobalTran);
        sqlCommand.CommandType = CommandType.StoredProcedure;
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒼᓒᓍ"), SqlDbType.Int, 4)).Value = 0;
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒪᓌᓝᓒᓟᓎ"), SqlDbType.Bit, 4)).Value = 1;
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒭᓎᓜᓌᓛᓒᓙᓝᓒᓘᓗ"), SqlDbType.VarChar, 255)).Value = StringDecoder.DecodeString("ᒪᓍᓖᓒᓗᓒᓜᓝᓛᓊᓝᓘᓛᒉᓌᓛᓎᓊᓝᓎᓍᒉᓋᓢᒉᓒᓗᓜᓝᓊᓕᓕᓊᓝᓒᓘᓗ");
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒯᓊᓒᓕᓎᓍᒪᓝᓝᓎᓖᓙᓝᓜ"), SqlDbType.Int, 4)).Value = 0;
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒷᓊᓖᓎ"), SqlDbType.VarChar, 450)).Value = userName;
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒽᓢᓙᓎ"), SqlDbType.Int, 4)).Value = 2;
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒱᓊᓜᓑ"), SqlDbType.VarBinary, 30)).Value = saltedPasswordHash.Hash;
        sqlCommand.Parameters.Add(new SqlParameter(StringDecoder.DecodeString("ᒩᒼᓊᓕᓝ"), SqlDbType.VarBinary, 30)).Value = saltedPasswordHash.Salt;
        sqlCommand.ExecuteNonQuery();
    }

    public override void Commit(IDictionary savedState)
    {
        base.Commit(savedState);
    }

    public override void Rollback(IDictionary savedState)
    {
        base.Rollback(savedState);
    }
}
