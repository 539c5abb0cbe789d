/*
 * Shows a URL and a page's text in a read-only window. Callers set the public urlText and pageText
 * fields before the form is shown, and the Load handler copies them into the two read-only text
 * boxes, so a later change to either field is not displayed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NtdSample
{
	/// <summary>
	/// WebPage の概要の説明です。（Webページ閲覧ウィンドウ）
	/// </summary>
	public class WebPage : System.Windows.Forms.Form
	{
		public string urlText = "";
		public string pageText = "";

		private System.Windows.Forms.TextBox textBoxUrl;
		private System.Windows.Forms.TextBox textBoxPage;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public WebPage()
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
			this.textBoxUrl = new System.Windows.Forms.TextBox();
			this.textBoxPage = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBoxUrl
			// 
			this.textBoxUrl.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.textBoxUrl.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxUrl.Location = new System.Drawing.Point(8, 8);
			this.textBoxUrl.Name = "textBoxUrl";
			this.textBoxUrl.ReadOnly = true;
			this.textBoxUrl.Size = new System.Drawing.Size(496, 19);
			this.textBoxUrl.TabIndex = 0;
			this.textBoxUrl.Text = "";
			// 
			// textBoxPage
			// 
			this.textBoxPage.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBoxPage.Location = new System.Drawing.Point(8, 32);
			this.textBoxPage.Multiline = true;
			this.textBoxPage.Name = "textBoxPage";
			this.textBoxPage.ReadOnly = true;
			this.textBoxPage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxPage.Size = new System.Drawing.Size(496, 368);
			this.textBoxPage.TabIndex = 1;
			this.textBoxPage.Text = "";
			// 
			// WebPage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(512, 408);
			this.Controls.Add(this.textBoxPage);
			this.Controls.Add(this.textBoxUrl);
			this.Name = "WebPage";
			this.Text = "Webページ閲覧";
			this.Load += new System.EventHandler(this.WebPage_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs once, when the form is first shown. Both fields default to empty strings, so a
		/// caller that sets neither gets two blank boxes.
		/// </summary>
		private void WebPage_Load(object sender, System.EventArgs e)
		{
			this.textBoxUrl.Text = this.urlText;
			this.textBoxPage.Text = this.pageText;
		}
	}
}
