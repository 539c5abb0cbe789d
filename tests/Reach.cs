using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

// Windows Forms on Mono keeps one X connection; the forms of all tests are made one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NtdSample.Tests
{
	/// <summary>
	/// Reaches the designer's private controls and event handlers, as the forms' own events do.
	/// </summary>
	internal static class Reach
	{
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		public static void Call(object owner, string name, params object[] args)
		{
			owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
		}

		// The cells of each <tr> of the generated tables, row by row.
		public static List<string[]> Cells(string html)
		{
			List<string[]> rows = new List<string[]>();
			foreach (Match row in Regex.Matches(html, "<tr>(.*?)</tr>", RegexOptions.Singleline))
			{
				MatchCollection cells = Regex.Matches(row.Groups[1].Value, "<td[^>]*>(.*?)</td>");
				string[] texts = new string[cells.Count];
				for (int i = 0; i < cells.Count; i++)
				{
					texts[i] = cells[i].Groups[1].Value;
				}
				rows.Add(texts);
			}
			return rows;
		}
	}
}
