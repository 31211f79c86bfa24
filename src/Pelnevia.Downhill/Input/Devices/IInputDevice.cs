/*
 * Input device contract refreshed through UpdateInput and read for steering, acceleration and
 * buttons; Initialize wires a Rewired Player and callbacks yielding player and camera transforms.
 */
using UnityEngine;
using System;
using Rewired;

namespace Pelnevia.Downhill.Input.Devices {
    public interface IInputDevice {
		void UpdateInput();

        bool IsActive { get; }

        bool GetButton(int buttonID);

        float Steering { get; }
        float Acceleration { get; }

        void Initialize(Player player, Func<Transform> getPlayerTransform, Func<Transform> getCameraTransform);
        void SetMode(bool menuMode, bool textMode);
    }
}
