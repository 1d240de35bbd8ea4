/*
 * Holds a table of text cells as rows of columns and reads single cells as typed values. An empty
 * cell gives the caller's default. A shared base class keeps the delimiter and quote characters in
 * one array, tab and double quote by default, followed by carriage return and line feed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelleVan
{
	/// <summary>
	/// Logical representation of a csv file.
	/// </summary>
	public class DataTable
	{
		#region Properties
		
		/// <summary>
		/// Gets the rows of the CSV file.
		/// </summary>
		public List<List<string>> rows { get; internal set; }
		/// <summary>
		/// The setters are internal, so only code in this assembly fills the table.
		/// </summary>
		public List<string> columnNames { get; internal set; }
		public int columnNumber { get; internal set; }
		
		/// <param name="defaultValue">string.IsNullOrEmpty(data)的情况下返回默认值。</param>
		public bool GetBool(int row, int col, bool defaultValue = false)
		{
			string data = GetString(row, col, string.Empty);
			// An empty cell gives the default, but any other text that doesn't parse throws a
			// FormatException. The same holds for GetInt and GetLong.
			return (string.IsNullOrEmpty(data)) ? defaultValue : bool.Parse(data);
		}
		
		public int GetInt(int row, int col, int defaultValue = 0)
		{
			string data = GetString(row, col, string.Empty);
			return (string.IsNullOrEmpty(data)) ? defaultValue : int.Parse(data);
		}
		
		public long GetLong(int row, int col, long defaultValue = 0)
		{
			string data = GetString(row, col, string.Empty);
			return (string.IsNullOrEmpty(data)) ? defaultValue : long.Parse(data);
		}
		
		public string GetString(int row, int col, string defaultValue = "")
		{
			// Cells are indexed directly, so a row or column out of range throws.
			var data = this.rows[row][col];
			return (string.IsNullOrEmpty(data.ToString())) ? defaultValue : data.ToString();
		}
		
		public float GetFloat(int row, int col, float defaultValue = 0)
		{
			var data = this.rows[row][col];
			// GetFloat uses TryParse, so text that doesn't parse, such as "abc", gives the default
			// instead of throwing.
			if (data == null)
			{
				return defaultValue;
			}
			
			float dataFloat = 0.0f;
			if (float.TryParse(data.ToString(), out dataFloat))
			{
				return dataFloat;
			}
			
			return defaultValue;
		}
		
		public Vector2 GetVector2(int row, int col)
		{
			string data = GetString(row, col, string.Empty);
			
			if (string.IsNullOrEmpty(data))
			{
				return Vector2.zero;
			}
			
			// A vector is stored as two numbers joined by an underscore. For example, "3_4.5"
			// gives (3, 4.5). One part or three parts, such as "1_2_3", give Vector2.zero.
			string[] vector2Data = data.Split('_');
			if (vector2Data == null || vector2Data.Length != 2)
			{
				return Vector2.zero;
			}
			
			return new Vector2(Convert.ToSingle(vector2Data[0]), Convert.ToSingle(vector2Data[1]));
		}
		
		public T GetEnum<T> (int row, int col) where T: struct, IConvertible, IFormattable, IComparable
		{
			// The generic constraint can't demand an enum, so the check happens at run time.
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("TEnum must be an enumerated type");
			}
			
			// The cell must hold the enum's numeric value, and an empty cell gives 0. Enum.Parse
			// accepts any number, even one with no named member. A member name in the cell makes
			// int.Parse throw.
			int data = GetInt(row, col);
			object enumData = Enum.Parse(typeof(T), data.ToString());
			return (T)enumData;
		}
		
		#endregion
	}
	
	#region Assistant Class
	
	/// <summary>
	/// Handles the general functions and defines some constants shared by the
	/// CSVFile and CSVWriter classes.
	/// </summary>
	public abstract class CsvFileCommon
	{
		#region Constructor (1)
		
		/// <summary>
		/// Constructor.
		/// </summary>
		protected CsvFileCommon()
		{}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets/sets the Delimiter character.  This character defines the
		/// 'end' of a column data value and the start of another.  This
		/// character cannot be the Quote character or the Linefeed or
		/// Carriage Return character.
		/// </summary>
		public char Delimiter
		{
			get
			{
				// Delimiter and Quote read and write slots 0 and 1 of SpecialChars, so setting
				// them changes the shared array.
				return SpecialChars[0];
			}
			set
			{
				SpecialChars[0] = value;
			}
		}
		
		/// <summary>
		/// Gets/sets the Quote character.  This character defines the start
		/// and end of a column data value.  The data between the start and
		/// end quote characters can contain the Delimiter character.  This
		/// allows a Quoted data value to have the Delimiter character embedded
		/// in the data value.  This character cannot be the Delimiter character
		/// or the Linefeed or Carriage Return character.
		/// </summary>
		public char Quote
		{
			get
			{
				return SpecialChars[1];
			}
			set
			{
				SpecialChars[1] = value;
			}
		}
		#endregion
		
		#region Constants
		
		// Special characters in the reserved array
		/// <summary>
		/// Delimiter character index into ReservedChars or SpecialChars.
		/// </summary>
		private const int DelimiterIndex = 0;
		
		/// <summary>
		/// Quote character index into ReservedChars or SpecialChars.
		/// </summary>
		private const int QuoteIndex = 1;
		#endregion
		
		#region Instance Variables
		
		/// <summary>
		/// The Delimiter, Quote, CR and LF special characters as an array for
		/// quick reference.
		/// SpecialChars[0] = Delimiter
		/// SpecialChars[1] = Quote
		/// SpecialChars[2] = CR
		/// SpecialChars[3] = LF
		/// </summary>
		protected char[] SpecialChars = {'\t', '\"', '\r', '\n'};
		
		#endregion
	}
	#endregion
}
