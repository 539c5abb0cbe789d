/*
 * An about dialog that shows product details on load and can fetch a linked web page as plain
 * text. The load handler fills the labels from assembly attributes and the version. It writes the
 * security zone, paths and runtime version into a read-only text box and lists the referenced
 * assemblies. Clicking the link label downloads the URL held in its link data and turns the HTML
 * into text. ConvWebPage does this in three passes: comments, then one kind of style block, then
 * every remaining tag. The result opens in a WebPage window.
 */
using System;
using System.Drawing;
using System.Security;
using System.Security.Policy;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace NtdSample
{
	/// <summary>
	/// AboutFrm の概要の説明です。
	/// </summary>
	public class AboutFrm : System.Windows.Forms.Form
    {
    //----------------------------------------------
    //------------ コンポーネント変数
    //----------------------------------------------
		internal System.Windows.Forms.ColumnHeader ColumnHeader1;
		internal System.Windows.Forms.LinkLabel linkCompany;
		internal System.Windows.Forms.Button butOK;
		internal System.Windows.Forms.PictureBox PictureBox1;
		internal System.Windows.Forms.Label lblDescription;
		internal System.Windows.Forms.ColumnHeader ColumnHeader2;
		internal System.Windows.Forms.ListView listComponents;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.Label lblName;
		internal System.Windows.Forms.Label lblVersion;
		internal System.Windows.Forms.Label lblCopyright;
		internal System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox1;
		private System.ComponentModel.Container components = null;
    //----------------------------------------------
    //--------------------- コンストラクタ
    //----------------------------------------------
    public AboutFrm()
      {
      // Creates the controls and wires butOK_Click, linkCompany_LinkClicked and AboutFrm_Load, so
      // the label texts set here show only until the load handler overwrites them.
      InitializeComponent();
      }
    //---------------------------------------------
    //---------------------- GenDispose()
    //---------------------------------------------
    /// <summary>
    /// 使用されているリソースに後処理を実行します。
    /// </summary>
    protected override void Dispose( bool disposing )
      {
      // The container is disposed only on an explicit Dispose call (disposing true), not on the
      // finalizer path.
      if( disposing )
        {
        if (components != null) 
          {
          components.Dispose();
          }
        }
      // The base call runs in both cases so the form's own window resources are released.
      base.Dispose( disposing );
      }
    //---------------------------------------------
    //---------------------- GenInitializeComponent()
    //---------------------------------------------
		private void InitializeComponent()
    {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutFrm));
			this.ColumnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.linkCompany = new System.Windows.Forms.LinkLabel();
			this.butOK = new System.Windows.Forms.Button();
			this.PictureBox1 = new System.Windows.Forms.PictureBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.ColumnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.listComponents = new System.Windows.Forms.ListView();
			this.Label1 = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// ColumnHeader1
			// 
			this.ColumnHeader1.Text = "Name";
			this.ColumnHeader1.Width = 206;
			// 
			// linkCompany
			// 
			this.linkCompany.Location = new System.Drawing.Point(8, 344);
			this.linkCompany.Name = "linkCompany";
			this.linkCompany.Size = new System.Drawing.Size(296, 16);
			this.linkCompany.TabIndex = 8;
			this.linkCompany.TabStop = true;
			this.linkCompany.Text = "サンプルサイト－【（同一サイトへの）Webアクセス：NetCodeGroup】";
			this.linkCompany.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCompany_LinkClicked);
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(312, 344);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(88, 23);
			this.butOK.TabIndex = 0;
			this.butOK.Text = "閉じる(&X)";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// PictureBox1
			// 
			this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
			this.PictureBox1.Location = new System.Drawing.Point(8, 8);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new System.Drawing.Size(48, 48);
			this.PictureBox1.TabIndex = 16;
			this.PictureBox1.TabStop = false;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(72, 24);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(328, 16);
			this.lblDescription.TabIndex = 2;
			this.lblDescription.Text = "< description >";
			// 
			// ColumnHeader2
			// 
			this.ColumnHeader2.Text = "Version";
			this.ColumnHeader2.Width = 181;
			// 
			// listComponents
			// 
			this.listComponents.BackColor = System.Drawing.SystemColors.Info;
			this.listComponents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.ColumnHeader1,
																							  this.ColumnHeader2});
			this.listComponents.FullRowSelect = true;
			this.listComponents.GridLines = true;
			this.listComponents.Location = new System.Drawing.Point(8, 216);
			this.listComponents.Name = "listComponents";
			this.listComponents.Size = new System.Drawing.Size(392, 112);
			this.listComponents.TabIndex = 7;
			this.listComponents.View = System.Windows.Forms.View.Details;
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 200);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(112, 16);
			this.Label1.TabIndex = 6;
			this.Label1.Text = "コンポーネント情報";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(72, 8);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(328, 16);
			this.lblName.TabIndex = 1;
			this.lblName.Text = "< name >";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(72, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(328, 16);
			this.lblVersion.TabIndex = 3;
			this.lblVersion.Text = "< version >";
			// 
			// lblCopyright
			// 
			this.lblCopyright.Location = new System.Drawing.Point(8, 360);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(296, 16);
			this.lblCopyright.TabIndex = 9;
			this.lblCopyright.Text = "< copyright >";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "実行環境情報";
			// 
			// textBox1
			// 
			this.textBox1.AcceptsReturn = true;
			this.textBox1.AcceptsTab = true;
			this.textBox1.BackColor = System.Drawing.SystemColors.Info;
			this.textBox1.Location = new System.Drawing.Point(8, 88);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox1.Size = new System.Drawing.Size(392, 104);
			this.textBox1.TabIndex = 5;
			this.textBox1.Text = "";
			// 
			// AboutFrm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(410, 383);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.linkCompany);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.PictureBox1);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.listComponents);
			this.Controls.Add(this.Label1);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutFrm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "バージョン情報－【安全なトップレベルウィンドウ：SafeTopLevelWindows】";
			this.Load += new System.EventHandler(this.AboutFrm_Load);
			this.ResumeLayout(false);
		}

		//---------------------------------------------
		//---------------------- AboutFrm_Load()
		//---------------------------------------------
		private void AboutFrm_Load(object sender, System.EventArgs e)
        {
			Assembly asm = Assembly.GetEntryAssembly();
			Assembly myAsm = Assembly.GetExecutingAssembly();
			AssemblyName myAsmName = myAsm.GetName();
	
			// GetCustomAttribute returns the single attribute of the requested type applied to the
			// assembly.
			AssemblyCopyrightAttribute asmCopyright
            = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyCopyrightAttribute));
			AssemblyDescriptionAttribute asmDescription
                = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyDescriptionAttribute));

			lblName.Text = Application.ProductName;
			lblVersion.Text = "Version : " + myAsmName.Version;
			lblCopyright.Text = asmCopyright.Copyright;
			lblDescription.Text = asmDescription.Description;

			//-------------------------------------
			//--- 提供元のパスとセキュリティ・ゾーンの取得
			//-------------------------------------
			// アプリケーションのベース・ディレクトリの取得
			string baseDir = AppDomain.CurrentDomain.BaseDirectory;
			// The application domain's friendly name is what the text box shows as the site.
			string siteName = AppDomain.CurrentDomain.FriendlyName;
			// 構成ファイルのパスを取得
			string configPath = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			// セキュリティゾーンを取得
			SecurityZone zone = Zone.CreateFromUrl(baseDir).SecurityZone;

			// .NET Framework のバージョン取得
			string strConsole = 
				"【セキュリティ・ゾーン】　{0}　　【サイト】 {1}\r\n"
				+ "【アセンブリのダウンロード元のパス】　{2}\r\n"
				+ "【アプリケーション実行パス（exeファイル）】　{3}\r\n"
				+ "【構成ファイル（.configファイル）】　{4}\r\n"
				+ "【.NET Frameworkのバージョン】　{5}\r\n";
			// The placeholders {0} to {5} take, in order, the zone name, the domain name, the base
			// directory, the exe path, the config file path and the runtime version.
			textBox1.Text = String.Format(strConsole, zone.ToString(), siteName, 
				baseDir, Application.ExecutablePath, configPath, System.Environment.Version);

			// 参照しているコンポーネント情報の表示
			AssemblyName[] asmNameLst = myAsm.GetReferencedAssemblies();
			// One row per referenced assembly, with the name in the first column and the version
			// as a sub-item in the second.
			foreach (AssemblyName asName in asmNameLst)
            {
				ListViewItem item;
				item = listComponents.Items.Add(asName.Name);
				item.SubItems.Add(asName.Version.ToString());
			}

			// リンクの設定と表示
			linkCompany.Links.Add(
                0,
                linkCompany.Text.Length,
                "http://www.sample-site.example/dotnet/index.html"
				);
		}

		//---------------------------------------------
		//---------------------- butOK_Click()
		//---------------------------------------------
		private void butOK_Click(object sender, System.EventArgs e)
        {
			Close();
		}

		//---------------------------------------------
		//---------------------- linkCompany_LinkClicked()
        // URLの取得と表示
		//---------------------------------------------
		private void linkCompany_LinkClicked(
            object sender,
            System.Windows.Forms.LinkLabelLinkClickedEventArgs e
            )
        {
			// The cursor saved here is restored at the end after success or after either caught
			// exception.
			Cursor oldcur = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			try
            {
				// Webサーバからページを取得　→　WebResponse
				WebRequest wr = WebRequest.Create(e.Link.LinkData.ToString());
				// GetResponse blocks the UI thread until the server answers or fails.
				WebResponse wres = wr.GetResponse();
				Stream st = wres.GetResponseStream();

				// HTMLソースを取得
				StreamReader sr = new StreamReader(st, Encoding.Default); //Shift-JIS
				string str;
				StringBuilder sb = new StringBuilder("");
				while(true)
                {
					// ReadLine returns null only at the end of the stream, which ends the loop.
					str = sr.ReadLine();
					if (str == null)
                    {
						break;
					}
					// Lines are rejoined with CRLF only so that the replacements below can remove
					// them uniformly.
					sb.Append(str + "\r\n");
				}

				// Webページを閉じる
				sr.Close();
				// Closed in reverse order of opening: reader, then stream, then response.
				st.Close();
				wres.Close();

				// --- 余分な改行やタグを削除
				sb.Replace("\r", "");
				// All source line breaks are removed first, so only <br> and </tr> produce CRLF
				// and <hr> produces dashes plus a bare LF. These matches are case-sensitive, so
				// "<BR>" is left for the tag pass to strip.
				sb.Replace("\n", "");
				sb.Replace("<br>", "\r\n");
				sb.Replace("</tr>", "\r\n");
				sb.Replace("<hr>", "-------------------------\n");
				// Webページのテキスト化
				sb = new StringBuilder(ConvWebPage(sb.ToString()));
				// --- 文字参照を文字へ変換（< と > がタグとして削除されないよう、テキスト化の後で行う）
				sb.Replace("&nbsp;", " ");
				// Only these three entities are decoded; others such as &amp; stay as written.
				sb.Replace("&gt;", ">");
				sb.Replace("&lt;", "<");

				// Webページ閲覧ウィンドウを作成
				WebPage wp = new WebPage();
				// The URL comes from the link data added in the load handler, which spans the
				// whole label text.
				wp.urlText = e.Link.LinkData.ToString();
				wp.pageText = sb.ToString();
				// Show is modeless, so this dialog stays usable while the page window is open.
				wp.Show();

			} catch (System.Security.SecurityException )
            {
				// Raised when code access security denies the web request.
				MessageBox.Show("セキュリティ違反が発生しました！\n\n" 
					+ "同一サイトからのリンク呼び出しではない可能性があります。", 
					"警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			} catch (WebException ex)
            {
				// サイトに接続できない、またはエラーが返された
				MessageBox.Show("Webページを取得できませんでした。\n\n" + ex.Message, 
					"警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			this.Cursor = oldcur;
		}

		//---------------------------------------------
		//---------------------- ConvWebPage()
		// HTMLを解析し、テキストだけ抽出する
		//---------------------------------------------
		public String ConvWebPage(string text)
        {
			// Each pass builds a new string and feeds it to the next pass, so comments and style
			// blocks are gone before single tags are stripped.
			string src = text;

			//=================================================
			// コメントの削除（<!--  -->）
			//=================================================
			StringBuilder sb1 = new StringBuilder("");
			string body="";
			int size = src.Length;
			// n1 is the next start marker and n2 the resume point after the last removed block.
			// Example: "a<!--x-->b" finds n1=1 and copies "a", finds "-->" at 6 and sets n2=9,
			// then finds no marker and copies "b", giving "ab".
			for(int n1 = 0, n2 = 0; ;)
            {
				// 検索開始位置からコメント開始タグ<!--を検索
				n1 = src.IndexOf("<!--", n2);
				// 見つからないなら残りの文字列を格納して終了
				if(n1 == -1)
                {
					// An unterminated comment ends the loop where no "-->" is found below, with
					// nothing after its "<!--" copied, so the rest of the text from that marker is
					// dropped.
					body = src.Substring(n2, size-n2);
					sb1.Append(body);
					break;
				}
				// コメント開始タグの手前までの文字列を取得
				body = src.Substring(n2, n1-n2);
				// 見つかったタグを格納する
				sb1.Append(body);
				// 検索開始位置から<!--～-->の終わり位置を検索
				n2 = src.IndexOf("-->", n1);
				if (n2 == -1)
                {
					break;
				}
				// 3 is the length of "-->", so the search resumes right after the comment.
				n2 = n2 + 3;
			}

			src = sb1.ToString();

			//==================================================
			// スタイル開始タグ<style～>から</style>までを削除
			//==================================================
			StringBuilder sb2 = new StringBuilder("");
			size = src.Length;
			// Only the exact opening text <style type="text/css"> is matched, case and attributes
			// included. Any other style tag is left to the tag pass, which removes the tags but
			// keeps the CSS text between them.
			for(int n1 = 0, n2 = 0; ;)
            {
				// 検索開始位置からスタイル開始タグ<style～>を検索
				n1 = src.IndexOf("<style type=\"text/css\">", n2);
				// 見つからないなら残りの文字列を格納して終了
				if(n1 == -1)
                {
					body = src.Substring(n2, size-n2);
					sb2.Append(body);
					break;
				}

				// スタイル開始タグの手前までの文字列を取得
				body = src.Substring(n2, n1-n2);
				sb2.Append(body);
				// 検索開始位置から<style～>～</style>の終わり位置を検索
				n2 = src.IndexOf("</style>", n1);
				// An unterminated style block stops the pass, so the text from its opening tag on
				// is dropped.
				if (n2 == -1)
                {
					break;
				}
				// 8 is the length of "</style>".
				n2 = n2 + 8;
			}

			src = sb2.ToString();

			//==================================================
			// 各種HTMLタグ<             >を削除
			//==================================================
			Boolean inTag = false;
			char c;

			StringBuilder sb = new StringBuilder("");
			for(int n = 0; n < src.Length; n++)
            {
				c = src[n];
				// While inTag is true the scan is inside a tag, so everything from '<' through the
				// next '>' is dropped. A '<' with no later '>' drops the rest of the text.
				if (inTag == false)
                {
					if (c == '<')
                    {
						inTag = true;
					} else
                    {
						sb.Append(c);
					}
				} else
                {
					if (c == '>')
                    {
						inTag = false;
					}
				}
			}

			// 連続する改行文字を一つにする（２つは残す）
			sb.Replace("\r\n\r\n", "\r\n");

			// Replace makes one non-overlapping pass, so a run of three or four CRLFs becomes two
			// rather than one.
			return sb.ToString();
		}
	}
}
