/*
 * Shows a dialog for the plugin options: the six look settings that SetDefaults copies onto a
 * picture, plus whether and how the large copy is linked. Each look key and its default sit in one
 * table, LOOK, whose row order matches the indexes used by the constructor, SetDefaults and _OnOK.
 * The constructor loads the options into controls. The font and color pickers keep their choice in
 * m_fnt and the buttons' BackColor. Only _OnOK writes back to the options, and only after every
 * number parses. Colors are stored as ARGB integers in text, and a transparent background as
 * Color.Transparent's value.
 */
using WindowsLive.Writer.Api;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PolaroidPics
{
	/// <summary>
	/// The options dialog: the look that each new picture starts with, and the large copy
	/// </summary>
	public class OptionsForm : Form
	{
		/// <summary>
		/// The look of a new picture: its keys, in the options and the content alike, and defaults
		/// </summary>
		private static readonly string[,] LOOK = {
			{ PolaroidPlugin.POLAROID_PROP_TILT, "0" },
			{ PolaroidPlugin.POLAROID_PROP_LONG_EDGE, "275" },
			{ PolaroidPlugin.POLAROID_PROP_MARGIN, "-10" },
			{ PolaroidPlugin.POLAROID_PROP_TITLE_FONT, "Arial, 12pt" },
			{ PolaroidPlugin.POLAROID_PROP_TITLE_COLOR, Color.Black.ToArgb().ToString() },
			{ PolaroidPlugin.POLAROID_PROP_BGCOLOR, Color.White.ToArgb().ToString() },
		};

		/// <summary>
		/// These are the plugin options being edited; nothing is written to them before OK.
		/// </summary>
		private IProperties m_opt;
		private TextBox m_tilt = new TextBox(), m_size = new TextBox(), m_margin = new TextBox();
		private TextBox m_extras = new TextBox(), m_bigSize = new TextBox();
		private Button m_font = new Button(), m_textColor = new Button(), m_bgColor = new Button();
		private CheckBox m_transparent = new CheckBox(), m_included = new CheckBox();
		private Font m_fnt;

		public OptionsForm(IProperties opt)
		{
			m_opt = opt;
			Text = "Polaroid Options";
			AutoSize = true;
			m_tilt.Text = _Look(opt, 0);
			m_size.Text = _Look(opt, 1);
			m_margin.Text = _Look(opt, 2);
			m_fnt = Utils.FontFromString(_Look(opt, 3));
			m_font.Text = Utils.FontToString(m_fnt);
			m_font.AutoSize = true;
			m_font.Click += new EventHandler(_PickFont);
			// A color that does not parse falls back to ARGB 0, which is fully transparent black.
			m_textColor.BackColor = Color.FromArgb(Utils.StrToInt(_Look(opt, 4), 0));
			m_textColor.Click += new EventHandler(_PickColor);
			Color bg = Color.FromArgb(Utils.StrToInt(_Look(opt, 5), 0));
			// Any alpha below 255 ticks Transparent and shows white on the button, so the picker
			// starts from an opaque color. The default White is stored as -1, which has alpha 255
			// and stays unticked.
			m_transparent.Checked = ImageMaker.IsTransparent(bg);
			m_bgColor.BackColor = m_transparent.Checked ? Color.White : bg;
			m_bgColor.Click += new EventHandler(_PickColor);
			// The large-copy keys are not in LOOK, so SetDefaults never copies them onto a
			// picture; they stay plugin-wide.
			m_included.Checked = opt.GetBoolean("Options.BigPhoto.Included", true);
			m_extras.Text = opt.GetString("Options.BigPhoto.Extras", "rel=\"thumbnail\"");
			m_bigSize.Text = opt.GetInt("Options.BigPhoto.LongEdge", 800).ToString();
			Button ok = new Button();
			ok.Text = "OK";
			ok.Click += new EventHandler(_OnOK);
			AcceptButton = ok;

			// Labels and controls pair by index, 11 of each, and fill the two columns row by row.
			// The empty last label sits beside OK.
			string[] labels = { "Tilt", "Size", "Margin", "Title font", "Title color", "Background",
				"Transparent background", "Link the large copy", "Link extras", "Large copy size", "" };
			Control[] controls = { m_tilt, m_size, m_margin, m_font, m_textColor, m_bgColor,
				m_transparent, m_included, m_extras, m_bigSize, ok };
			TableLayoutPanel table = new TableLayoutPanel();
			table.ColumnCount = 2;
			table.AutoSize = true;
			for ( int i = 0; i < labels.Length; i++ )
			{
				Label label = new Label();
				label.Text = labels[i];
				label.AutoSize = true;
				table.Controls.Add(label);
				table.Controls.Add(controls[i]);
			}
			Controls.Add(table);
		}

		public static void SetDefaults(ISmartContent content, IProperties opt)
		{
			// Overwrites any look already on the content. With no options set, for example, Margin
			// becomes "-10", which means 10 percent of the long edge.
			for ( int i = 0; i < LOOK.GetLength(0); i++ )
				content.Properties[LOOK[i, 0]] = _Look(opt, i);
		}

		private static string _Look(IProperties opt, int i)
		{
			return opt.GetString(LOOK[i, 0], LOOK[i, 1]);
		}

		private void _PickFont(object sender, EventArgs e)
		{
			FontDialog dlg = new FontDialog();
			dlg.Font = m_fnt;
			if ( dlg.ShowDialog(this) == DialogResult.OK )
			{
				m_fnt = dlg.Font;
				m_font.Text = Utils.FontToString(m_fnt);
			}
		}

		private void _PickColor(object sender, EventArgs e)
		{
			Button btn = (Button)sender;
			ColorDialog dlg = new ColorDialog();
			// The button's BackColor is the only place the chosen color is kept until OK reads it.
			dlg.Color = btn.BackColor;
			if ( dlg.ShowDialog(this) == DialogResult.OK )
				btn.BackColor = dlg.Color;
		}

		/// <summary>
		/// A bad number is refused, and nothing is written
		/// </summary>
		private void _OnOK(object sender, EventArgs e)
		{
			// Int32.MinValue marks a failed parse for tilt and margin, because negative values are
			// valid there. The sizes use 0 and must be above it. For example, a margin of "-10"
			// passes, while "abc" keeps the dialog open.
			int nTilt = Utils.StrToInt(m_tilt.Text, Int32.MinValue);
			int nSize = Utils.StrToInt(m_size.Text, 0);
			int nMargin = Utils.StrToInt(m_margin.Text, Int32.MinValue);
			int nBigSize = Utils.StrToInt(m_bigSize.Text, 0);
			if ( nTilt == Int32.MinValue || nMargin == Int32.MinValue || nSize <= 0 || nBigSize <= 0 )
			{
				Utils.ShowError(this, "Tilt and Margin must be whole numbers, and the sizes above 0.");
				return;
			}

			// This array must follow LOOK's row order, since index i is written under key LOOK[i,
			// 0].
			string[] look = { nTilt.ToString(), nSize.ToString(), nMargin.ToString(), Utils.FontToString(m_fnt),
				m_textColor.BackColor.ToArgb().ToString(), (m_transparent.Checked ? Color.Transparent : m_bgColor.BackColor).ToArgb().ToString() };
			for ( int i = 0; i < look.Length; i++ )
				m_opt[LOOK[i, 0]] = look[i];
			// A bool is stored as "True" or "False", which GetBoolean reads back.
			m_opt["Options.BigPhoto.Included"] = m_included.Checked.ToString();
			m_opt["Options.BigPhoto.Extras"] = m_extras.Text;
			m_opt["Options.BigPhoto.LongEdge"] = nBigSize.ToString();
			// Setting DialogResult closes the modal form and returns OK to its caller.
			DialogResult = DialogResult.OK;
		}
	}
}
