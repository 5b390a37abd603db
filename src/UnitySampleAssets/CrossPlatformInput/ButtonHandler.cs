/*
 * Each public method takes a virtual button or axis name and passes it to one
 * CrossPlatformInputManager call, setting press, release or axis state for that name.
 */
using UnityEngine;

namespace UnitySampleAssets.CrossPlatformInput
{
    public class ButtonHandler : MonoBehaviour
    {

        public void SetDownState(string name)
        {
            CrossPlatformInputManager.SetButtonDown(name);
        }


        public void SetUpState(string name)
        {
            CrossPlatformInputManager.SetButtonUp(name);
        }


        public void SetAxisPositiveState(string name)
        {
            CrossPlatformInputManager.SetAxisPositive(name);
        }


        /// <summary>
        /// The neutral state maps to SetAxisZero.
        /// </summary>
        public void SetAxisNeutralState(string name)
        {
            CrossPlatformInputManager.SetAxisZero(name);
        }


        public void SetAxisNegativeState(string name)
        {
            CrossPlatformInputManager.SetAxisNegative(name);
        }
    }
}
