/*
 * Tests the image maker, the plugin's path from options through the sidebar to published HTML, and
 * the Utils helpers. Each test instance writes a blank 400 by 200 photo to a temp file. The class
 * serves as its own editor site and ignores status text.
 */
using PolaroidPics;
using WindowsLive.Writer.Api;
using System;
using System.Drawing;
using System.IO;
using Xunit;

public class PluginTests : ISmartContentEditorSite
{
	private string m_sPhoto = Path.GetTempFileName() + ".jpg";

	public PluginTests() { new Bitmap(400, 200).Save(m_sPhoto); }

	void ISmartContentEditorSite.UpdateStatusBar(string text) { }

	private Bitmap _Make(int nMargin, int nTilt, Color bg)
	{
		return (Bitmap)ImageMaker.CreatePolaroid(m_sPhoto, 200, nMargin, nTilt, "Beach", bg, Color.Black, SystemFonts.DefaultFont);
	}

	[Fact]
	public void PolaroidIsFramedAndTilted()
	{
		// At a long edge of 200, the photo becomes 200 by 100. A margin of 10 gives 220 by 140,
		// since the height is 100 plus 4 times 10. A margin of -10 means 10 percent of 200, which
		// is 20, giving 240 by 180. A tilt of 90 swaps the sides.
		Assert.Equal(new Size(220, 140), _Make(10, 0, Color.White).Size);
		Assert.Equal(new Size(240, 180), _Make(-10, 0, Color.White).Size);
		Assert.Equal(new Size(140, 220), _Make(10, 90, Color.White).Size);
		// At a tilt of 8 the corner falls outside the turned card, so it keeps the transparent
		// background it was cleared to.
		Assert.Equal(0, _Make(10, 8, Color.Transparent).GetPixel(0, 0).A);
	}

	[Fact]
	public void PluginBuildsAndPublishesThePicture()
	{
		Properties opt = new Properties();
		PolaroidPlugin plugin = new PolaroidPlugin();
		plugin.Initialize(opt);
		PowerImgSideBar sideBar = (PowerImgSideBar)plugin.CreateEditor(this);
		SmartContent content = new SmartContent(m_sPhoto + "-content");
		content.Properties["FileName"] = "beach.jpg";
		content.Properties["Path"] = m_sPhoto;
		OptionsForm.SetDefaults(content, opt);
		sideBar.SelectedContent = content;
		// This is set after SetDefaults, so only the OnOptionsChanged call below can carry it onto
		// the content.
		opt["BgColor"] = Color.Transparent.ToArgb().ToString();
		sideBar.OnOptionsChanged();
		content.Properties["Title"] = "Say \"hi\"";

		Assert.True(content.Contains("beach.png") && content.Contains("beach-8x6.jpg"));
		string sImg = "<img border=0 src=\"" + content.GetUri("beach.png") + "\" />";
		// The title's quotes are expected as &quot;, and the default link extras are expected
		// after it.
		Assert.Equal("<a href=\"" + content.GetUri("beach-8x6.jpg") + "\" title=\"Say &quot;hi&quot;\" rel=\"thumbnail\">" + sImg + "</a>", plugin.GeneratePublishHtml(content, null));
		opt["Options.BigPhoto.Included"] = "False";
		// With the large copy switched off, only the img remains.
		Assert.Equal(sImg, plugin.GeneratePublishHtml(content, null));
	}

	[Fact]
	public void UtilsKeepFontsAndRefuseBadNumbers()
	{
		Font fnt = new Font("Arial", 14, FontStyle.Bold);
		Assert.Equal(fnt, Utils.FontFromString(Utils.FontToString(fnt)));
		Assert.Equal(7, Utils.StrToInt("x", 7));
	}
}
