/*
 * Builds a string-keyed lookup table over each of fourteen static hash-entry arrays and attaches
 * it to the section with the same index. AssignSegments reads the arrays and Sections but never
 * creates them, so both must be set before it runs.
 */
namespace App.Tables
{
    internal partial class DataTables
    {
		internal static int BuildNumber;

		/// <summary>
		/// Index i receives the table built from segment i, and AssignSegments writes indexes 0
		/// through 13.
		/// </summary>
		internal static Signatures.MethodSignature[] Sections;

		/// <summary>
		/// One of fourteen entry arrays, numbered to match the Sections index whose Lookup wraps
		/// it.
		/// </summary>
		private static HashTables.HashEntry[] segment0;

		private static HashTables.HashEntry[] segment1;

		private static HashTables.HashEntry[] segment2;

		private static HashTables.HashEntry[] segment3;

		private static HashTables.HashEntry[] segment4;

		private static HashTables.HashEntry[] segment5;

		private static HashTables.HashEntry[] segment6;

		private static HashTables.HashEntry[] segment7;

		private static HashTables.HashEntry[] segment8;

		private static HashTables.HashEntry[] segment9;

		private static HashTables.HashEntry[] segment10;

		private static HashTables.HashEntry[] segment11;

		private static HashTables.HashEntry[] segment12;

		private static HashTables.HashEntry[] segment13;

		internal static void AssignSegments()
		{
			// Each table gets its segment plus a per-segment count: most pass 315, while segments
			// 5, 8 and 13 pass 316, 190 and 202.
			DataTables.Sections[0].Lookup = new Collections2.StringKeyTable(DataTables.segment0, 315);
			DataTables.Sections[1].Lookup = new Collections2.StringKeyTable(DataTables.segment1, 315);
			DataTables.Sections[2].Lookup = new Collections2.StringKeyTable(DataTables.segment2, 315);
			DataTables.Sections[3].Lookup = new Collections2.StringKeyTable(DataTables.segment3, 315);
			DataTables.Sections[4].Lookup = new Collections2.StringKeyTable(DataTables.segment4, 315);
			DataTables.Sections[5].Lookup = new Collections2.StringKeyTable(DataTables.segment5, 316);
			DataTables.Sections[6].Lookup = new Collections2.StringKeyTable(DataTables.segment6, 315);
			DataTables.Sections[7].Lookup = new Collections2.StringKeyTable(DataTables.segment7, 315);
			DataTables.Sections[8].Lookup = new Collections2.StringKeyTable(DataTables.segment8, 190);
			DataTables.Sections[9].Lookup = new Collections2.StringKeyTable(DataTables.segment9, 315);
			DataTables.Sections[10].Lookup = new Collections2.StringKeyTable(DataTables.segment10, 315);
			DataTables.Sections[11].Lookup = new Collections2.StringKeyTable(DataTables.segment11, 315);
			DataTables.Sections[12].Lookup = new Collections2.StringKeyTable(DataTables.segment12, 315);
			// If Sections has fewer than fourteen elements, an assignment throws
			// IndexOutOfRangeException, and the lower indexes keep the tables already assigned.
			DataTables.Sections[13].Lookup = new Collections2.StringKeyTable(DataTables.segment13, 202);
		}
	}
}
