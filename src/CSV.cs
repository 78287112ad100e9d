using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits CSV text into rows of fields. Quoted fields may hold commas, line breaks and doubled
/// quotes; blank lines are skipped.
/// </summary>
public static class CSV
{
	public static List<List<string>> Decode(string text)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var field = new StringBuilder();
		var quoted = false;
		// Strips a leading byte order mark so it does not end up in the first field.
		text = text.TrimStart('\uFEFF');
		for (int i = 0; i < text.Length; i++)
		{
			var c = text[i];
			if (quoted)
			{
				if (c != '"')
				{
					field.Append(c);
				}
				else if (i + 1 < text.Length && text[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else
				{
					// A lone closing quote only ends quoting; any characters after it still join
					// the same field.
					quoted = false;
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				// CRLF counts as one break; a lone CR or LF also ends the row.
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
				{
					i++;
				}
				EndRow(rows, ref row, field);
			}
			else
			{
				field.Append(c);
			}
		}
		// Flushes the last row when the text has no final line break.
		EndRow(rows, ref row, field);
		return rows;
	}

	private static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder field)
	{
		row.Add(field.ToString());
		field.Length = 0;
		// A row holding one empty field is a blank line and is dropped: "a,b\n\n" gives one row,
		// while a line "," has two empty fields and is kept.
		if (row.Count > 1 || row[0].Length > 0)
		{
			rows.Add(row);
		}
		row = new List<string>();
	}
}
