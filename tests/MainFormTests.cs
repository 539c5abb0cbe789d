/*
 * Tests MainForm's text-to-grid conversion and its saved settings. The tests call ConvertText
 * directly and reach the private controls and the convert handler through Reach. ConvertText is
 * expected to fill columns from the right, top to bottom, one character per cell. Empty cells
 * become &nbsp; and HTML-special characters are escaped. The settings test converts through the
 * button, then starts new forms to check what their Load restores, including from an empty
 * settings file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NtdSample.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void ConvertFillsColumnsFromTheRightAndTurnsPunctuation()
		{
			using (MainForm form = new MainForm())
			{
				int xCount = (int)Reach.Field<NumericUpDown>(form, "numHorz").Value;
				int yCount = (int)Reach.Field<NumericUpDown>(form, "numVert").Value;

				// The designer grid is 20 by 20. The line break moves on to the next column to the
				// left, and 「 is turned to ┐ at the top of that column, with い below it.
				List<string[]> rows = Reach.Cells(form.ConvertText("あ\r\n「い", xCount, yCount));

				Assert.Equal(20, rows.Count);
				Assert.Equal(20, rows[0].Length);
				Assert.Equal("あ", rows[0][19]);
				Assert.Equal("&nbsp;", rows[1][19]);
				Assert.Equal("┐", rows[0][18]);
				Assert.Equal("い", rows[1][18]);
				Assert.Equal("&nbsp;", rows[0][17]);

				List<string[]> marks = Reach.Cells(form.ConvertText("<&>", 1, 3));
				Assert.Equal(new[] { "&lt;" }, marks[0]);
				Assert.Equal(new[] { "&amp;" }, marks[1]);
				Assert.Equal(new[] { "&gt;" }, marks[2]);
			}
		}

		[Fact]
		public void ConvertTextSizesItsGridFromItsArguments()
		{
			using (MainForm form = new MainForm())
			{
				// With 3 columns of 2 cells, あ and い fill the rightmost column from the top and う
				// starts the middle column. The leftmost column stays &nbsp;.
				List<string[]> rows = Reach.Cells(form.ConvertText("あいう", 3, 2));

				Assert.Equal(2, rows.Count);
				Assert.Equal(new[] { "&nbsp;", "う", "あ" }, rows[0]);
				Assert.Equal(new[] { "&nbsp;", "&nbsp;", "い" }, rows[1]);
			}
		}

		[Fact]
		public void ConvertButtonSavesGridSettingsThatTheNextStartRestores()
		{
			using (MainForm form = new MainForm())
			{
				Reach.Field<NumericUpDown>(form, "numVert").Value = 2;
				Reach.Field<NumericUpDown>(form, "numHorz").Value = 3;
				Reach.Field<CheckBox>(form, "checkAllPage").Checked = true;
				Reach.Field<TextBox>(form, "textBoxPrev").Text = "あいう";

				// The handler is called directly, as a click would call it. The 3 by 2 grid must
				// produce six cells of width 40.
				Reach.Call(form, "btnGo_Click", form, EventArgs.Empty);

				string html = Reach.Field<TextBox>(form, "textBoxPost").Text;
				Assert.StartsWith("<html>", html);
				Assert.Equal(6, Regex.Matches(html, "<td width=\"40\"").Count);
				Assert.EndsWith("</html>\r\n", html);
			}
			// Showing a new form raises its Load, which must read back the values the convert
			// saved.
			using (MainForm next = new MainForm())
			{
				next.Show();

				Assert.Equal(2, Reach.Field<NumericUpDown>(next, "numVert").Value);
				Assert.Equal(3, Reach.Field<NumericUpDown>(next, "numHorz").Value);
				Assert.True(Reach.Field<CheckBox>(next, "checkAllPage").Checked);
			}

			// A settings file left empty by a failed save, in the program's own store (kept per
			// assembly), keeps the designer defaults. Mono hands an exception thrown in Load to
			// Application.ThreadException.
			using (IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, AppDomain.CurrentDomain.Evidence, null, typeof(MainForm).Assembly.Evidence, null))
			{
				// FileMode.Create truncates the settings file to zero bytes.
				new IsolatedStorageFileStream("ntdsample.dat", FileMode.Create, store).Close();
			}
			Exception loadFailure = null;
			ThreadExceptionEventHandler record = (sender, e) => loadFailure = e.Exception;
			Application.ThreadException += record;
			try
			{
				using (MainForm next = new MainForm())
				{
					next.Show();

					Assert.Equal(20, Reach.Field<NumericUpDown>(next, "numVert").Value);
				}
			}
			finally
			{
				Application.ThreadException -= record;
			}
			// Checked after unhooking, so an exception thrown in Load and caught through
			// ThreadException still fails the test.
			Assert.Null(loadFailure);
		}
	}
}
