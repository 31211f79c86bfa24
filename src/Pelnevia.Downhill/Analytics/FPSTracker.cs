/*
 * Averages the frame delta times pushed each Update and reports their rounded reciprocal; for
 * example, an average delta of 0.02 s gives 50 FPS.
 */
using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Analytics
{
	public class FPSTracker : MonoBehaviour
	{
		private AverageFloat m_averageFPS;

		public int CurrentFPS
		{
			get
			{
				return Mathf.RoundToInt(1.0f / m_averageFPS.Average);
			}
		}

		private void Start()
		{
			m_averageFPS = new AverageFloat();
			m_averageFPS.Initialize(300, 0.016f);
		}

		private void Update()
		{
			m_averageFPS.Push(GameTime.deltaTime);
		}
	}
}
