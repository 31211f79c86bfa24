/*
 * Sub-screen with a setup call and show and hide calls that each return a float.
 */
using UnityEngine;
using Rewired;

namespace Pelnevia.Downhill.UI.Screens {
	public interface ISubScreen {
		void Initialize();

		float OnHide();
		float OnShow();
	}
}
