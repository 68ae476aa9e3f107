/*
 * Lists the kinds of indexable source. Each member carries attributes that the GetAttribute
 * methods in Attributes.cs find by reflection, looking up the enum field by its name: field labels
 * and defaults, help texts, and whether records of the kind are saved. A label left null means the
 * field is unused for that kind. Member names are also the text stored in the SourceType attribute
 * of indexableSourceRecord.xml and parsed back with Enum.Parse. Renaming a member therefore makes
 * saved records of that kind fail to load.
 */
namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords
{
    /// <summary>The kinds of indexable source; the attributes give the Index Manager's labels and help for each field.</summary>
    public enum SourceType
    {
        [IndexableSourceFields(LocationText = "Start URL", LocationDefaultValue = "http://")]
        [IndexableSourceFieldHelp(LocationHelp = "The web page the crawler starts from; it follows the links of the pages under the same site.")]
        Website,

        /// <summary>
        /// Query holds the virtual path that FileSystemFolderBasedSourceRecord.GetVirtualPath
        /// returns. Location holds the folder.
        /// </summary>
        [IndexableSourceFields(LocationText = "Folder", QueryText = "Virtual path (URL)")]
        [IndexableSourceFieldHelp(LocationHelp = "The folder whose documents (and sub-folders) are indexed.",
            QueryHelp = "The URL the folder is reached by, e.g. http://server/docs/ or file:///C:/docs/; search results link to it.")]
        FileSystemDocumentStore,

        /// <summary>
        /// The three database kinds share the same four labels, and the factory gives them the base
        /// IndexableSourceRecord class.
        /// </summary>
        [IndexableSourceFields(LocationText = "Connection string", QueryText = "SQL query", UniqueText = "Unique column", ResultURLText = "Result URL")]
        [IndexableSourceFieldHelp(LocationHelp = "SQL Server connection string.", QueryHelp = "SELECT statement returning the rows to index.",
            UniqueHelp = "Column that identifies a row.", ResultURLHelp = "URL of a row's page in search results; {0} stands for the unique column's value.")]
        MSSQL_DB,

        [IndexableSourceFields(LocationText = "Connection string", QueryText = "SQL query", UniqueText = "Unique column", ResultURLText = "Result URL")]
        [IndexableSourceFieldHelp(LocationHelp = "Oracle connection string.", QueryHelp = "SELECT statement returning the rows to index.",
            UniqueHelp = "Column that identifies a row.", ResultURLHelp = "URL of a row's page in search results; {0} stands for the unique column's value.")]
        Oracle_DB,

        [IndexableSourceFields(LocationText = "Connection string", QueryText = "SQL query", UniqueText = "Unique column", ResultURLText = "Result URL")]
        [IndexableSourceFieldHelp(LocationHelp = "OLE DB connection string.", QueryHelp = "SELECT statement returning the rows to index.",
            UniqueHelp = "Column that identifies a row.", ResultURLHelp = "URL of a row's page in search results; {0} stands for the unique column's value.")]
        OLE_DB,

        /// <summary>
        /// This is the only kind with MoreOptions set, so its extension data (the Options table) is
        /// editable.
        /// </summary>
        [IndexableSourceFields(LocationText = "Assembly path", QueryText = "Provider type name", UniqueText = "Unique column", ResultURLText = "Result URL", MoreOptions = true)]
        [IndexableSourceFieldHelp(LocationHelp = "Path of the assembly holding your DataSet provider.", QueryHelp = "Full name of the provider class.",
            UniqueHelp = "Column that identifies a row.", ResultURLHelp = "URL of a row's page in search results; {0} stands for the unique column's value.")]
        CustomDataSetProvider,

        /// <summary>Documents added one by one, and the Index Manager's "All" and "Unassigned" lists.</summary>
        [IndexableSourceFields]
        [IndexableSourceFieldHelp]
        [IndexableSourceRecordPersistence(false)]
        Other
    }
}
