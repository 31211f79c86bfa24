/*
 * Contract for camera movement that follows registered targets inside soft limits, can be
 * overridden by modifier parameters or a replacement transform over a blend time, and advances
 * only when UpdateCamera is called; Initialize takes a callback that receives a float distance.
 */
using UnityEngine;
using System;
using Pelnevia.Downhill.Cameras.Modifier;

namespace Pelnevia.Downhill.Cameras {
	public interface ICameraMovement {
		float ViewDirection { get; set; }

		void Initialize(Action<float> targetDistanceUpdateCallback);
		void AddTarget(ICameraTarget value);
		void RemoveTarget(ICameraTarget value);

		void AddSoftLimit(SoftLimit limit);
		void RemoveSoftLimit(SoftLimit limit);

		void Override(CameraModifierParameters parameter, float blendTime);
		void Override(Transform replacementCamera, float maxInfluence, float blendTime);
		void ResetOverride(float blendTime, int resetFlags);

		void UpdateCamera();
	}
}
