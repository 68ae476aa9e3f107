namespace Zallavio.SearchEngine.DataAccess.IndexableSourceRecords { public class AllIndexableSourceRecords : IndexableSourceRecord { public AllIndexableSourceRecords() {Location = "All"; } } }
