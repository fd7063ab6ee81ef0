// Stand-in for the Anti-Cheat Toolkit's detectors on the "Anti-Cheat Toolkit Detectors" prefab, whose detection event the prefab wires to
// AntiCheatManager.OnHackDetected on the same object. Nothing is detected here: the device's state (CheatRunning, set by whoever drives the
// game, cleared in a fresh world) tells whether a cheat runs; the detector raises its event once when it sees one.
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class CheatDetector : MonoBehaviour
    {
        static CheatDetector() => Engine.OnReset += () => CheatRunning = false;
        public static bool CheatRunning;
        bool detected;

        void Update()
        {
            if (detected || !CheatRunning) return;
            detected = true;
            SendMessage("OnHackDetected");
        }
    }
}
