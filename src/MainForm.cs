/*
 * A Windows Forms tool that loads a text file into the upper box and turns it into HTML tables
 * that show the text in vertical columns, read top to bottom and right to left, in the lower box
 * for copying. btnGo_Click saves the grid size and the page option to an isolated storage file,
 * then calls ConvertText. ConvertText fills a char matrix one column at a time and hands each full
 * grid to MakeTable, which passes every cell to ChangeTextDirection to remap punctuation, brackets
 * and arrows and to escape markup characters. MainForm_Load checks the security zone of the
 * application's base directory, then restores the saved settings from the same file, so writer and
 * reader must keep the same line order: rows, columns, checkbox.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using System.Text;
using System.IO;
using System.Security.Policy;
using System.Security;
using System.Security.Permissions;

namespace NtdSample
{
	/// <summary>
	/// MainForm の概要の説明です。
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Isolated storage file shared by btnGo_Click, which rewrites it, and MainForm_Load, which
		/// reads it back.
		/// </summary>
		private const string strIsoStoreFile = "ntdsample.dat";

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button btnEnd;
		private System.Windows.Forms.Button btnAbout;
		private System.Windows.Forms.Button btnClip;
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.Label labelFDlg;
		private System.Windows.Forms.TextBox textBoxPrev;
		private System.Windows.Forms.TextBox textBoxPost;
		private System.Windows.Forms.Button btnOpen;
		/// <summary>
		/// Row count of each table, passed to ConvertText as yCount; the designer sets minimum 1
		/// and start value 20.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numVert;
		/// <summary>
		/// Column count of each table, passed to ConvertText as xCount.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numHorz;
		private System.Windows.Forms.Label labelVert;
		private System.Windows.Forms.Label labelHorz;
		private System.Windows.Forms.Label labelClip;
		private System.Windows.Forms.Label labelStore;
		private System.Windows.Forms.Label labelDisp;
		/// <summary>
		/// When checked, ConvertText wraps the tables in a full HTML page; its state is also
		/// persisted with the grid size.
		/// </summary>
		private System.Windows.Forms.CheckBox checkAllPage;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MainForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOpen = new System.Windows.Forms.Button();
			this.btnClip = new System.Windows.Forms.Button();
			this.textBoxPrev = new System.Windows.Forms.TextBox();
			this.btnGo = new System.Windows.Forms.Button();
			this.btnAbout = new System.Windows.Forms.Button();
			this.labelDisp = new System.Windows.Forms.Label();
			this.btnEnd = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelFDlg = new System.Windows.Forms.Label();
			this.textBoxPost = new System.Windows.Forms.TextBox();
			this.labelClip = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.checkAllPage = new System.Windows.Forms.CheckBox();
			this.numVert = new System.Windows.Forms.NumericUpDown();
			this.labelVert = new System.Windows.Forms.Label();
			this.labelStore = new System.Windows.Forms.Label();
			this.labelHorz = new System.Windows.Forms.Label();
			this.numHorz = new System.Windows.Forms.NumericUpDown();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numVert)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHorz)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOpen
			// 
			this.btnOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnOpen.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnOpen.Location = new System.Drawing.Point(8, 16);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(104, 23);
			this.btnOpen.TabIndex = 0;
			this.btnOpen.Text = "ファイルを開く(&O)";
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// btnClip
			// 
			this.btnClip.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnClip.Location = new System.Drawing.Point(8, 16);
			this.btnClip.Name = "btnClip";
			this.btnClip.Size = new System.Drawing.Size(144, 23);
			this.btnClip.TabIndex = 0;
			this.btnClip.Text = "クリップボードへコピー(&C)";
			this.btnClip.Click += new System.EventHandler(this.btnClip_Click);
			// 
			// textBoxPrev
			// 
			this.textBoxPrev.AcceptsReturn = true;
			this.textBoxPrev.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.textBoxPrev.Location = new System.Drawing.Point(8, 48);
			this.textBoxPrev.Multiline = true;
			this.textBoxPrev.Name = "textBoxPrev";
			this.textBoxPrev.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxPrev.Size = new System.Drawing.Size(488, 80);
			this.textBoxPrev.TabIndex = 2;
			this.textBoxPrev.Text = "";
			// 
			// btnGo
			// 
			this.btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnGo.Location = new System.Drawing.Point(8, 40);
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = new System.Drawing.Size(104, 24);
			this.btnGo.TabIndex = 5;
			this.btnGo.Text = "変換(&Go)";
			this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
			// 
			// btnAbout
			// 
			this.btnAbout.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnAbout.BackColor = System.Drawing.SystemColors.Control;
			this.btnAbout.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnAbout.Location = new System.Drawing.Point(264, 472);
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(120, 23);
			this.btnAbout.TabIndex = 4;
			this.btnAbout.Text = "バージョン情報(&V)";
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// labelDisp
			// 
			this.labelDisp.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.labelDisp.BackColor = System.Drawing.SystemColors.Info;
			this.labelDisp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelDisp.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.labelDisp.ForeColor = System.Drawing.SystemColors.InfoText;
			this.labelDisp.Location = new System.Drawing.Point(8, 8);
			this.labelDisp.Name = "labelDisp";
			this.labelDisp.Size = new System.Drawing.Size(504, 64);
			this.labelDisp.TabIndex = 0;
			this.labelDisp.Text = "\n縦書きのHTMLページを生成するツールです。（仕組みとしては、テーブルを使って縦書きに見せます。）" +
				"\n●テキストファイルの文字データを縦書きHTML用のテーブルデータに変換します。" +
				"\n●変換したデータはクリップボードへのコピーを経由してほかのアプリケーションで利用することができます。";
			// 
			// btnEnd
			// 
			this.btnEnd.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnEnd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnEnd.Location = new System.Drawing.Point(400, 472);
			this.btnEnd.Name = "btnEnd";
			this.btnEnd.Size = new System.Drawing.Size(104, 23);
			this.btnEnd.TabIndex = 5;
			this.btnEnd.Text = "終了(&X)";
			this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox1.Controls.Add(this.labelFDlg);
			this.groupBox1.Controls.Add(this.btnOpen);
			this.groupBox1.Controls.Add(this.textBoxPrev);
			this.groupBox1.Location = new System.Drawing.Point(8, 88);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(512, 136);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "■ 変換元の文字データ ■ 縦書きHTML化したい「テキストファイル」を開いてください" +
				"。";
			// 
			// labelFDlg
			// 
			this.labelFDlg.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.labelFDlg.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.labelFDlg.Location = new System.Drawing.Point(120, 24);
			this.labelFDlg.Name = "labelFDlg";
			this.labelFDlg.Size = new System.Drawing.Size(272, 16);
			this.labelFDlg.TabIndex = 1;
			this.labelFDlg.Text = "－【ファイルダイアログ：FileDialogPermission(Open)】";
			// 
			// textBoxPost
			// 
			this.textBoxPost.AcceptsReturn = true;
			this.textBoxPost.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBoxPost.Location = new System.Drawing.Point(8, 48);
			this.textBoxPost.Multiline = true;
			this.textBoxPost.Name = "textBoxPost";
			this.textBoxPost.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxPost.Size = new System.Drawing.Size(496, 80);
			this.textBoxPost.TabIndex = 2;
			this.textBoxPost.Text = "";
			// 
			// labelClip
			// 
			this.labelClip.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.labelClip.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.labelClip.Location = new System.Drawing.Point(168, 24);
			this.labelClip.Name = "labelClip";
			this.labelClip.Size = new System.Drawing.Size(288, 16);
			this.labelClip.TabIndex = 1;
			this.labelClip.Text = "－【自身のクリップボード：UIPermission(OwnClipboard)】";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox2.Controls.Add(this.checkAllPage);
			this.groupBox2.Controls.Add(this.numVert);
			this.groupBox2.Controls.Add(this.labelVert);
			this.groupBox2.Controls.Add(this.btnGo);
			this.groupBox2.Controls.Add(this.labelStore);
			this.groupBox2.Controls.Add(this.labelHorz);
			this.groupBox2.Controls.Add(this.numHorz);
			this.groupBox2.Location = new System.Drawing.Point(8, 240);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(512, 72);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "■ 変換処理 ■ 縦と横のマス数（セル数）を指定して変換を実行してください。";
			// 
			// checkAllPage
			// 
			this.checkAllPage.Location = new System.Drawing.Point(280, 16);
			this.checkAllPage.Name = "checkAllPage";
			this.checkAllPage.Size = new System.Drawing.Size(168, 24);
			this.checkAllPage.TabIndex = 4;
			this.checkAllPage.Text = "HTMLページ全体を出力する";
			// 
			// numVert
			// 
			this.numVert.BackColor = System.Drawing.SystemColors.Control;
			this.numVert.Location = new System.Drawing.Point(72, 16);
			this.numVert.Minimum = new System.Decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			this.numVert.Name = "numVert";
			this.numVert.ReadOnly = true;
			this.numVert.Size = new System.Drawing.Size(48, 19);
			this.numVert.TabIndex = 1;
			this.numVert.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numVert.Value = new System.Decimal(new int[] {
																  20,
																  0,
																  0,
																  0});
			// 
			// labelVert
			// 
			this.labelVert.Location = new System.Drawing.Point(8, 16);
			this.labelVert.Name = "labelVert";
			this.labelVert.Size = new System.Drawing.Size(64, 16);
			this.labelVert.TabIndex = 0;
			this.labelVert.Text = "縦のマス数：";
			// 
			// labelStore
			// 
			this.labelStore.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.labelStore.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.labelStore.Location = new System.Drawing.Point(120, 48);
			this.labelStore.Name = "labelStore";
			this.labelStore.Size = new System.Drawing.Size(336, 16);
			this.labelStore.TabIndex = 6;
			this.labelStore.Text = "－【分離された記憶領域ファイル：IsolatedStorageFilePermission】";
			// 
			// labelHorz
			// 
			this.labelHorz.Location = new System.Drawing.Point(136, 16);
			this.labelHorz.Name = "labelHorz";
			this.labelHorz.Size = new System.Drawing.Size(64, 16);
			this.labelHorz.TabIndex = 2;
			this.labelHorz.Text = "横のマス数：";
			// 
			// numHorz
			// 
			this.numHorz.Location = new System.Drawing.Point(200, 16);
			this.numHorz.Minimum = new System.Decimal(new int[] {
																	1,
																	0,
																	0,
																	0});
			this.numHorz.Name = "numHorz";
			this.numHorz.ReadOnly = true;
			this.numHorz.Size = new System.Drawing.Size(48, 19);
			this.numHorz.TabIndex = 3;
			this.numHorz.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numHorz.Value = new System.Decimal(new int[] {
																  20,
																  0,
																  0,
																  0});
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupBox3.Controls.Add(this.btnClip);
			this.groupBox3.Controls.Add(this.labelClip);
			this.groupBox3.Controls.Add(this.textBoxPost);
			this.groupBox3.Location = new System.Drawing.Point(8, 328);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(512, 136);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "■ 縦書きHTML用のテーブルデータ ■ 変換されたデータはコピーすることができ" +
				"ます。";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(528, 501);
			this.Controls.Add(this.btnEnd);
			this.Controls.Add(this.btnAbout);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.labelDisp);
			this.Name = "MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "縦書きHTML生成ツール－【安全なトップレベルウィンドウ：SafeTopLevelWindows】";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numVert)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHorz)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		private static void Main() 
		{
			Application.Run(new MainForm());
		}

		private void btnOpen_Click(object sender, System.EventArgs e)
		{
			// Asks before replacing existing text; the default button is No.
			if (this.textBoxPrev.Text.Length > 0)
			{
				DialogResult answer = MessageBox.Show("すでにテキストが入力されています。\nほかのファイルを開くと削除されますが、よろしいでしょうか？", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (answer.Equals(DialogResult.No))
				{
					return;
				}
			}
			System.Windows.Forms.Cursor oldCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "テキスト ファイル (*.txt)|*.txt|すべてのファイル (*.*)|*.*";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				Stream input = dlg.OpenFile();
				// Encoding.Default reads the file in the system's ANSI code page, not as UTF-8.
				StreamReader reader = new StreamReader(input, System.Text.Encoding.Default);
				string line;
				StringBuilder sb = new StringBuilder("");
				while((line = reader.ReadLine()) != null)
				{
					// ReadLine drops each line ending, so CR LF is appended again; an empty file
					// yields empty text, which btnGo_Click rejects.
					sb.Append(line + "\r\n");
				
				}
				reader.Close();
				input.Close();
				// A tab becomes two ideographic spaces, so it takes two cells in the grid.
				sb.Replace("\t", "\u3000\u3000");
				this.textBoxPrev.Text = sb.ToString();
			}
			this.Cursor = oldCursor;
		}

		private void btnGo_Click(object sender, System.EventArgs e)
		{
			if (this.textBoxPrev.Text.Length == 0)
			{
				MessageBox.Show("変換する文字データがありません。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Output is overwritten only after the user agrees.
			if (this.textBoxPost.Text.Length > 0)
			{
				DialogResult answer = MessageBox.Show("変換後のデータが残っています。\nほかのファイルを開くと削除されますが、よろしいでしょうか？", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (answer.Equals(DialogResult.No))
				{
					return;
				}
			}
			// The store is scoped to the current user and the application domain's identity,
			// matching the one MainForm_Load opens.
			IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForDomain();
			try
			{
				// The existing file is removed first because the stream below opens with
				// CreateNew, which fails if the file already exists.
				if (isoStore.GetFileNames(strIsoStoreFile).Length > 0)
				{
					isoStore.DeleteFile(strIsoStoreFile);
				}
			}
			catch (IsolatedStorageException)
			{
				// If the store cannot be queried or cleared, the handler returns without
				// converting.
				isoStore.Dispose();
				isoStore.Close();
				return;
			}
			StreamWriter writer = null;
		    try
			{
				// A failure while saving is swallowed by the empty catch, so conversion still runs
				// with the current values.
				IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(strIsoStoreFile, FileMode.CreateNew , FileAccess.Write , isoStore);
				writer = new StreamWriter(isoStream);
				// Line order here must match the order of the Parse calls in MainForm_Load.
				writer.WriteLine(this.numVert.Value.ToString());
				writer.WriteLine(this.numHorz.Value.ToString());
				writer.WriteLine(this.checkAllPage.Checked.ToString());
			}
			catch (IsolatedStorageException)
			{
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}
			isoStore.Dispose();
			isoStore.Close();

			System.Windows.Forms.Cursor oldCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			// The column count (numHorz) goes in as xCount and the row count (numVert) as yCount.
			this.textBoxPost.Text = ConvertText(this.textBoxPrev.Text, (int)this.numHorz.Value, (int)this.numVert.Value);
			this.Cursor = oldCursor;
		}

		private void btnClip_Click(object sender, System.EventArgs e)
		{
			if (this.textBoxPost.Text == "")
			{
				MessageBox.Show("コピーするデータがありません。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			try
			{
				// If clipboard access is refused, the SecurityException is swallowed and no
				// message is shown.
				System.Windows.Forms.Clipboard.SetDataObject(this.textBoxPost.Text);
				MessageBox.Show("クリップボードにコピーしました。", "情報", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (SecurityException)
			{
			}
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			string base_dir = AppDomain.CurrentDomain.BaseDirectory;
			// A run from the local machine, or with no zone, asks whether to continue; Internet or
			// Intranet zones skip the prompt.
			SecurityZone sz = Zone.CreateFromUrl(base_dir).SecurityZone;
			if (sz.Equals(SecurityZone.MyComputer) || sz.Equals(SecurityZone.NoZone))
			{
				DialogResult answer = MessageBox.Show("本アプリケーションはノータッチ デプロイメント専用のアプリケーションです。\n\n現在の" + sz.ToString() + "ゾーンからの使用は想定されていません。\nInternetゾーンまたはIntranetゾーンでご利用ください。\n\nこのまま強制的に起動しますか？", "起動確認", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (answer.Equals(DialogResult.No))
				{
					// Close is requested from inside Load; the code below still runs before the
					// form goes away.
					this.Close();
				}
			}
			IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForDomain();

			// GetFileNames with the exact name as pattern returns one entry only if a saved file
			// exists.
			if (isoStore.GetFileNames(strIsoStoreFile).Length != 0)
			{
				IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(strIsoStoreFile, FileMode.Open, FileAccess.Read, isoStore);
				StreamReader reader = null;
				try
				{
					reader = new StreamReader(isoStream);
					// If the file has fewer lines, ReadLine returns null and Parse throws
					// ArgumentNullException, caught below.
					this.numVert.Value = Decimal.Parse(reader.ReadLine());
					this.numHorz.Value = Decimal.Parse(reader.ReadLine());
					this.checkAllPage.Checked = Boolean.Parse(reader.ReadLine());
				}
				catch (IsolatedStorageException)
				{
				}
				// A file cut short by a failed save has lines missing; the values not read keep
				// their defaults.
				catch (ArgumentNullException)
				{
				}
				finally
				{
					reader.Close();
				}
			}
			isoStore.Dispose();
			isoStore.Close();
		}

		private void btnAbout_Click(object sender, System.EventArgs e)
		{
			AboutFrm dlg = new AboutFrm();
			dlg.ShowDialog();
		}

		private void btnEnd_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Cells are filled down a column, then one column to the left. With xCount 2, yCount 3 and
		/// "ab\nc", the right column gets a, b and a space, and the left column gets c followed by
		/// two padding spaces.
		/// </summary>
		public string ConvertText(string strPrev, int xCount, int yCount)
		{
			// 総マス数分の2次元char配列を生成
			char[,] bunshomatrix = new char[xCount, yCount];
			char c = ' ';
			int startX = xCount - 1;
			int startY = yCount - 1;
			
			// Columns fill from the right: X starts at the last index (xCount - 1) and counts
			// down, while Y runs from top row 0 to yCount - 1.
			int X = startX;
			int Y = 0;
			string resulttable = "";
			if (this.checkAllPage.Checked)
			{

				// An outer three-by-three layout table whose corner cells are 50 pixels wide; the
				// generated tables go in its middle cell, closed after the padding step.
				resulttable = "<html>\r\n" +
					"<head>\r\n" +
					"<title>縦書きHTML生成ツール（ノータッチ・デプロイメント サンプル）</title>\r\n" +
					"<meta http-equiv=\"Content-Type\" content=\"text/html; charset=Shift_JIS\">\r\n" +
					"<style type=\"text/css\">\r\n" +
					"<!--\r\n" +
					"td {  font-family: \"ＭＳ ゴシック\", \"Osaka－等幅\"; font-size: 16px}\r\n" +
					"-->\r\n" +
					"</style>\r\n" +
					"</head>\r\n" +
					"<body bgcolor=\"#FFFFFF\" text=\"#333333\" leftmargin=\"0\" topmargin=\"0\" marginwidth=\"0\" marginheight=\"0\">\r\n" +
					"<div align=\"right\">\r\n" +
					"<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\r\n" +
					"<tr><td width=\"50\" height=\"50\">&nbsp;</td><td>&nbsp;</td><td width=\"50\" height=\"50\">&nbsp;</td></tr>\r\n" +
					"<tr><td>&nbsp;</td><td>\r\n";
			}
			// Folding CR LF and lone CR into LF makes each line break count once in the '\n' test.
			strPrev = strPrev.Replace("\r\n", "\n");
			strPrev = strPrev.Replace("\r", "\n");

			for (int i=0, max=strPrev.Length; i<max; i++)
			{
				c = strPrev[i];
				
				if (c == '\n')
				{
					// A line break fills the rest of the current column with spaces; the Y++ after
					// it pushes Y past startY so the next character starts a new column.
					do
					{
						bunshomatrix[X, Y] = ' ';
						Y++;
					} while (Y <= startY);
				}
				else
				{
					bunshomatrix[X, Y] = c;
				}
				// Moving to the next row; after the last row, control moves to the top of the next
				// column to the left.
				Y++;
				if (Y > startY)
				{
					Y = 0;
					X--;
					// A full grid of xCount by yCount cells becomes one table. The matrix is
					// reused for the next page, so later pages overwrite old cells in place.
					if (X < 0)		// 1列分終了
					{
						resulttable += MakeTable(bunshomatrix, xCount, yCount);
						X = startX;
					}
				}
			}
			// 最後はスペースを足してやって、すきまを埋める
			while (true)
			{
				// Pads the rest of the last grid with spaces so stale cells from an earlier page
				// are not shown.
				bunshomatrix[X, Y] = ' ';
				Y++;
				if (Y > startY)
				{
					Y = 0;
					X--;
					if (X < 0)		// 1列分終了
					{
						break;
					}
				}
			}
			resulttable += MakeTable(bunshomatrix, xCount, yCount);
			X = startX;

			if (this.checkAllPage.Checked)
			{
				resulttable += "</td><td>&nbsp;</td></tr>\r\n" +
					"<tr><td width=\"50\" height=\"50\">&nbsp;</td><td>&nbsp;</td><td width=\"50\" height=\"50\">&nbsp;</td></tr>\r\n" +
					"</table>\r\n" +
					"</div>\r\n" +
					"</body>\r\n" +
					"</html>\r\n";
			}
			return resulttable;
		}

		//  マス目状データを表形式に
		public string MakeTable(char[,] matrix, int xCount, int yCount)
		{
			// Emits yCount rows, each with xCount cells in index order, so column 0, which is
			// filled last, is leftmost and the text reads from the right edge.
			string result = "<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\">\r\n";
			// ↓各行
			for (int j=0; j<yCount; j++)
			{
				result += "  <tr>\r\n    ";
				for (int i=0; i<xCount; i++)
				{
					// ↓各列
					// Each cell holds exactly one char. ChangeTextDirection may still expand it to
					// several output characters or an entity.
					result += "<td width=\"40\" height=\"10\" align=\"center\" valign=\"middle\">" + this.ChangeTextDirection(matrix[i, j].ToString()) + "</td>";
				}
				result += "\r\n  </tr>\r\n";
			}
			// A horizontal rule follows every table, separating the pages.
			result += "</table>\r\n<hr>\r\n";

			return result;
		}

		/// <summary>
		/// Maps each character to its output string; any character not listed is copied as is.
		/// </summary>
		public string ChangeTextDirection(string strPrev)
		{
			string resultString = "";
			for (int i=0, max=strPrev.Length; i<max; i++)
			{
				char c = strPrev[i];
				switch (c)
				{
					case '。':
						resultString += "゜";
						break;
					case '｡' :
						resultString += "゜";
						break;
					case '、':
						resultString += " `";
						break;
					case '､' :
						resultString += " `";
						break;
					case '，':
						resultString += " '";
						break;
					case ','  :
						resultString += "'";
						break;
					case '．':
					case '.'  :
						resultString += " ･";
						break;
					case '｢' :
						resultString += "┐";
						break;
					case '「':
						resultString += "┐";
						break;
					case '｣' :
						resultString += "└";
						break;
					case '」':
						resultString += "└";
						break;
					case '『':
						resultString += "┓";
						break;
					case '』':
						resultString += "┗";
						break;
					case 'ー':
						resultString += "｜";
						break;
					case '｜' :
						resultString += "―";
						break;
					case '＜':
						resultString += "∧";
						break;
					case '＞':
						resultString += "∨";
						break;
					case '∧':
						resultString += "＞";
						break;
					case '∨':
						resultString += "＜";
						break;
					case '⊂':
						resultString += "∩";
						break;
					case '⊃':
						resultString += "∪";
						break;
					case '∩':
						resultString += "⊃";
						break;
					case '∪':
						resultString += "⊂";
						break;
					case '（':
						resultString += "┌┐";
						break;
					case '(':
						resultString += "┌┐";
						break;
					case '）':
						resultString += "└┘";
						break;
					case ')':
						resultString += "└┘";
						break;
					case '[':
					case '［':
						resultString += "┌┐";
						break;
					case ']':
					case '］':
						resultString += "└┘";
						break;
					case '【':
						resultString += "┏┓";
						break;
					case '】':
						resultString += "┗┛";
						break;
					case '→':
						resultString += "↓";
						break;
					case '⇒':
						resultString += "↓";
						break;
					case '↑':
						resultString += "→";
						break;
					case '←':
						resultString += "↑";
						break;
					case '↓':
						resultString += "←";
						break;
					case '…':
						resultString += "：";
						break;
					case '：':
						resultString += "‥";
						break;
					case '＝':
						resultString += "∥";
						break;
					case '∥':
						resultString += "＝";
						break;
					// Both ideographic and ASCII spaces become &nbsp; so blank cells keep their
					// size in the table.
					case '\u3000':
						// Both ideographic and ASCII spaces become &nbsp; so blank cells keep
						// their size in the table.
						resultString += "&nbsp;";
						break;
					case ' ':
						resultString += "&nbsp;";
						break;
					case '～':
						resultString += "∫";
						break;
					// Characters that HTML reads as markup are written as entities.
					case '&':
						// Characters that HTML reads as markup are written as entities.
						resultString += "&amp;";
						break;
					case '<':
						resultString += "&lt;";
						break;
					case '>':
						resultString += "&gt;";
						break;
					default:
						resultString += strPrev[i];
						break;
				}
			}
			return resultString;
		}
	}
}
