/*
 * Lets the user pick a picture and stores the rendered framed image plus a larger plain copy as
 * files of a Live Writer smart-content item, then writes the HTML that points to them. Initialize
 * keeps the plugin options and builds the single sidebar editor. CreateContent records the chosen
 * file, applies defaults and calls _BuildImage. The sidebar's ContentEdited event calls
 * _BuildImage again for the selected item. File names come from the stored file name: the framed
 * image becomes a PNG when the background is transparent, and the large copy gets a "-8x6" suffix.
 */
using WindowsLive.Writer.Api;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;

namespace PolaroidPics
{
	[WriterPlugin("887EC618-8FBE-DEAD-BEEF-2339AF2EC721", "Polaroid Picture Live Writer Plugin", ImagePath="icon2.png", PublisherUrl = "www.plugin-publisher.example", Description="Plugin for creating polariod pictures.", HasEditableOptions=true)]
	[InsertableContentSource("Polaroid")]

	public class PolaroidPlugin : SmartContentSource
	{
		/// <summary>
		/// Keys for each item's own settings in ISmartContent.Properties; POLAROID_PROP_LONG_EDGE
		/// is stored under "Size".
		/// </summary>
		public const string POLAROID_PROP_FILENAME = "FileName";
		public const string POLAROID_PROP_TILT = "Tilt";
		public const string POLAROID_PROP_PATH = "Path";
		public const string POLAROID_PROP_LONG_EDGE = "Size";
		public const string POLAROID_PROP_MARGIN = "Margin";
		public const string POLAROID_PROP_TITLE = "Title";
		public const string POLAROID_PROP_TITLE_FONT = "TitleFont";
		public const string POLAROID_PROP_TITLE_COLOR = "TitleColor";
		public const string POLAROID_PROP_SHOW_TITLE ="ShowTitle";
		public const string POLAROID_PROP_CENTER_ME ="CenterMe";
		public const string POLAROID_PROP_BGCOLOR ="BgColor";
		public const string POLAROID_PROP_SIZE_OPTIONS ="SizeOptions";
		public PolaroidPlugin()
		{
		}

		/// <summary>
		/// Created on the first CreateContent and kept, so later browses reuse the same dialog and
		/// its settings.
		/// </summary>
		private OpenFileDialog ofd = null;
		/// <summary>
		/// Plugin-wide options, null until Initialize runs; GeneratePublishHtml, _BuildImage and
		/// EditOptions all read it.
		/// </summary>
		private IProperties m_opt = null;

		public IProperties Properties
		{
			get { return m_opt;}
		}

		Random r = new Random();

		private PowerImgSideBar m_sideBar;

		public override void Initialize(IProperties pluginOptions)
		{
			m_opt = pluginOptions;
			// One sidebar serves every content item; CreateEditor returns this same instance each
			// time.
			m_sideBar = new PowerImgSideBar(this);
			
			base.Initialize(pluginOptions);
		}

		public override DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
		{
			if ( ofd == null )
			{
				ofd = new OpenFileDialog();
				ofd.AddExtension = true;
				ofd.CheckFileExists = true;
				ofd.DefaultExt = "*.jpg";
				ofd.Filter = "Photos or Images|*.jpg;*.png;*.bmp;*.gif";
				ofd.FilterIndex = 0;

				ofd.RestoreDirectory = false;
				// Set only when the dialog is first built, so later browses are not reset to My
				// Pictures.
				ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
				ofd.Multiselect = false;
				ofd.Title = "Browse for picture";

			}

			DialogResult result = ofd.ShowDialog(dialogOwner);

			if ( result == DialogResult.OK )
			{
				newContent.Properties[POLAROID_PROP_FILENAME] = Path.GetFileName(ofd.FileName);
				newContent.Properties[POLAROID_PROP_PATH] = ofd.FileName;

				// Defaults must be in place before _BuildImage, which reads tilt, size, margin,
				// colours and font from these properties.
				OptionsForm.SetDefaults(newContent, m_opt);

				
				_BuildImage(newContent);
			}

			return result;
		}
		public override void EditOptions(IWin32Window dialogOwner)
		{
			OptionsForm frm = new OptionsForm(m_opt);		
			if ( frm.ShowDialog(dialogOwner) == DialogResult.OK )
			{
				m_sideBar.OnOptionsChanged();
			}
		}

		public override ResizeCapabilities ResizeCapabilities
		{
			get
			{
				// Size is set only through the long-edge property, so the editor offers no resize
				// handles.
				return ResizeCapabilities.None;
			}
		}

		public override string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext)
		{
			string sFile = content.Properties[POLAROID_PROP_FILENAME];
			string sCaption = content.Properties[POLAROID_PROP_TITLE];

			// With no stored option, the large copy is linked and the anchor gets rel="thumbnail".
			bool bUseBigPhoto = m_opt.GetBoolean("Options.BigPhoto.Included", true);
			string sBigPhotoExtra = m_opt.GetString("Options.BigPhoto.Extras", "rel=\"thumbnail\"");


			string sHtmlContent;

			string sPolaroid = string.Format("<img border=0 src=\"{0}\" />" , content.Files.GetUri(_GetThumbName(content))) ;
			// With the large copy enabled, the thumbnail is wrapped in a link to it, and the
			// caption, HTML-encoded, and extra attributes from the options, as written, are placed on the anchor.
			if ( bUseBigPhoto )
			{
				sHtmlContent = string.Format("<a href=\"{0}\" title=\"{1}\" {2}>{3}</a>",
					content.Files.GetUri(_Get8x6Friendly(sFile)),System.Net.WebUtility.HtmlEncode(sCaption), sBigPhotoExtra, sPolaroid);
			}
			else
				sHtmlContent = sPolaroid;
			

			return sHtmlContent;
		}

		/// <summary>
		/// Names the enlarged copy, e.g. "beach.jpg" becomes "beach-8x6.jpg".
		/// </summary>
		private string _Get8x6Friendly(string sFileName)
		{
			return Path.GetFileNameWithoutExtension(sFileName) + "-8x6" + Path.GetExtension(sFileName);
		}

		private string _GetThumbName(ISmartContent content)
		{
			string sFile = content.Properties[POLAROID_PROP_FILENAME];
			// A missing background setting counts as white, so the thumbnail keeps the source
			// name; a transparent one gives e.g. "beach.png".
			int nBg = content.Properties.GetInt(POLAROID_PROP_BGCOLOR, Color.White.ToArgb());
			Color bg = Color.FromArgb(nBg);

			
			if ( ImageMaker.IsTransparent(bg) )
				return Path.GetFileNameWithoutExtension(sFile) + ".png";
			else
				return sFile;
		}

		private void _BuildImage(ISmartContent content)
		{
			string sFile = content.Properties[POLAROID_PROP_FILENAME];
			string sPath = content.Properties[POLAROID_PROP_PATH];
			string sCaption = content.Properties[POLAROID_PROP_TITLE];
			int nTilt = content.Properties.GetInt(POLAROID_PROP_TILT, 0);
			int nLong = content.Properties.GetInt(POLAROID_PROP_LONG_EDGE, 275);
			// Defaults when unset: long edge 275, margin -10, tilt 0.
			int nMargin = content.Properties.GetInt(POLAROID_PROP_MARGIN, -10);
			int nText = content.Properties.GetInt(POLAROID_PROP_TITLE_COLOR, 0);
			int nBg = content.Properties.GetInt(POLAROID_PROP_BGCOLOR, Color.White.ToArgb());

			Color text = Color.FromArgb(nText);
			Color bg = Color.FromArgb(nBg);

			Font fnt = Utils.FontFromString(content.Properties[POLAROID_PROP_TITLE_FONT]);
			bool bShowTitle = content.Properties.GetBoolean(POLAROID_PROP_SHOW_TITLE, false);
			
			//Make Polaroid
			string sBigFile = _Get8x6Friendly(sFile);
			// The caption is drawn only when ShowTitle is set; otherwise null is passed.
			Image img = ImageMaker.CreatePolaroid(sPath, nLong,nMargin,nTilt, bShowTitle ? sCaption : null, bg,text, fnt);

			//Remove preview
			if ( content.Files.Contains(_GetThumbName(content)) )
				content.Files.Remove(_GetThumbName(content));
			
			
			// A transparent background forces PNG so the alpha channel is kept; otherwise the
			// format follows the source extension.
			if ( ImageMaker.IsTransparent(bg) )
				content.Files.AddImage(_GetThumbName(content), img, ImageFormat.Png);
			else
				content.Files.AddImage(_GetThumbName(content), img, this._FormatFromExt(sFile));
			// Both are disposed right after AddImage, so AddImage has to be finished with the
			// image by then.
			img.Dispose();
			fnt.Dispose();

			// The large copy is made only once per item, at the option's long edge (default 800).
			// Later edits and later changes to that option leave an existing copy as it is.
			if ( !content.Files.Contains(sBigFile) )
			{
				int nSz = m_opt.GetInt("Options.BigPhoto.LongEdge",800);
				Image imgBig = ImageMaker.SizePhoto(sPath, nSz);
				content.Files.AddImage(sBigFile, imgBig, this._FormatFromExt(sFile));
				imgBig.Dispose();
			}
			
		}

		/// <summary>
		/// The extension is lower-cased first, so ".PNG" gives Png; ".jpeg" or any other extension
		/// falls to Jpeg.
		/// </summary>
		private ImageFormat _FormatFromExt(string sFile)
		{
			string sExt = Path.GetExtension(sFile).ToLower();

			switch(sExt)
			{
				case ".bmp":
					return ImageFormat.Bmp; 
				case ".png":
					return ImageFormat.Png; 
				case ".gif":
					return ImageFormat.Gif; 
				default:
					return ImageFormat.Jpeg;
			}
		}
		public override SmartContentEditor CreateEditor(ISmartContentEditorSite es)
		{
			m_sideBar.ContentEdited += new EventHandler(this.m_sideBar_ContentEdited);
			m_sideBar.SelectedContentChanged+= new EventHandler(m_sideBar_SelectedContentChanged);
			m_sideBar.EditorSite = es;

			return m_sideBar;
		}

		private void m_sideBar_SelectedContentChanged(object sender, EventArgs e)
		{

		}
			

		/// <summary>
		/// Rebuilds the selected item's files after a sidebar edit and shows "Rebuilding Image" in
		/// the status bar until it finishes.
		/// </summary>
		private void m_sideBar_ContentEdited(object sender, EventArgs e)
		{
			Console.Out.WriteLine("OnContentEdited");
			m_sideBar.EditorSite.UpdateStatusBar("Rebuilding Image");
			_BuildImage(m_sideBar.SelectedContent);
			// Called with a null publishing context, which GeneratePublishHtml does not read; its
			// returned HTML is not used here.
			this.GeneratePublishHtml(m_sideBar.SelectedContent, null);
			m_sideBar.EditorSite.UpdateStatusBar("");
		}	
	}
}
