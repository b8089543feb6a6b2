namespace Upgrade
{
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Backs up one table of the site database: all its rows are written, with their schema, to
    /// &lt;xmlFile&gt;.xml, as a DataSet holding one table named after the database table (the form
    /// UpgradeUtility.resumeTable reads back). Used by 011 Alsaren/operate.aspx.
    /// </summary>
    public class BackUpUtility
    {
        private string table;
        private string xmlFile;
        private SqlConnection conn;

        public BackUpUtility(string table, string xmlFile, SqlConnection conn)
        {
            this.table = table;
            this.xmlFile = xmlFile;
            this.conn = conn;
        }

        public void ReadXml()
        {
            DataSet ds = new DataSet();
            new SqlDataAdapter("select * from [" + table.Replace("]", "]]") + "]", conn).Fill(ds, table);
            ds.WriteXml(xmlFile + ".xml", XmlWriteMode.WriteSchema);
        }
    }
}
