// The start: a short stand-in for the blog editor, doing only the host's part for the plugin.
using PolaroidPics;
using WindowsLive.Writer.Api;
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

/// <summary>
/// HostForm acts as the plugin's editor site, so the plugin's status text lands in the label at the
/// bottom.
/// </summary>
public class HostForm : Form, ISmartContentEditorSite
{
	private PolaroidPlugin m_plugin = new PolaroidPlugin();
	private SmartContentEditor m_editor;
	private Label m_status = new Label();
	private TextBox m_html = new TextBox();
	private PictureBox m_picture = new PictureBox();

	public HostForm()
	{
		Size = new Size(900, 600);
		m_plugin.Initialize(new Properties());
		m_editor = m_plugin.CreateEditor(this);
		m_editor.Dock = DockStyle.Right;
		// The editor stays disabled until _Insert sets SelectedContent; before that, the sidebar's
		// Apply would read a null content.
		m_editor.Enabled = false;
		m_editor.ContentEdited += _ShowContent;
		m_html.Multiline = true;
		m_html.Dock = m_status.Dock = DockStyle.Bottom;
		m_picture.Dock = DockStyle.Fill;
		ToolStrip tools = new ToolStrip();
		tools.Items.Add("Insert Polaroid...", null, _Insert);
		tools.Items.Add("Options...", null, delegate { m_plugin.EditOptions(this); });
		Controls.AddRange(new Control[] { m_picture, m_editor, m_html, m_status, tools });
	}

	public void UpdateStatusBar(string text) { m_status.Text = text; }

	private void _Insert(object sender, EventArgs e)
	{
		// Takes the first folder name not yet on disk. With content1 and content2 present, n ends
		// at 3. The folder itself only appears once an image is saved into it.
		int n = 1;
		while ( Directory.Exists("content" + n) )
			n++;
		SmartContent content = new SmartContent("content" + n);
		if ( m_plugin.CreateContent(this, content) == DialogResult.OK )
		{
			m_editor.SelectedContent = content;
			m_editor.Enabled = true;
			_ShowContent(this, e);
		}
	}

	private void _ShowContent(object sender, EventArgs e)
	{
		string sHtml = m_plugin.GeneratePublishHtml(m_editor.SelectedContent, null);
		Console.Out.WriteLine(sHtml);
		m_html.Text = sHtml;
		string sSrc = Regex.Match(sHtml, "src=\"([^\"]*)\"").Groups[1].Value;
		// Image.FromFile keeps the file locked until it is disposed, so the picture shows a copy,
		// and the file stays free to be written again on the next edit.
		using (Image img = Image.FromFile(new Uri(sSrc).LocalPath))
			m_picture.Image = new Bitmap(img);
	}

	/// <summary>
	/// WinForms common dialogs such as the font and color pickers need a single-threaded apartment.
	/// </summary>
	[STAThread]
	static void Main()
	{
		Application.Run(new HostForm());
	}
}
