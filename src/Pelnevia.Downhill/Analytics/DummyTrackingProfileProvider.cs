/*
 * Supplies a tracking profile fixed in Normal mode: setting ProfileMode in the constructor
 * immediately rewrites the new profile's priorities through TrackingProfile.Update.
 */
namespace Pelnevia.Downhill.Analytics
{
	public class DummyTrackingProfileProvider : ITrackingProfileProvider
	{
		private TrackingProfileMode m_mode;

		public DummyTrackingProfileProvider()
		{
			Profile = new TrackingProfile();
			ProfileMode = TrackingProfileMode.Normal;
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
	}
}
