using UnityEngine;

using Pelnevia.Framework;
using Pelnevia.Framework.Analytics;

namespace Pelnevia.Downhill.Analytics
{

	public class UnityRemoteProfileProvider : ITrackingProfileProvider
	{
		private TrackingProfileMode m_mode;
		private string m_serviceName = string.Empty;

		/// <summary>
		/// Reads the mode from "analyticsTrackingProfile_" plus the service name, e.g.
		/// "analyticsTrackingProfile_Google". A missing key gives mode 0.
		/// </summary>
		public UnityRemoteProfileProvider(string serviceName = "Unity")
		{
			m_serviceName = serviceName;
			// Profile must exist before ProfileMode is set, because the setter calls
			// Profile.Update.
			Profile = new TrackingProfile();
			ProfileMode = (TrackingProfileMode)RemoteSettings.GetInt("analyticsTrackingProfile_" + m_serviceName, 0);
			RemoteSettings.Updated += OnRemoteUpdate;
		}

		public TrackingProfile Profile
		{
			get; private set;
		}

		public TrackingProfileMode ProfileMode
		{
			get
			{
				return m_mode;
			}
			private set
			{
				m_mode = value;
				Profile.Update(m_mode);
			}
		}

		private void OnRemoteUpdate()
		{
			ProfileMode = (TrackingProfileMode)RemoteSettings.GetInt("analyticsTrackingProfile_" + m_serviceName, 0);
			//will do a loop for each section in the remote settings
			string[] keys = RemoteSettings.GetKeys();
			// Rebuilt from scratch on each update, so sections re-enabled remotely drop out of the
			// list.
			Profile.DisabledSections.Clear();
			for(int keyIndex = 0; keyIndex < keys.Length; keyIndex++)
			{
				if(keys[keyIndex].StartsWith("sectionAnalytics_"))
				{
					//if one of the sections has its analytics disabled
					if(RemoteSettings.GetBool(keys[keyIndex], true) == false)
					{
						//then add that section name without the name prefix to the list of disabled sections in the tracking profile
						Profile.DisabledSections.Add(keys[keyIndex].Substring("sectionAnalytics_".Length));
					}
				}
			}

			Console.LogDebug("Applying remote TrackingProfile: {0}", ProfileMode);
		}

	}
}
