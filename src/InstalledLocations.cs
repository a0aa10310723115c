/*
 * Records an installed provider's Guid and root folder path as XML attributes, keeping the live
 * provider object in memory only; the collection raises change notifications on edits.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System;
using Providers;
using Microsoft.Win32;

namespace Connect
{
	public class InstalledLocation
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor to rebuild instances when loading.
		/// </summary>
		public InstalledLocation()
		{
		}

		public InstalledLocation(IProvider provider)
		{
			Provider = provider;
			Guid = provider.Guid;
			// A provider without a root folder leaves Path null.
			if (provider.RootFolder != null)
			{
				Path = provider.RootFolder.Path;
			}
		}

		private IProvider m_provider;
		/// <summary>
		/// Not saved; AppPrefs.Load sets it again from Guid.
		/// </summary>
		[XmlIgnore]
		public IProvider Provider
		{
			get { return m_provider; }
			set { m_provider = value; }
		}

		private Guid m_guid;
		[XmlAttribute]
		public Guid Guid
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		private string m_path;
		[XmlAttribute]
		public string Path
		{
			get { return m_path; }
			set { m_path = value; }
		}

	}

	public class InstalledLocationCollection : ObservableCollection<InstalledLocation>
	{
	}
}
