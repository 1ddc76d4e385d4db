// Stand-in for the blog editor's plugin API, which no registry serves: only what the plugin calls,
// and the host's Properties and SmartContent, which example/ and the tests use as the host does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace WindowsLive.Writer.Api
{
	public class WriterPluginAttribute : Attribute
	{
		public string ImagePath, PublisherUrl, Description;
		public bool HasEditableOptions;
		/// <summary>
		/// The id and name are dropped in this stub, while the editor's own attribute keeps them as
		/// its Id and Name.
		/// </summary>
		public WriterPluginAttribute(string id, string name) { }
	}

	public class InsertableContentSourceAttribute : Attribute { public InsertableContentSourceAttribute(string menuText) { } }

	public enum ResizeCapabilities { None }
	public interface IPublishingContext { }
	public interface ISmartContentEditorSite { void UpdateStatusBar(string text); }

	public interface IProperties
	{
		string this[string key] { get; set; }
		string GetString(string key, string defaultValue);
		int GetInt(string key, int defaultValue);
		bool GetBoolean(string key, bool defaultValue);
	}

	public interface ISupportingFiles
	{
		Uri GetUri(string fileName);
		bool Contains(string fileName);
		void Remove(string fileName);
		void AddImage(string fileName, Image image, ImageFormat format);
	}

	public interface ISmartContent { IProperties Properties { get; } ISupportingFiles Files { get; } }

	public abstract class SmartContentSource
	{
		public virtual void Initialize(IProperties pluginOptions) { }
		public abstract DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent);
		public abstract string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext);
		public virtual void EditOptions(IWin32Window dialogOwner) { }
		public virtual ResizeCapabilities ResizeCapabilities => ResizeCapabilities.None;
		public virtual SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite) => null;
	}

	public class SmartContentEditor : UserControl
	{
		private ISmartContent m_content;
		public event EventHandler SelectedContentChanged, ContentEdited;

		public ISmartContent SelectedContent
		{
			get { return m_content; }
			set { m_content = value; SelectedContentChanged?.Invoke(this, EventArgs.Empty); }
		}

		protected void OnContentEdited() { ContentEdited?.Invoke(this, EventArgs.Empty); }
	}

	// The host's properties, kept in memory as strings
	public class Properties : IProperties
	{
		private Dictionary<string, string> m_values = new Dictionary<string, string>();

		public string this[string key]
		{
			get { return m_values.TryGetValue(key, out string s) ? s : null; }
			set { m_values[key] = value; }
		}

		public string GetString(string key, string defaultValue) => this[key] ?? defaultValue;
		public int GetInt(string key, int defaultValue) => Int32.TryParse(this[key], out int n) ? n : defaultValue;
		public bool GetBoolean(string key, bool defaultValue) => Boolean.TryParse(this[key], out bool b) ? b : defaultValue;
	}

	// The host's content item: its properties, and its files in one folder
	public class SmartContent : ISmartContent, ISupportingFiles
	{
		private string m_folder;
		private IProperties m_properties = new Properties();

		public SmartContent(string folder) { m_folder = Path.GetFullPath(folder); }
		public IProperties Properties => m_properties;
		public ISupportingFiles Files => this;
		public Uri GetUri(string fileName) => new Uri(Path.Combine(m_folder, fileName));
		public bool Contains(string fileName) => File.Exists(Path.Combine(m_folder, fileName));
		public void Remove(string fileName) => File.Delete(Path.Combine(m_folder, fileName));

		public void AddImage(string fileName, Image image, ImageFormat format)
		{
			Directory.CreateDirectory(m_folder);
			image.Save(Path.Combine(m_folder, fileName), format);
		}
	}
}
