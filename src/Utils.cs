/*
 * Converts fonts to and from text, parses integers with a fallback value, and shows warning
 * messages for the plugin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PolaroidPics
{
	/// <summary>
	/// Utilities for the plugin
	/// </summary>
	public class Utils
	{
		public static string FontToString(Font fnt)
		{
			// Uses the framework's Font type converter, so FontFromString can read back the text
			// this produces.
			System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Font));
			return converter.ConvertToString(fnt);
		}

		public static Font FontFromString(string s)
		{
			System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Font));
			return (Font)converter.ConvertFromString(s);
		}

		public static int StrToInt(string s, int iDefault)
		{
			try
			{
				// Int32.Parse throws on null, non-numeric or out-of-range text, so for example
				// "abc" returns iDefault.
				return Int32.Parse(s);
			}
			catch (Exception)
			{
				return iDefault;
			}
		}

		public static void ShowError(IWin32Window parent, string s)
		{
			// Shows a modal box owned by parent, with only an OK button.
			MessageBox.Show(parent, s, "Polaroid Image Plugin", //$NON-NLS-1$
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}
}
