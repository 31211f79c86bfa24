/*
 * Caches track parameters by track name. Each track is loaded from storage under a prefixed key
 * the first time it is requested, with defaults used when nothing is stored. Saving writes one
 * named track, the track currently played, or every track cached so far. A track that was never
 * requested is never written.
 */
using System.Collections.Generic;
using System;
using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Downhill.Tracks;
using TrackParameter = Pelnevia.Downhill.SaveGame.Parameter.TrackParameter;

namespace Pelnevia.Downhill.SaveGame
{
    public class SectionSaver : BaseSave 
    {
        const string c_settingsKey = "track_settings_";
        Dictionary<String, TrackParameter> m_sectionParameters = new Dictionary<String, TrackParameter>();

        public SectionSaver()
        {
            // Load nothing at init
        }

        public void SaveAll()
        {
            var enumerator = m_sectionParameters.GetEnumerator();
            while(enumerator.MoveNext())
            {
                Save(enumerator.Current.Key, enumerator.Current.Value);
            }
        }

        /// <summary>
        /// Goes through GetTrackParameter, so a track that is not yet cached is loaded or defaulted
        /// before being written back.
        /// </summary>
        public void SaveCurrentSectionParameter()
        {
            string trackName = PlayManager.track.name;
            Save(trackName, GetTrackParameter(trackName));
        }

        void Save(string trackName, TrackParameter content)
        {
            string settingsString = Params2String(content);
            SaveData(c_settingsKey + trackName, settingsString);
        }

        TrackParameter Load(string trackName)
        {
            string loadedData = LoadData(c_settingsKey + trackName);

            // Missing or empty stored data yields a fresh default parameter, which
            // GetTrackParameter then caches like loaded data.
            if (string.IsNullOrEmpty(loadedData))
            {
                return new TrackParameter(true);
            }

            return CreateParameter<TrackParameter>(loadedData);
        }

        public TrackParameter GetCurrentSectionParameter()
        {
            return GetTrackParameter(PlayManager.track.name);
        }

        /// <summary>
        /// Checks the cache first and adds the loaded result on a miss. Later calls return the same
        /// object, so changes made to it are what SaveAll writes.
        /// </summary>
        public TrackParameter GetTrackParameter(string trackName)
        {
            if(m_sectionParameters.ContainsKey(trackName))
                return m_sectionParameters[trackName];


            var param = Load(trackName);
            m_sectionParameters.Add(trackName, param);
            return param;
        }
    }
}
