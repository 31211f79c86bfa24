/*
 * UI overlay exposing modal, active and priority state, with show and hide callbacks.
 */
using UnityEngine;
using Pelnevia.Downhill.AssetManagement;

namespace Pelnevia.Downhill.UI {
	public interface IOverlay {
        bool IsModal { get; }
        bool IsActive { get; }
        int Priority { get; }

		void OnShow();
		void OnHide();
	}
}
