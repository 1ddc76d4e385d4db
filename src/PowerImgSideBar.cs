/*
 * Edits the selected picture's title, its show-title flag and its tilt in a sidebar, writing them
 * into the content's properties on Apply. Setting SelectedContent raises SelectedContentChanged,
 * which refills the fields from the new content. Each write ends with OnContentEdited, which
 * raises ContentEdited so the host can rebuild the HTML.
 */
using WindowsLive.Writer.Api;
using System;
using System.Windows.Forms;

namespace PolaroidPics
{
	/// <summary>
	/// The sidebar that edits the selected picture's title and tilt
	/// </summary>
	public class PowerImgSideBar : SmartContentEditor
	{
		private PolaroidPlugin m_plugin;
		private TextBox m_title = new TextBox(), m_tilt = new TextBox();
		private CheckBox m_showTitle = new CheckBox();

		public PowerImgSideBar(PolaroidPlugin plugin)
		{
			m_plugin = plugin;
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.FlowDirection = FlowDirection.TopDown;
			panel.Dock = DockStyle.Fill;
			Label title = new Label(), tilt = new Label();
			title.Text = "Title";
			tilt.Text = "Tilt";
			m_showTitle.Text = "Show title";
			Button apply = new Button();
			apply.Text = "Apply";
			apply.Click += new EventHandler(_OnApply);
			panel.Controls.AddRange(new Control[] { title, m_title, m_showTitle, tilt, m_tilt, apply });
			Controls.Add(panel);
			// Subscribed in the constructor so that the very first SelectedContent set already
			// fills the fields.
			SelectedContentChanged += new EventHandler(_OnSelectedContentChanged);
		}

		public ISmartContentEditorSite EditorSite { get; set; }

		/// <summary>
		/// Gives the selected picture the look just set in the options
		/// </summary>
		public void OnOptionsChanged()
		{
			if ( SelectedContent == null )
				return;

			// Replaces the look rows with the current options while leaving the title and
			// show-title flag alone, then refreshes the fields and reports the edit.
			OptionsForm.SetDefaults(SelectedContent, m_plugin.Properties);
			_OnSelectedContentChanged(this, EventArgs.Empty);
			OnContentEdited();
		}

		private void _OnSelectedContentChanged(object sender, EventArgs e)
		{
			IProperties props = SelectedContent.Properties;
			m_title.Text = props[PolaroidPlugin.POLAROID_PROP_TITLE];
			m_showTitle.Checked = props.GetBoolean(PolaroidPlugin.POLAROID_PROP_SHOW_TITLE, false);
			m_tilt.Text = props[PolaroidPlugin.POLAROID_PROP_TILT];
		}

		private void _OnApply(object sender, EventArgs e)
		{
			// Uses the same failed-parse marker as the options dialog; the title is taken as
			// typed.
			int nTilt = Utils.StrToInt(m_tilt.Text, Int32.MinValue);
			if ( nTilt == Int32.MinValue )
			{
				Utils.ShowError(this, "Tilt must be a whole number.");
				return;
			}

			IProperties props = SelectedContent.Properties;
			props[PolaroidPlugin.POLAROID_PROP_TITLE] = m_title.Text;
			props[PolaroidPlugin.POLAROID_PROP_SHOW_TITLE] = m_showTitle.Checked.ToString();
			props[PolaroidPlugin.POLAROID_PROP_TILT] = nTilt.ToString();
			OnContentEdited();
		}
	}
}
