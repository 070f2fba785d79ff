using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Talnonex.Utils
{
	/// <summary>
	/// TableUtils class provides static methods for manipulating DataTable.
	/// </summary>
	public class TableUtils
	{
		/// <summary>
		/// Sorting of DataTable
		/// </summary>
		/// <param name="table">Original DataTable.</param>
		/// <param name="sort">sort string.</param>
		/// <returns>Sorted DataTable. It is a copy of the original one.</returns>
		public static DataTable SortTable( DataTable table, string sort )
		{
			//clone a copy of the original DataTable
			DataTable dest = table.Clone();

			//retrieve all the rows in the gested sequence
			DataRow[] Rows = table.Select(null, sort);

			//copy data to the cloned DataTable
			for( int i = 0; i <= Rows.GetUpperBound(0); i++ )
			{
				//object used for copying and retrieve all elements in matrix sequence of record coordinates
				object[] objArray = new object[Rows[i].ItemArray.GetUpperBound(0) + 1];
				// Values are copied into a fresh array, so the new rows share nothing with the
				// source. Rows arrive in Select's sort order, e.g. "Name ASC".
				for( int j = 0; j <= Rows[i].ItemArray.GetUpperBound(0); j++ )
				{
					objArray[j] = Rows[i][j];
				}

				//import and sorting new reconstructed records to the new DataTable
				DataRow newRow = dest.NewRow();
				newRow.ItemArray = objArray;
				dest.Rows.Add(newRow);
			}

			//return the new sorted DataTable
			return dest;
		}
		/// <summary>
		/// Get the Sorted DataTable result
		/// </summary>
		/// <param name="table">DataTable to sort.</param>
		/// <param name="sort">Sorting string</param>
		public static void GetSortedTable(ref DataTable table, string sort)
		{
			// Replaces the caller's reference with a sorted copy. The table it pointed to is left
			// unchanged.
			table = SortTable(table, sort);
		}

		/// <summary>
		/// Converts string array to DataTable.
		/// </summary>
		/// <param name="arr">String array.</param>
		/// <param name="delimiter">Delimiter</param>
		/// <param name="headers">Flag indicating does data have headers.</param>
		/// <returns>DataTable.</returns>
		public static DataTable ArrayToDataTable(string[] arr, char[] delimiter, bool headers)
		{
			// The first line fixes the column count. An empty array throws here.
			DataTable dt = new DataTable();
			//Creating header columns
			string[] columns = arr[0].Split(delimiter);
			// Without headers the columns get the default names Column1, Column2 and so on.
			foreach(string column in columns)
			{
				if (headers)
				{
					// A repeated header name throws DuplicateNameException.
					dt.Columns.Add(column);
				}
				else
				{
					dt.Columns.Add();
				}
			}
			//Filling rows
			for (int i = 0; i<arr.Length; i++)
			{
				// With headers, line 0 supplies only column names. Without headers it is data too.
				if (( headers && i != 0) || (!headers))
				{
					string line = arr[i];
					string[] rows = line.Split(delimiter);
					DataRow row = dt.NewRow();
					for (int j = 0; j < rows.Length; j++)
					{
						// A line with more fields than the first line throws. Missing trailing
						// fields stay DBNull.
						row[j] = rows[j];
					}
					dt.Rows.Add(row);
				}

			}
			return dt;
		}

		/// <summary>
		/// Converts string array to DataTable.
		/// </summary>
		/// <param name="arr">String array.</param>
		/// <param name="headers">Flag indicating does data have headers.</param>
		/// <returns>DataTable.</returns>
		public static DataTable ArrayToDataTable(string[] arr, bool headers)
		{
			DataTable dt = new DataTable();
			//regex pattern
			string delimiter = "(?:^|,)(?:\"((?>[^\"]+|\"\")*)\"|([^\",]*))";
			// Each match is one field. Group 1 is a quoted field, group 2 an unquoted one.
			// Example: a,"b,c","d""e" gives a | b,c | d"e.
			Regex regex = new Regex(delimiter);
			for(int i = 0; i<arr.Length; i++)
			{
				Match match = regex.Match(arr[i]);
				DataRow row = dt.NewRow();
				int j = 0;
				while(match.Success)
				{
					string m = String.Empty;
					if (match.Groups[1].Success)
					{
						m = match.Groups[1].Value.Replace("\"\"", "\"");
					}
					else
					{
						m = match.Groups[2].Value;
					}
					// Columns are created only from the first line.
					if (i == 0)
					{
						if (headers)
						{
							dt.Columns.Add(m);
						}
						else
						{
							// Without headers the first line adds the columns and also fills the
							// row.
							dt.Columns.Add();
							row[j] = m;
						}
					}
					else
					{
						// A later line with more fields than the first line throws.
						row[j] = m;
					}
					j++;
					match = match.NextMatch();
				}
				// The header line is parsed but never added as a row.
				if ((i != 0) || (!headers))
				{
					dt.Rows.Add(row);
				}
			}
			return dt;
		}
		
		/// <summary>
		/// Creates DataTable with given columns.
		/// </summary>
		/// <param name="tableName">Name of table.</param>
		/// <param name="columns">Array of columns.</param>
		public static DataTable CreateDataTable(string tableName, string[] columns)
		{
			DataTable dt = new DataTable(tableName);
			// Invariant culture makes sorting and Select comparisons independent of the machine's
			// locale.
			dt.Locale = CultureInfo.InvariantCulture;
			for (int i = 0; i < columns.Length; i++)
			{
				DataColumn column = new DataColumn(columns[i]);
				// New rows start with empty strings instead of DBNull.
				column.DefaultValue = String.Empty;
				dt.Columns.Add(column);
			}
			return dt;
			
		}

		/// <summary>
		/// Creates DataTable with given columns.
		/// </summary>
		/// <param name="tableName">Name of table.</param>
		/// <param name="columns">Array of columns.</param>
		/// <param name="columnTypes">Array of column Types.</param>
		public static DataTable CreateDataTable(string tableName, string[] columns, string[] columnTypes)
		{
			DataTable dt = new DataTable(tableName);
			for (int i = 0; i < columns.Length; i++)
			{
				// Needs type names Type.GetType can resolve, e.g. "System.Int32", since an
				// unresolved name gives null. columnTypes must be at least as long as columns.
				DataColumn column = new DataColumn(columns[i], Type.GetType(columnTypes[i]));
				dt.Columns.Add(column);
			}
			return dt;
		}
		
	}
}
